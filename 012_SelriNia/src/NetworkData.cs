/*
 * Plain data holders that pair a device name with a list of listener entries, each holding mac,
 * address and port.
 */
using System.Collections.Generic;

namespace SelriNia
{
    public class DeviceInformation 
    {       
        public string devicename { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until assigned.
        /// </summary>
        public List<ListenerData> listenerdatalist { get; set; }
    }

    public class ListenerData
    {
        public string mac;
        public string address;
        public int port;
    }
}
