using System;
using PriveTo;

namespace TelvoTro
{
    /// <summary>
    /// Reports the display color mode kept in the registry to a handler; while the mode is not
    /// supported it reports RESET_COLOR.
    /// </summary>
    public class SplendidControl
    {
        private SplendidMessageChangeHandler g_SplendidHandler;

        public SplendidControl(Boolean IsReportCurrentMode, Boolean IsFollowChange, SplendidMessageChangeHandler SplendidHandler)
        {
            g_SplendidHandler = SplendidHandler;
            if (IsFollowChange)
                RelayCommandNotifyHelper.RegistryChangeAction += ReportSplendidMode;
            if (IsReportCurrentMode)
                ReportSplendidMode();
        }

        private void ReportSplendidMode()
        {
            Boolean _issupport = RelayCommandNotifyHelper.IsSplendidSpportMode;
            if (g_SplendidHandler != null)
                g_SplendidHandler(AppList.Splendid, _issupport ? (ESplendidMode)RelayCommandNotifyHelper.SplendidMode : ESplendidMode.RESET_COLOR, _issupport);
        }
    }
}
