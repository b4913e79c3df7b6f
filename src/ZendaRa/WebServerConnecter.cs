/*
 * Builds a time-server request whose address is read from the TIME_SERVER_URL environment variable
 * on every access, with a local default. TimestampModel holds a status flag and an integer time.
 */
using System;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 服务器接口；地址由环境变量TIME_SERVER_URL设置
    /// </summary>
    public class WebServerConnecter
    {
        public static string TimeServerUrl
        {
            get { return Environment.GetEnvironmentVariable("TIME_SERVER_URL") ?? "http://localhost:8080/timestamp"; }
        }

        public WWW GetTimeStamp()
        {
            return new WWW(TimeServerUrl);
        }
    }

    public class WebDataModel
    {
        [Serializable]
        public class TimestampModel
        {
            public bool status;
            public int time;
        }
    }
}
