/*
 * Defines the message types exchanged by the web API, their protobuf field numbers, and a JSON
 * helper. Every response derives from WebAPIResult, which carries Status in field 1. Each subtype
 * puts its payload in field 2 and is tied to the base through ProtoInclude tags 100 to 102, so a
 * reader deserializing as WebAPIResult gets back the concrete subtype. Field numbers and include
 * tags are the wire contract and must not be renumbered.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Text;

namespace GamingCenterIII.Backend.Common
{
    [ProtoContract]
    [ProtoInclude(100, typeof(AccountInfoWebAPIResult))]
    [ProtoInclude(101, typeof(ConfigHistoryWebAPIResult))]
    [ProtoInclude(102, typeof(DownloadConfigWebAPIResult))]
    public class WebAPIResult
    {
        [ProtoMember(1)]
        public WebAPIResultStatus Status { get; set; }

        public WebAPIResult()
        {
            // Starts as UnknownError so a result that no handler filled in reads as failed, not as
            // Success.
            Status = WebAPIResultStatus.UnknownError;
        }
    }

    [ProtoContract]
    public enum WebAPIResultStatus : uint
    {
        /// <summary>
        /// The ProtoEnum Name values, used for schema names, differ from the member names for 3 and
        /// 4; the wire carries only the numbers.
        /// </summary>
        [ProtoEnum(Name = "Success", Value = 1)] Success = 1,
        [ProtoEnum(Name = "DataError", Value = 2)] DataError = 2,
        [ProtoEnum(Name = "NoResult", Value = 3)] NoResultError = 3,
        [ProtoEnum(Name = "InvalidInput", Value = 4)] InvalidInputError = 4,
        [ProtoEnum(Name = "UnknownError", Value = 10)] UnknownError = 10
    }

    [ProtoContract]
    public class AccountInfo
    {
        [ProtoMember(1)]
        public string login { get; set; }

        [ProtoMember(2)]
        public byte[] encryptKey { get; set; }
    }

    [ProtoContract]
    public class AccountInfoWebAPIResult:WebAPIResult
    {
        [ProtoMember(2)]
        public string briveria_cur_id { get; set; }

        public AccountInfoWebAPIResult():base()
        {
            briveria_cur_id = string.Empty;
        }
    }

    public class BriveriaAccountData
    {
        public string cus_id;
        public string ticket;
        public string login;

        public BriveriaAccountData()
        {
            cus_id = "";
            ticket = "";
            login = "";
        }
    }

    [ProtoContract]
    public class ConfigData
    {
        [ProtoMember(1)]
        public string briveria_cus_id { get; set; }

        [ProtoMember(2)]
        public string model_name { get; set; }

        [ProtoMember(3)]
        public string app_guid { get; set; }

        [ProtoMember(5)]
        public byte[] metadata { get; set; }

        [ProtoMember(6)]
        public string device_id { get; set; }

        [ProtoMember(7)]
        public string display_name { get; set; }
        [ProtoMember(8)]
        public string software_name { get; set; }
        [ProtoMember(9)]
        public string software_version { get; set; }
        [ProtoMember(10)]
        public string software_pp_agree_time { get; set; }
    }

    [ProtoContract]
    public class DownloadConfigWebAPIResult:WebAPIResult
    {
        [ProtoMember(2)]
        public byte[] Metadata { get; set; }

        public DownloadConfigWebAPIResult():base()
        {
            // Null until set; protobuf-net writes no field for a null array, so a result without
            // metadata also reads back with null.
            Metadata = null;
        }
    }

    [ProtoContract]
    public class ConfigHistory
    {
        [ProtoMember(1)]
        public string ModelName { get; set; }

        [ProtoMember(2)]
        public  string DeviceId { get; set; }

        [ProtoMember(3)]
        public  DateTime LastUpdate { get; set; }

        [ProtoMember(4)]
        public string DisplayName { get; set; }
    }

    public static class JsonSerializer
    {
        public static string ToJSON<T>(T obj)
        {
            // Any serializer exception is swallowed and yields string.Empty, so callers cannot
            // tell a failed call from an empty result.
            try
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                using (var ms = new System.IO.MemoryStream())
                {
                    serializer.WriteObject(ms, obj);
                    // Decodes the buffer as UTF-8, the encoding DataContractJsonSerializer writes
                    // by default.
                    return Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length);
                }
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }

        public static T DeserializeJSon<T>(string jsonString)
        {
            // On any failure the default of T is returned, which is null for reference types.
            var instance = default(T);
            try
            {
                var serializer = new DataContractJsonSerializer(typeof(T));

                var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                instance = (T)serializer.ReadObject(ms);
                return instance;

            }
            catch (Exception)
            {

            }
            return instance;
        }
    }

    [ProtoContract]
    public class ConfigHistoryWebAPIResult : WebAPIResult
    {
        [ProtoMember(2)]
        public List<ConfigHistory> HistoryList { get; set; }

        public ConfigHistoryWebAPIResult():base()
        {
            // Gives an empty list rather than null when a response holds no entries, since an
            // empty list writes no field on the wire.
            HistoryList = new List<ConfigHistory>();
        }
    }
}
