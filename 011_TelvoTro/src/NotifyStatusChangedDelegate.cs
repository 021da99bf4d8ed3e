/*
 * Declares a callback that takes a sync category and an untyped payload.
 */
namespace TelvoTro
{
    public delegate void NotifyStatusChangedDelegate(ROGSYNCFUNC SyncType, object Param);
}
