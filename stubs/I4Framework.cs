/*
 * Stand-in for I4Framework, the application framework that hosts TCoreAPI.
 * Only the members TCoreAPI calls. The host fills the tables; everything else answers the default.
 */
using System;
using System.Collections.Generic;

namespace I4Framework
{
    public static class Define
    {
        /**
         * 記錄等級
         */
        public enum LogStatus
        {
            info,
            warn
        }

        /**
         * 訊息類型
         */
        public enum MessageType
        {
            ApplyUpdate
        }
    }

    public static class Prop
    {
        public static string AppID { get; set; }
        public static string AppUsersRootPath { get; set; }
        public static string AppManagerPath { get; set; }
    }

    public static class Func
    {
        /**
         * 多語系資源, 由 host 填入
         */
        public static Dictionary<string, object> Resources = new Dictionary<string, object>();
        /**
         * 全域永久資料, 由 host 填入
         */
        public static Dictionary<string, string> AppGlobalPermanentData = new Dictionary<string, string>();
        /**
         * 共用屬性, 由 host 填入
         */
        public static Dictionary<string, object> AppCommonProperties = new Dictionary<string, object>();
        /**
         * 送出的訊息, host 由此讀取
         */
        public static List<object[]> SentMessages = new List<object[]>();

        /**
         * 寫入系統記錄
         */
        public static void SystemLogger(Define.LogStatus status, object sender, string[] lines)
        {
            System.Diagnostics.Trace.WriteLine("[" + status + "] " + sender + " " + string.Join(Environment.NewLine, lines));
        }

        /**
         * 送出訊息給 host
         */
        public static void SendMessage(object target, Define.MessageType type, object data, string message)
        {
            SentMessages.Add(new object[] { target, type, data, message });
            SystemLogger(Define.LogStatus.info, "I4Framework.Func", new string[] { "[SendMessage] " + type + " " + message });
        }

        public static object GetResource(string key, object defaultValue)
        {
            object value;
            return Resources.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetAppGlobalPermanentData(string key, string defaultValue = "")
        {
            string value;
            return AppGlobalPermanentData.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static object GetAppCommonProperty(string key, object defaultValue)
        {
            object value;
            return AppCommonProperties.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
