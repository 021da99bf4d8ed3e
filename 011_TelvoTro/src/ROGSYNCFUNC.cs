/*
 * Numbers the sync categories as signed bytes, so values range from -128 to 127. Negative values
 * mark connection and control events, zero upward counts feature settings, and the registry-change
 * value stands apart at 120.
 */
namespace TelvoTro
{
    public enum ROGSYNCFUNC : sbyte
    {
        CONNECTINGSTATUS = -1,
        TRUSTDEIVCEMANAGER = -2,
        CONTROLANDROIDSERVICE = -3,
        CONNECTREQUEST = -4,
        APPLYGAMINGCENTER = -5,
        GAMINGPROFILEUPDATED = -6,
        GPUOverClockChangeEvent = -7,
        REMOTECONNECTMODE = -8,
        SET_TURN_ON_MANUAL_SYNCTOGEAR = -9,
        /// <summary>
        /// Later members count up by one, so FANOVERBOOST is 18; inserting one shifts every later
        /// value.
        /// </summary>
        SYSTEMFANCONTROL = 0,
        DOCKINGFANCONTROL,
        SPLENDID,
        AUDIOWIZARD,
        ROGMACROKEY,
        ROGGAMEFIRST,
        GPUPERFLIMIT,
        ESSAMPLIFIER,
        LIGHTBAR,
        HOTZONE,
        DISABLEWINKEY,
        DISABLEROGKEY,
        DISABLETOUCHPAD,
        CHANGEGAMINGPROFILESELECTED,
        ROGAURA,
        ROGGAMEFIRSTIV,
        COOLINGOVERBOOST,
        ECOMODE,
        FANOVERBOOST,
        REGISTRYCHANGEEVENT = 120
    }
}
