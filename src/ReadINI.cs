/*
 * Loads a per-broker error table from ErrCode.ini into a static dictionary, refilled whenever an
 * ErrCode is constructed. Each section that Util lists becomes a broker entry, and each key=value
 * line in it becomes a code and its message. Any exception is logged as a warning instead of being
 * thrown.
 */
using I4Framework;
using System;
using System.Collections.Generic;
using System.IO;

namespace TCoreAPI
{
    public class ReadINI
    {
        /**
         * 券商錯誤代碼表
         * Prop.AppManagerPath 的 ErrCode.ini, 每個券商一個 section, 內容為 code=message
         */
        public class ErrCode
        {
            /**
             * 券商代碼 -> 錯誤代碼 -> 錯誤訊息
             */
            public static Dictionary<string, Dictionary<string, string>> dict_broker_errCode = new Dictionary<string, Dictionary<string, string>>();

            public ErrCode()
            {
                try
                {
                    // The path is built by plain concatenation, so AppManagerPath must end with a
                    // separator.
                    string iniPath = Prop.AppManagerPath + "ErrCode.ini";
                    // The table is static, so clearing it here changes what every reader sees; a
                    // missing file leaves it empty, and a failure partway leaves it partly filled.
                    dict_broker_errCode.Clear();
                    if (File.Exists(iniPath))
                    {
                        string[] sections = Util.ReadSections(iniPath);
                        if (sections != null)
                        {
                            foreach (string section in sections)
                            {
                                Dictionary<string, string> dict_errCode = new Dictionary<string, string>();
                                string[] key_value_list = Util.ReadKeyValuePairs(section, iniPath);
                                if (key_value_list != null)
                                {
                                    foreach (string key_value in key_value_list)
                                    {
                                        // The split is at the first '=', so a message may itself
                                        // contain '='. For example, "E01=Bad=price" gives code
                                        // "E01" and message "Bad=price". Index > 0 skips lines
                                        // with no '=' or an empty code.
                                        int index = key_value.IndexOf('=');
                                        if (index > 0)
                                        {
                                            // A repeated code keeps the later message.
                                            dict_errCode[key_value.Substring(0, index)] = key_value.Substring(index + 1);
                                        }
                                    }
                                }
                                // A section with no readable pairs still gets an empty dictionary.
                                dict_broker_errCode[section] = dict_errCode;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                }
            }
        }
    }
}
