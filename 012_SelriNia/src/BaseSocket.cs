/*
 * Defines the common shape of a connection transport: subclasses implement Start, Stop and
 * SetConnectionRequest, fill in the remote device name and MAC address, and report progress
 * through ConnectionStatusEvent by calling NotifiyEvent. The two static helpers turn Windows
 * Runtime radio operations into blocking calls. Each one attaches a Completed handler that feeds a
 * TaskCompletionSource and then waits on its Result, so the calling thread stays blocked until the
 * operation reports back. Failures never surface as exceptions from these helpers; they come back
 * as a null radio or an Unspecified access status.
 */
using System;
using System.Threading.Tasks;
using Windows.Devices.Radios;
using System.Collections.Generic;

namespace SelriNia
{
    public abstract class BaseSocket
    {
        #region Event
        /// <summary>
        /// Raised with a status code and an argument whose type depends on the status, for example
        /// a string, a socket, a bool or null in the Bluetooth subclass, so subscribers must cast
        /// it by status.
        /// </summary>
        public event ConnecteionStatusDelegate ConnectionStatusEvent;
        #endregion

        public abstract void Start();

        public abstract void Stop();

        public abstract void SetConnectionRequest(int RequestResult);


        #region Property
        // 遠端裝置的名稱
        public String RemoteDeviceName { get; protected set; }
        //BT Mac Address
        public String RemoteDeviceMacAddress { get; protected set; }
        #endregion

        #region Protected Function

        /// <summary>
        /// With no subscriber the notification is dropped. Handlers run synchronously on the
        /// caller's thread, so an exception thrown by a handler propagates back into the subclass
        /// method that raised it.
        /// </summary>
        protected void NotifiyEvent(ConnectStatus status, object argument)
        {
            if (ConnectionStatusEvent != null)
                ConnectionStatusEvent(status, argument);
        }

        // 找到目前系統上指定的射頻設備(WIFI/BT)
        protected static Radio GetRadioDevice(RadioKind kind)
        {
            // The handler below always calls SetResult in its finally block, so the wait on Result
            // further down ends even when the enumeration fails, is cancelled or throws.
            TaskCompletionSource<Radio> taskResult = new TaskCompletionSource<Radio>();
            Radio.GetRadiosAsync().Completed =
                            (asyncInfo, asyncStatus) =>
                            {
                                Radio Device = null;
                                try
                                {
                                    if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                    {
                                        // 讀出內容
                                        IReadOnlyList<Radio> radios = asyncInfo.GetResults();
                                        // Only the first radio of the requested kind is returned;
                                        // with none, or with a failed or throwing query, Device
                                        // stays null.
                                        if (radios != null)
                                            for (int index = 0; index < radios.Count; index++)
                                            {
                                                // 是否為指定的射頻種類
                                                if (radios[index].Kind == kind)
                                                {
                                                    Device = radios[index];
                                                    break;
                                                }
                                            }
                                    }
                                }
                                catch (Exception) { }
                                finally
                                {
                                    taskResult.SetResult(Device);
                                }
                            };
            // Blocks the calling thread until the Completed handler has set the result.
            return taskResult.Task.Result;
        }

        // 設定指定的射頻設備(WIFI/BT)的狀態
        protected static RadioAccessStatus SetRadioStatus(Radio radioDevice, RadioState radioStatus)
        {
            TaskCompletionSource<RadioAccessStatus> taskResult = new TaskCompletionSource<RadioAccessStatus>();
            radioDevice.SetStateAsync(radioStatus).Completed =
                            (asyncInfo, asyncStatus) =>
                            {
                                // Unspecified is what callers get when the request was cancelled,
                                // failed, or GetResults threw.
                                RadioAccessStatus result = RadioAccessStatus.Unspecified;
                                try
                                {
                                    if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                    {
                                        result = asyncInfo.GetResults();
                                    }
                                }
                                catch (Exception) { }
                                finally
                                {
                                    taskResult.SetResult(result);
                                }
                            };
            return taskResult.Task.Result;
        }
        #endregion
    }
}
