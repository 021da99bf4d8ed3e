/*
 * Declares the delegate types used for control resize, notification and value-carrying events.
 */
namespace ROGDialogResource.Common
{
    #region ROGEvent
    public delegate void ROGControlSizeChangeDelegate();
    public delegate void ROGControlNotifyDelegate(object value);
    public delegate void ROGControlEventHandler(object sender, object value);
    #endregion
}
