/*
 * Declares the tile click handler, which passes a sender and a value, and the properties an app
 * tile exposes: name, status text, icon paths, status lists, selection index and click flags.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using WelnoDex.Module;
using System.Windows.Controls;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELSwitchTile raises a handler of this type with its new on/off state boxed as the
    /// value.
    /// </summary>
    public delegate void ELVAVELControlEventHandler(object sender, Object value);
    public interface IBaseAppTile
    {
        ELVAVELControlEventHandler ELVAVELAppTileClickEvent { get; set; }
        String DisplayAppName { get; set; }
        /// <summary>
        /// Declared as a string here, unlike the bool property of the same name on
        /// ELVAVELSwitchTile.
        /// </summary>
        String DisplayAppStatus { get; set; }
        int ApplicaiontID { get; set; }
        String AppIconPath { get; set; }
        bool CanClick { get; set; }
        bool ClickChangeStatus { get; set; }
        int AppTileKind { get; }
        int SelectIndex { get; set; }
        string[] AppIconListPath { get; set; }
        string[] DisplayStatusList { get; set; }
        bool IsUWP { get; set; }
        bool IsEnable { get; set; }
    }
}
