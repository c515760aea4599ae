/*
 * Static helpers that sit between a trading client's UI and a quote API object. They fetch and
 * cache per-symbol instrument data, build display names from dot-separated symbols, and convert
 * prices between a long scaled by 10^10 and display text, either decimal or fractional. They also
 * step prices across tick-size bands and read settings from INI files, a SQLite database, a JSON
 * file and the registry. The quote API comes from the QuoteAPI property when it is set, otherwise
 * from ConnectChecker while that reports a connection; assigning the property moves the event
 * handlers to the new object. Most results are memoized in process-wide static dictionaries: the
 * instrument and exchange-rate caches are emptied by quote events, the others by no method here.
 */
using I4Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;

namespace TCoreAPI
{
    /// <summary>
    /// Everything is static and shared by the whole process, so a value cached for one caller is
    /// returned to every other caller. The class being static is also what allows Normalize near
    /// the end to be declared as an extension method on decimal.
    /// </summary>
    public static class Util
    {
        /**
         * QuoteAPI傳進來設定
         */
        public static TCQuoteWrapperAPILib.TCQuoteAPIEx QuoteAPI
        {
            // Returns whatever was last assigned. While it is null, the lookup methods fall back
            // to ConnectChecker's instance, and only when that reports connected.
            get { return quoteAPI; }
            // Unhooks the three handlers from the previous object before hooking the new one, so
            // replacing the API never leaves handlers on both objects. Assigning null simply
            // detaches, and assigning the same object twice ends with a single subscription of
            // each handler.
            set
            {
                if (quoteAPI != null)
                {
                    quoteAPI.OnCommandMsg -= QuoteAPI_OnCommandMsg;
                    quoteAPI.OnSymbolLookupUpdate -= QuoteAPI_OnSymbolLookupUpdate;
                    quoteAPI.OnInstrumentInfoUpdate -= QuoteAPI_OnInstrumentInfoUpdate;
                }
                // The field is updated between the unhook and the hook steps, so the handlers end
                // up attached to exactly the object the field holds.
                quoteAPI = value;
                if (quoteAPI != null)
                {
                    quoteAPI.OnCommandMsg += QuoteAPI_OnCommandMsg;
                    quoteAPI.OnSymbolLookupUpdate += QuoteAPI_OnSymbolLookupUpdate;
                    quoteAPI.OnInstrumentInfoUpdate += QuoteAPI_OnInstrumentInfoUpdate;
                }
            }
        }
        /// <summary>
        /// Backing field for the property; the methods below reach the API through the property,
        /// not through this field.
        /// </summary>
        private static TCQuoteWrapperAPILib.TCQuoteAPIEx quoteAPI;

        /*
        * call Kernel32.dll
        */
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder value, int size, string filePath);

        /// <summary>
        /// Overload over a UTF-16 char buffer. ReadKeys calls it with a null key, for which Windows
        /// fills the buffer with every key name of the section, each ended by a NUL.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetPrivateProfileString(string section, string key, string defaultValue, [In, Out] char[] value, int size, string filePath);

        /// <summary>
        /// Writes the whole section as NUL-separated key=value strings into unmanaged memory that
        /// the caller allocates and frees; the size is counted in characters.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetPrivateProfileSection(string section, IntPtr keyValue, int size, string filePath);

        /// <summary>
        /// Byte-array variant with no CharSet, so the ANSI entry point receives the bytes exactly
        /// as getBytes encoded them. A null key or value reaches the API as a null pointer, which
        /// deletes the section or the key.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        public static extern bool WritePrivateProfileString(byte[] section, byte[] key, byte[] val, string filePath);

        /// <summary>
        /// Byte-array read used by ReadString and ReadSections. With a null section it returns all
        /// section names, NUL-separated, which is what ReadSections relies on.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        public static extern int GetPrivateProfileString(byte[] section, byte[] key, byte[] def, byte[] retVal, int size, string filePath);

        /**
         * 讀 INI 檔資料內容
         */
        private static ReadINI.ErrCode ini_errCode;
        /**
         * 商品基本資訊
         */
        private static Hashtable hash_InstrumentInfo = new Hashtable();
        /**
         * 幣別匯率
         */
        private static Dictionary<string, string> dict_currency_rate = new Dictionary<string, string>();
        /**
         * 商品代碼對應中文全名
         */
        private static Dictionary<string, string> dict_symbol_showName2 = new Dictionary<string, string>();
        /**
         * 商品代碼對應英文全名
         */
        private static Dictionary<string, string> dict_symbol_showName3 = new Dictionary<string, string>();
        /**
         * 商品代碼對應中文全名(含權代碼修調轉換)
         */
        private static Dictionary<string, string> dict_symbol_showNameSetPRIADJ = new Dictionary<string, string>();
        /**
         * 商品代碼對應到期日
         */
        public static Dictionary<string, string> dict_expirationDate = new Dictionary<string, string>();
        /**
         * 商品代碼對應完整中文商品名
         */
        public static Dictionary<string, string> dict_symbolName = new Dictionary<string, string>();
        /**
         * 是否要顯示分子0值
         */
        public static bool showZeroNumerator = true;

        /// <summary>
        /// 以商品+價格為Key，存已經Parse好的字串
        /// </summary>
        private static Dictionary<string, string> dict_symbol_price = new Dictionary<string, string>();
        /// <summary>
        /// 商品報價的小數位數
        /// </summary>
        private static Dictionary<string, int> dict_symbol_digit = new Dictionary<string, int>();

        /// <summary>
        /// brokerid與brokername對應
        /// </summary>
        private static Dictionary<string, string> dict_brokerName = new Dictionary<string, string>();

        /// <summary>
        /// 債券可買數量
        /// </summary>
        public static Dictionary<string, int> dict_bond_long_trading_unit = new Dictionary<string, int>();
        /// <summary>
        /// 債券可賣數量
        /// </summary>
        public static Dictionary<string, int> dict_bond_short_trading_unit = new Dictionary<string, int>();
        /// <summary>
        /// 債券是否為回購
        /// </summary>
        public static Dictionary<string, string> dict_bond_IsBondRepurchase = new Dictionary<string, string>();
        /// <summary>
        /// ini讀取緩衝區大小
        /// </summary>
        public static int capacity = 65535;

        /// <summary>
        /// 1926的假日檢查快取
        /// </summary>
        private static Dictionary<string, int> dict_isHoliday = new Dictionary<string, int>();
        #region API

        /**
         * 當 Quote 發生命令時
         */
        private static void QuoteAPI_OnCommandMsg(int MsgType, int MsgCode, string MsgString)
        {
            ///訂閱主題指令回報
            if (MsgType == 2)
            {
                ///前端或上層訂閱指令回報
                if (MsgCode == 4)
                {
                    ///清盤
                    Func.SystemLogger(Define.LogStatus.info, "TCoreAPI.Util", new string[] { "[QuoteAPI_OnCommandMsg] 2,4 清盤" });
                    // Message type 2 with code 4 empties the instrument and exchange-rate caches,
                    // so the next GetInstrumentInfo or GetCurrencyExchangeRate asks the quote API
                    // again. Display-name, price-text, digit, expiry and symbol-name caches are
                    // kept.
                    hash_InstrumentInfo.Clear();
                    dict_currency_rate.Clear();
                }
            }
        }

        /**
         * 當 Quote 發生查詢時
         */
        private static void QuoteAPI_OnSymbolLookupUpdate()
        {
            // Forwards the lookup event to the rest of the application as an ApplyUpdate message
            // tagged with a fixed name; no state here changes.
            Func.SendMessage(null, Define.MessageType.ApplyUpdate, null, "TCoreAPI_OnSymbolLookupUpdate");
        }

        /**
         * 當 Quote 發生商品資訊時
         */
        private static void QuoteAPI_OnInstrumentInfoUpdate()
        {
            // Every cached InstrumentInfo is dropped on any update, not only the changed symbol's,
            // so each symbol is rebuilt on its next access.
            Func.SystemLogger(Define.LogStatus.info, null, new string[] { "[QuoteAPI_OnInstrumentInfoUpdate]" });
            hash_InstrumentInfo.Clear();
        }
        /**
         * 取得商品基本資訊
         */
        public static string GetSingleInstrumentInfo(string key, string symbol)
        {
            // Single point through which every instrument field is fetched. The assigned QuoteAPI
            // wins; otherwise ConnectChecker's instance is used only while it reports connected.
            // With neither, the empty string comes back, and GetInstrumentInfo treats that the
            // same as a field the API does not know.
            if (QuoteAPI != null)
            {
                return QuoteAPI.GetInstrumentInfo(key, symbol);
            }
            else
            {
                if (TCoreService.ConnectChecker.QuoteAPI_connected)
                {
                    return TCoreService.ConnectChecker.QuoteAPI.GetInstrumentInfo(key, symbol);
                }
                else
                {
                    return "";
                }
            }
        }
        #endregion

        #region 報價商品資訊

        /**
         * 報價商品資訊
         */
        public struct InstrumentInfo
        {
            /// <summary>
            /// Apart from TickSizeList, TotalTradableHour and OrderTypeMatrix, which
            /// GetInstrumentInfo derives, each field holds the raw text returned by the quote API
            /// for one key.
            /// </summary>
            public string QuoteSourceDenominator;
            public string TickSize;
            public string TickSizeUnderlying;
            public string TradableTime;
            public string Numerator;
            public string Denominator;
            public string PointValue;
            public string TradableOrderType;
            public string TradableTimeInForce;
            /// <summary>
            /// Price bands in the order the source lists them; the tick-size lookups walk it from
            /// the end. A plain tick size yields one band with lower bound 0.
            /// </summary>
            public List<TickSize> TickSizeList;
            /// <summary>
            /// Sum of the session lengths in TradableTime, in hours, or 24 when that sum is zero.
            /// </summary>
            public double TotalTradableHour;
            public string SettlementTime;
            /// <summary>
            /// Holds BeginHHmm, EndHHmm, LIMIT and MARKET, taken from the last element of the
            /// OrderTypeMatrix JSON array.
            /// </summary>
            public Dictionary<string, string> OrderTypeMatrix;
            public string HotMonth;
            public string HotMonth2;
            public string Currency;
            public string PositionEffect;
            public string Underlying;
            public string Underlying_F;
            public string Future;
            public string SetPRIADJ;
            public string NewFormatOCT;
            public string NewFormatReset;
            public string BULimit;
            public string SULimit;
            public string BUnit;
            public string SUnit;
            public string Instrument;
            //價差類型
            public string SpreadType;
            public string SpecificOCT;
            public string SPecificReset;
            public string ResetTime;
            /// <summary>
            /// Per-instance memo for GetItemData. Because InstrumentInfo is a struct, a copy shares
            /// this dictionary reference, so values added through any copy are seen through the
            /// cached entry as well.
            /// </summary>
            public Dictionary<string, string> dict_key_value;
            /// <summary>
            /// 依照Key取得對應的Value(GetInstrumentInfo的包裝)
            /// </summary>
            /// <param name="key"></param>
            /// <param name="symbol"></param>
            /// <returns></returns>
            public string GetItemData(string key, string symbol)
            {
                // Returns a memoized value when the key is present. Otherwise it asks
                // GetSingleInstrumentInfo and stores the answer even when it is empty, so an empty
                // answer is not requested again for this instance. When dict_key_value is null, as
                // in a default struct, the lookup throws, the empty catch swallows it and "" is
                // returned.
                string result = "";
                try
                {
                    if (dict_key_value.ContainsKey(key))
                    {
                        return dict_key_value[key];
                    }
                    result = GetSingleInstrumentInfo(key, symbol);
                    dict_key_value[key] = result;
                }
                catch (Exception ex)
                {
                }
                return result;
            }
        }

       
        #region 最小跳動價

        /**
         * 最小跳動價
         */
        public struct TickSize
        {
            /// <summary>
            /// Lower bound of the band: the step in value applies to prices strictly above it, as
            /// chosen by GetPriceTickSize.
            /// </summary>
            public decimal price;
            /// <summary>
            /// Tick step used inside the band.
            /// </summary>
            public decimal value;
        }
        #endregion
        #endregion

        #region 功能

        /**
         * 取得商品基本資訊
         */
        public static InstrumentInfo GetInstrumentInfo(string symbol, string param)
        {
            // Builds, or returns from hash_InstrumentInfo, all instrument fields of a symbol.
            // param may be JSON that remaps which quote-API key feeds each field: keys "1" to "8"
            // default to those same strings, and the named fields default to their own names.
            InstrumentInfo result = new InstrumentInfo();
            try
            {
                JObject jObject = null;
                // A JSON param is parsed as given. With no param, keys 4 and 5 (numerator and
                // denominator) are not left at their defaults but read from the app global data
                // entries QuoteMultiplier and QuoteDenominator, so those two can be remapped for
                // the whole application.
                if (param != null && param != "")
                {
                    try
                    {
                        // Malformed JSON is logged and treated as no overrides; the default key
                        // names below then apply.
                        jObject = JsonConvert.DeserializeObject(param) as JObject;
                    }
                    catch (Exception ex)
                    {
                        Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                        jObject = null;
                    }
                }
                else
                {
                    // "4" and "5" are passed to each read along with the entry name; the returned
                    // text becomes the key used for the numerator and denominator fields.
                    string num = Func.GetAppGlobalPermanentData("QuoteMultiplier", "4");
                    string denom = Func.GetAppGlobalPermanentData("QuoteDenominator", "5");
                    jObject = new JObject();
                    jObject["4"] = num;
                    jObject["5"] = denom;
                }
                // The cache is keyed by symbol alone, so a cached entry is returned whatever param
                // this call carries; overrides only matter when the entry is first built.
                if (hash_InstrumentInfo.ContainsKey(symbol))
                {
                    // Unboxing gives a copy of the struct, so changing its string fields never
                    // touches the cached entry. The list and dictionary references inside are
                    // shared, though, and mutating them does change the cache.
                    result = (InstrumentInfo)hash_InstrumentInfo[symbol];
                }
                else
                {
                    // Starts from an all-null struct; only dict_key_value is created before the
                    // connection check.
                    result = default(InstrumentInfo);
                    result.dict_key_value = new Dictionary<string, string>();
                    // With neither API object available, the nearly empty struct is returned and
                    // not cached, so a call after connection builds the real data.
                    if (QuoteAPI == null && TCoreService.ConnectChecker.QuoteAPI == null)
                    {
                        return result;
                    }
                    // Each local names the quote-API key for one field; the JSON overrides below
                    // may replace any of them.
                    string orderTypeMatrixText = "";
                    string quoteSourceDenom = "1";
                    string tickSize = "2";
                    string tradableTime = "3";
                    string num = "4";
                    string denom = "5";
                    string pointValue = "6";
                    string tradableOrderType = "7";
                    string tradableTimeInForce = "8";
                    string settleTime = "SettlementTime";
                    string orderTypeMatrix = "OrderTypeMatrix";
                    string HotMonth = "HotMonth";
                    string HotMonth2 = "HotMonth2";
                    string Currency = "Currency";
                    string Position = "Position";
                    string Underlying = "Underlying";
                    string Underlying_F = "Underlying.F";
                    string Future = "Future";
                    string SetPRIADJ = "SetPRIADJ";
                    string NewFormatOCT = "NewFormatOCT";
                    string NewFormatReset = "NewFormatReset";
                    string BULimit = "BULimit";
                    string SULimit = "SULimit";
                    string BUnit = "BUnit";
                    string SUnit = "SUnit";
                    string Instrument = "Instrument";
                    string SpreadType = "SpreadType";
                    string SpecificOCT = "SpecificOCT";
                    string SPecificReset = "SPecificReset";
                    string TickSizeUnderlying = "TickSize.Underlying";
                    string ResetTime = "ResetTime";


                    if (jObject != null)
                    {
                        // Each present override is copied as text, so {"2":"MyTick"} makes
                        // TickSize come from the quote-API key MyTick, while absent keys keep
                        // their default names.
                        if (jObject["1"] != null)
                        {
                            quoteSourceDenom = jObject["1"].ToString();
                        }
                        if (jObject["2"] != null)
                        {
                            tickSize = jObject["2"].ToString();
                        }
                        if (jObject["3"] != null)
                        {
                            tradableTime = jObject["3"].ToString();
                        }
                        if (jObject["4"] != null)
                        {
                            num = jObject["4"].ToString();
                        }
                        if (jObject["5"] != null)
                        {
                            denom = jObject["5"].ToString();
                        }
                        if (jObject["6"] != null)
                        {
                            pointValue = jObject["6"].ToString();
                        }
                        if (jObject["7"] != null)
                        {
                            tradableOrderType = jObject["7"].ToString();
                        }
                        if (jObject["8"] != null)
                        {
                            tradableTimeInForce = jObject["8"].ToString();
                        }
                        if (jObject["SettlementTime"] != null)
                        {
                            settleTime = jObject["SettlementTime"].ToString();
                        }
                        if (jObject["OrderTypeMatrix"] != null)
                        {
                            orderTypeMatrix = jObject["OrderTypeMatrix"].ToString();
                        }
                        if (jObject["HotMonth"] != null)
                        {
                            HotMonth = jObject["HotMonth"].ToString();
                        }
                        if (jObject["HotMonth2"] != null)
                        {
                            HotMonth2 = jObject["HotMonth2"].ToString();
                        }
                        if (jObject["Currency"] != null)
                        {
                            Currency = jObject["Currency"].ToString();
                        }
                        if (jObject["Position"] != null)
                        {
                            Position = jObject["Position"].ToString();
                        }
                        if (jObject["Underlying"] != null)
                        {
                            Underlying = jObject["Underlying"].ToString();
                        }
                        if (jObject["Underlying.F"] != null)
                        {
                            Underlying_F = jObject["Underlying.F"].ToString();
                        }
                        if (jObject["Future"] != null)
                        {
                            Future = jObject["Future"].ToString();
                        }
                        if (jObject["SetPRIADJ"] != null)
                        {
                            SetPRIADJ = jObject["SetPRIADJ"].ToString();
                        }
                        if (jObject["NewFormatOCT"] != null)
                        {
                            NewFormatOCT = jObject["NewFormatOCT"].ToString();
                        }
                        if (jObject["NewFormatReset"] != null)
                        {
                            NewFormatReset = jObject["NewFormatReset"].ToString();
                        }
                        if (jObject["BULimit"] != null)
                        {
                            BULimit = jObject["BULimit"].ToString();
                        }
                        if (jObject["SULimit"] != null)
                        {
                            SULimit = jObject["SULimit"].ToString();
                        }
                        if (jObject["BUnit"] != null)
                        {
                            BUnit = jObject["BUnit"].ToString();
                        }
                        if (jObject["SUnit"] != null)
                        {
                            SUnit = jObject["SUnit"].ToString();
                        }
                        if (jObject["Instrument"] != null)
                        {
                            Instrument = jObject["Instrument"].ToString();
                        }
                        if (jObject["SpreadType"] != null)
                        {
                            SpreadType = jObject["SpreadType"].ToString();
                        }
                        if (jObject["SpecificOCT"] != null)
                        {
                            SpecificOCT = jObject["SpecificOCT"].ToString();
                        }
                        if (jObject["SPecificReset"] != null)
                        {
                            SPecificReset = jObject["SPecificReset"].ToString();
                        }
                        if (jObject["TickSize.Underlying"] != null)
                        {
                            TickSizeUnderlying = jObject["TickSize.Underlying"].ToString();
                        }
                        if (jObject["ResetTime"] != null)
                        {
                            ResetTime = jObject["ResetTime"].ToString();
                        }
                    }
                    // Thirty quote-API calls build an uncached symbol, one per field, each through
                    // GetSingleInstrumentInfo, so any of them may come back as an empty string.
                    result.QuoteSourceDenominator = GetSingleInstrumentInfo(quoteSourceDenom, symbol);
                    result.TickSize = GetSingleInstrumentInfo(tickSize, symbol);
                    result.TradableTime = GetSingleInstrumentInfo(tradableTime, symbol);
                    result.Numerator = GetSingleInstrumentInfo(num, symbol);
                    result.Denominator = GetSingleInstrumentInfo(denom, symbol);
                    result.PointValue = GetSingleInstrumentInfo(pointValue, symbol);
                    result.TradableOrderType = GetSingleInstrumentInfo(tradableOrderType, symbol);
                    result.TradableTimeInForce = GetSingleInstrumentInfo(tradableTimeInForce, symbol);
                    result.SettlementTime = GetSingleInstrumentInfo(settleTime, symbol);
                    orderTypeMatrixText = GetSingleInstrumentInfo(orderTypeMatrix, symbol);
                    result.HotMonth = GetSingleInstrumentInfo(HotMonth, symbol);
                    result.HotMonth2 = GetSingleInstrumentInfo(HotMonth2, symbol);
                    result.Currency = GetSingleInstrumentInfo(Currency, symbol);
                    result.PositionEffect = GetSingleInstrumentInfo(Position, symbol);
                    result.Underlying = GetSingleInstrumentInfo(Underlying, symbol);
                    result.Underlying_F = GetSingleInstrumentInfo(Underlying_F, symbol);
                    result.Future = GetSingleInstrumentInfo(Future, symbol);
                    result.SetPRIADJ = GetSingleInstrumentInfo(SetPRIADJ, symbol);
                    result.NewFormatOCT = GetSingleInstrumentInfo(NewFormatOCT, symbol);
                    result.NewFormatReset = GetSingleInstrumentInfo(NewFormatReset, symbol);
                    result.BULimit = GetSingleInstrumentInfo(BULimit, symbol);
                    result.SULimit = GetSingleInstrumentInfo(SULimit, symbol);
                    result.BUnit = GetSingleInstrumentInfo(BUnit, symbol);
                    result.SUnit = GetSingleInstrumentInfo(SUnit, symbol);
                    result.Instrument = GetSingleInstrumentInfo(Instrument, symbol);
                    result.SpreadType = GetSingleInstrumentInfo(SpreadType, symbol);
                    result.SpecificOCT = GetSingleInstrumentInfo(SpecificOCT, symbol);
                    result.SPecificReset = GetSingleInstrumentInfo(SPecificReset, symbol);
                    result.TickSizeUnderlying = GetSingleInstrumentInfo(TickSizeUnderlying, symbol);
                    result.ResetTime = GetSingleInstrumentInfo(ResetTime, symbol);
                    // A missing or zero point value becomes "1". This also lets the positive
                    // point-value test at the end pass for such symbols, so they get cached.
                    if (string.IsNullOrEmpty(result.PointValue) || result.PointValue == "0")
                    {
                        result.PointValue = "1";
                    }
                    // An empty tick size for symbols under the stock prefix tested here falls back
                    // to 0.001.
                    if (string.IsNullOrEmpty(result.TickSize) && symbol.StartsWith("TC.S.SSE."))
                    {
                        result.TickSize = "0.001";
                    }
                    // Both collections are created fresh for every build, so a symbol without
                    // bands still has an empty, non-null list.
                    result.TickSizeList = new List<TickSize>();
                    result.OrderTypeMatrix = new Dictionary<string, string>();
                    double totalTradableHour = 0.0;
                    // TradableTime is a ';'-separated list of "HH:mm~HH:mm" sessions. For example,
                    // "08:45~13:45" adds 5 hours. A session that ends before its start, or at
                    // "24:00", ends on the next day. Entries without '~' are skipped.
                    if (result.TradableTime != "")
                    {
                        // Sessions are split on ';' and each one on '~'. A time that does not
                        // match HH:mm throws; the outer catch then returns a default struct and
                        // nothing is cached.
                        string[] sessions = result.TradableTime.Split(';');
                        foreach (string session in sessions)
                        {
                            string[] beginEnd = session.Split('~');
                            if (beginEnd.Length > 1)
                            {
                                DateTime begin = DateTime.ParseExact(beginEnd[0], "HH:mm", CultureInfo.InvariantCulture);
                                // Only "24:00" is special: it becomes midnight after the begin
                                // date. For example, "08:45~24:00" is 15.25 hours.
                                DateTime end = (beginEnd[1] == "24:00") ? begin.Date.AddDays(1) : DateTime.ParseExact(beginEnd[1], "HH:mm", CultureInfo.InvariantCulture);
                                TimeSpan timeSpan = end - begin;
                                // A negative span wraps across midnight, so "21:00~05:00" is -16
                                // hours plus 24, that is 8.
                                if (timeSpan.Ticks < 0)
                                {
                                    timeSpan = timeSpan.Add(TimeSpan.FromDays(1));
                                }
                                // Sessions add up, so "08:45~11:30;13:30~15:00" gives 2.75 + 1.5 =
                                // 4.25 hours.
                                totalTradableHour += timeSpan.TotalHours;
                            }
                        }
                    }
                    // A zero total covers both an empty TradableTime and sessions whose begin
                    // equals their end.
                    if (totalTradableHour == 0.0)
                    {
                        totalTradableHour = 24.0;
                    }
                    result.TotalTradableHour = totalTradableHour;
                    // Only text beginning with '[' is read. Malformed JSON here throws outside the
                    // inner try, reaching the outer catch and the default struct.
                    if (orderTypeMatrixText.StartsWith("["))
                    {
                        JArray jArray = JsonConvert.DeserializeObject(orderTypeMatrixText) as JArray;
                        if (jArray != null)
                        {
                            try
                            {
                                // Each element overwrites the same four keys, so after the loop
                                // the dictionary holds the last element's values. An element
                                // missing one of the keys throws; the failure is logged and the
                                // keys written so far remain.
                                foreach (JObject item in jArray)
                                {
                                    result.OrderTypeMatrix["BeginHHmm"] = item["BeginHHmm"].ToString();
                                    result.OrderTypeMatrix["EndHHmm"] = item["EndHHmm"].ToString();
                                    result.OrderTypeMatrix["LIMIT"] = item["LIMIT"].ToString();
                                    result.OrderTypeMatrix["MARKET"] = item["MARKET"].ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }
                        }
                    }
                    // A tick size that parses as a decimal becomes a single band. Other text is
                    // read either as a JSON array of {p, v} objects or as ';'-separated price:tick
                    // pairs, and TickSize is then rewritten to the first band's step.
                    decimal plainTickSize = 0m;
                    if (!decimal.TryParse(result.TickSize, out plainTickSize))
                    {
                        if (result.TickSize.StartsWith("["))
                        {
                            // Example: [{"p":0,"v":0.01},{"p":10,"v":0.05}] gives bands (0, 0.01)
                            // and (10, 0.05) and sets TickSize to "0.01".
                            JArray jBands = JsonConvert.DeserializeObject(result.TickSize) as JArray;
                            if (jBands != null)
                            {
                                try
                                {
                                    for (int i = 0; i < jBands.Count; i++)
                                    {
                                        JObject jBand = jBands[i] as JObject;
                                        decimal bandPrice = 0m;
                                        // An unparsable p or v becomes 0, so a band can end up
                                        // with lower bound 0 or step 0. A non-object element or a
                                        // missing key throws, which is logged, and the bands added
                                        // so far are kept.
                                        decimal.TryParse(jBand["p"].ToString(), out bandPrice);
                                        decimal bandTick = 0m;
                                        decimal.TryParse(jBand["v"].ToString(), out bandTick);
                                        TickSize band = default(TickSize);
                                        band.price = bandPrice;
                                        band.value = bandTick;
                                        result.TickSizeList.Add(band);
                                        if (i == 0)
                                        {
                                            // TickSize is replaced by the decimal's own text, for
                                            // example "0.01". ConvertToDisplay later counts
                                            // decimal places in this text.
                                            result.TickSize = bandTick.ToString();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                }
                            }
                        }
                        else
                        {
                            // Example: "0:0.01;10:0.05" gives the same two bands. An empty
                            // TickSize yields a single blank piece, which is skipped, so the list
                            // stays empty.
                            string[] bandTexts = result.TickSize.Split(';');
                            for (int j = 0; j < bandTexts.Length; j++)
                            {
                                if (!(bandTexts[j].Trim() == ""))
                                {
                                    // A piece without ':' is ignored. TickSize is rewritten only
                                    // when the first piece is a price:tick pair; otherwise the raw
                                    // text stays.
                                    string[] priceTick = bandTexts[j].Split(':');
                                    decimal bandPrice = 0m;
                                    decimal bandTick = 0m;
                                    if (priceTick.Length > 1)
                                    {
                                        decimal.TryParse(priceTick[0], out bandPrice);
                                        decimal.TryParse(priceTick[1], out bandTick);
                                        TickSize band = default(TickSize);
                                        band.price = bandPrice;
                                        band.value = bandTick;
                                        result.TickSizeList.Add(band);
                                        if (j == 0)
                                        {
                                            result.TickSize = bandTick.ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With lower bound 0 this single band covers every price. Both tick-size
                        // lookups return its step directly, because they treat a one-element list
                        // as a special case.
                        TickSize band = default(TickSize);
                        band.price = 0m;
                        band.value = plainTickSize;
                        result.TickSizeList.Add(band);
                    }
                    // Empty source denominator, numerator and denominator default to "1".
                    // ConvertToDisplay treats numerator and denominator both "1" as a plain
                    // decimal instrument.
                    if (result.QuoteSourceDenominator == "")
                    {
                        result.QuoteSourceDenominator = "1";
                    }
                    if (result.Numerator == "")
                    {
                        result.Numerator = "1";
                    }
                    if (result.Denominator == "")
                    {
                        result.Denominator = "1";
                    }
                    // Only a positive, parsable point value gets the entry cached. Empty and "0"
                    // were already turned into "1" above, so only a non-numeric or negative point
                    // value makes a symbol be rebuilt from the quote API on every call.
                    decimal pointValueNumber = 0m;
                    if (!string.IsNullOrEmpty(result.PointValue) && decimal.TryParse(result.PointValue, out pointValueNumber) && pointValueNumber > 0m)
                    {
                        // Storing boxes a copy of the struct; later edits to the local result do
                        // not reach the cache, except through the shared reference fields.
                        hash_InstrumentInfo[symbol] = result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure returns a default struct whose strings, TickSizeList and
                // dict_key_value are all null. Callers that index TickSizeList then throw inside
                // their own catch blocks.
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return default(InstrumentInfo);
            }
            return result;
        }

        /**
         * 取得商品基本資訊
         */
        public static InstrumentInfo GetInstrumentInfo(string symbol)
        {
            try
            {
                // No overrides are passed, so keys 4 and 5 come from the app global data as
                // described above.
                return GetInstrumentInfo(symbol, "");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return default(InstrumentInfo);
            }
        }

        /**
         * 取得標的商品(商品基本資訊)
         */
        public static string GetUnderlying(string symbol)
        {
            string result = "";
            try
            {
                // Returns null when the instrument could not be built, because a default struct
                // leaves every string null.
                return GetInstrumentInfo(symbol).Underlying;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return result;
            }
        }

        /**
         * 取得標的商品F(商品基本資訊)
         */
        public static string GetUnderlying_F(string symbol)
        {
            string result = "";
            try
            {
                // Same as GetUnderlying, for the Underlying.F key.
                return GetInstrumentInfo(symbol).Underlying_F;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return result;
            }
        }

        /**
         * 取得商品顯示名稱
         */
        public static string GetProductShowName(string symbol)
        {
            // Only symbols under TC.O. fetch SetPRIADJ from instrument info; every other symbol
            // passes an empty suffix, so its name is built without one.
            string result = "";
            // An empty symbol yields an empty name without any lookup.
            if (symbol != "")
            {
                try
                {
                    string setPriAdj = "";
                    if (symbol.StartsWith("TC.O."))
                    {
                        setPriAdj = GetInstrumentInfo(symbol).SetPRIADJ;
                        if (setPriAdj == null)
                        {
                            setPriAdj = "";
                        }
                    }
                    // All naming rules and the cache live in GetProductShowNameWithSetPRIADJ; this
                    // method only supplies the suffix.
                    result = GetProductShowNameWithSetPRIADJ(symbol, setPriAdj);
                }
                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace + " symbol=" + symbol });
                    // On an exception the symbol itself serves as the name.
                    result = symbol;
                }
            }
            return result;
        }

        /**
         * 取得商品顯示名稱2
         */
        public static string GetProductShowName2(string symbol)
        {
            // Builds a short name from the dot-separated parts of the symbol and caches it under
            // the symbol as passed in. Part 3 is the product; part 4, when present, is the month
            // or the word HOT.
            string originalSymbol = symbol;
            string result = "";
            if (symbol != "")
            {
                try
                {
                    // A cached name is returned without any parsing or quote-API request.
                    if (dict_symbol_showName2.ContainsKey(originalSymbol))
                    {
                        result = dict_symbol_showName2[originalSymbol];
                    }
                    else
                    {
                        string[] array = symbol.Split('.');
                        // Stock symbols show part 3 only. A symbol with fewer than four parts
                        // throws, and the catch returns the symbol.
                        if (symbol.StartsWith("TC.S."))
                        {
                            result = array[3];
                        }
                        else if (symbol.StartsWith("TC.F."))
                        {
                            // Futures: "TC.F.X.ABC.202406" gives "ABC 2406", because a month that
                            // starts with "20" and has at least six characters keeps characters 2
                            // to 5. A shorter month, HOT, or any other month text is shown whole,
                            // and a symbol without part 4 shows the product alone.
                            if (array.Length > 4)
                            {
                                if (array[4].ToUpper() == "HOT")
                                {
                                    result = array[3] + " " + array[4];
                                }
                                else if (array[4].StartsWith("20"))
                                {
                                    if (array[4].Length >= 6)
                                    {
                                        result = array[3] + " " + array[4].Substring(2, 4);
                                    }
                                    else
                                    {
                                        result = array[3] + " " + array[4];
                                    }
                                }
                                else
                                {
                                    result = array[3] + " " + array[4];
                                }
                            }
                            else
                            {
                                result = array[3];
                            }
                        }
                        else if (symbol.StartsWith("TC.O."))
                        {
                            // For options, SetPRIADJ comes straight from the quote API. When part
                            // 3 ends with that suffix it is cut off the product before parsing, so
                            // with suffix "A" the product "XYZA" becomes "XYZ".
                            string setPriAdj = GetSingleInstrumentInfo("SetPRIADJ", symbol);
                            if (setPriAdj == null)
                            {
                                setPriAdj = "";
                            }
                            if (setPriAdj != "")
                            {
                                string[] segments = symbol.Split('.');
                                if (segments.Length >= 4 && segments[3].EndsWith(setPriAdj))
                                {
                                    string product = segments[3].Substring(0, segments[3].Length - setPriAdj.Length);
                                    // Every occurrence of ".XYZA" in the symbol is replaced, and
                                    // the parts are split again so the indexes below refer to the
                                    // shortened symbol.
                                    symbol = symbol.Replace("." + segments[3], "." + product);
                                    array = symbol.Split('.');
                                }
                            }
                            // Part 5 is the call/put letter and part 6 the strike. A part 7 exists
                            // when the strike itself contained a dot, and it is joined back, so
                            // "TC.O.X.XYZ.HOT.C.100.5" gives "XYZ HOT C100.5".
                            if (array[4].ToUpper() == "HOT")
                            {
                                string strike = array[6];
                                if (array.Length > 7)
                                {
                                    strike = array[6] + "." + array[7];
                                }
                                string callPut = array[5];
                                result = array[3] + " " + array[4] + " " + callPut + strike;
                            }
                            else
                            {
                                string strike = array[6];
                                if (array.Length > 7)
                                {
                                    strike = array[6] + "." + array[7];
                                }
                                string callPut = array[5];
                                // Dated options keep month characters 2 to 5, and the suffix is
                                // appended last: "TC.O.X.XYZ.202406.C.100" gives "XYZ 2406 C100".
                                // A month shorter than six characters throws, and the symbol is
                                // returned without being cached.
                                result = array[3] + " " + array[4].Substring(2, 4) + " " + callPut + strike + setPriAdj;
                            }
                        }
                        else
                        {
                            result = symbol;
                        }
                        // The name is cached under the symbol as passed in, even after the suffix
                        // was removed, so later calls skip the quote-API request. Failed builds
                        // are not cached.
                        dict_symbol_showName2[originalSymbol] = result;
                    }
                }
                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace + " symbol=" + symbol });
                    // On failure the returned text is the symbol after any suffix removal.
                    result = symbol;
                }
            }
            return result;
        }

        /**
         * 取得商品顯示名稱3
         */
        public static string GetProductShowName3(string symbol)
        {
            // Same parsing and caching scheme as GetProductShowName2 with its own dictionary; only
            // the option layout differs, with the strike written first.
            string originalSymbol = symbol;
            string result = "";
            if (symbol != "")
            {
                try
                {
                    if (dict_symbol_showName3.ContainsKey(originalSymbol))
                    {
                        result = dict_symbol_showName3[originalSymbol];
                    }
                    else
                    {
                        string[] array = symbol.Split('.');
                        if (symbol.StartsWith("TC.S."))
                        {
                            result = array[3];
                        }
                        else if (symbol.StartsWith("TC.F."))
                        {
                            if (array.Length > 4)
                            {
                                if (array[4].ToUpper() == "HOT")
                                {
                                    result = array[3] + " " + array[4];
                                }
                                else if (array[4].StartsWith("20"))
                                {
                                    if (array[4].Length >= 6)
                                    {
                                        result = array[3] + " " + array[4].Substring(2, 4);
                                    }
                                    else
                                    {
                                        result = array[3] + " " + array[4];
                                    }
                                }
                                else
                                {
                                    result = array[3] + " " + array[4];
                                }
                            }
                            else
                            {
                                result = array[3];
                            }
                        }
                        else if (symbol.StartsWith("TC.O."))
                        {
                            // The suffix is fetched and stripped exactly as in
                            // GetProductShowName2.
                            string setPriAdj = GetSingleInstrumentInfo("SetPRIADJ", symbol);
                            if (setPriAdj == null)
                            {
                                setPriAdj = "";
                            }
                            if (setPriAdj != "")
                            {
                                string[] segments = symbol.Split('.');
                                if (segments.Length >= 4 && segments[3].EndsWith(setPriAdj))
                                {
                                    string product = segments[3].Substring(0, segments[3].Length - setPriAdj.Length);
                                    symbol = symbol.Replace("." + segments[3], "." + product);
                                    array = symbol.Split('.');
                                }
                            }
                            if (array[4].ToUpper() == "HOT")
                            {
                                string strike = array[6];
                                if (array.Length > 7)
                                {
                                    strike = array[6] + "." + array[7];
                                }
                                string callPut = array[5];
                                // HOT options keep the month text and omit the suffix:
                                // "TC.O.X.XYZ.HOT.C.100" gives "100-C HOT XYZ".
                                result = strike + "-" + callPut + " " + array[4] + " " + array[3];
                            }
                            else
                            {
                                string strike = array[6];
                                if (array.Length > 7)
                                {
                                    strike = array[6] + "." + array[7];
                                }
                                string callPut = array[5];
                                // Dated options put the suffix right after the strike:
                                // "TC.O.X.XYZ.202406.P.100.5" with suffix "A" on the product gives
                                // "100.5A-P 2406 XYZ".
                                result = strike + setPriAdj + "-" + callPut + " " + array[4].Substring(2, 4) + " " + array[3];
                            }
                        }
                        else
                        {
                            result = symbol;
                        }
                        // Cached under the symbol as passed in; failures are not cached.
                        dict_symbol_showName3[originalSymbol] = result;
                    }
                }
                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace + " symbol=" + symbol });
                    return symbol;
                }
            }
            return result;
        }

        /**
         * 取得商品顯示名稱(指定修調字串)
         */
        public static string GetProductShowNameWithSetPRIADJ(string symbol, string SetPRIADJ)
        {
            // Builds the display name used by GetProductShowName and caches it per symbol.
            // SetPRIADJ is the suffix to strip from the product and to show after the strike.
            string originalSymbol = symbol;
            string result = "";
            try
            {
                // When the application property OrderManager_STK is "1", an option whose
                // underlying is a stock symbol shows its Instrument field instead of a built name.
                // This check runs before the cache lookup, so with the property set every call
                // costs at least one GetInstrumentInfo, even for cached names.
                if (Func.GetAppCommonProperty("OrderManager_STK", "").ToString() == "1")
                {
                    string underlying = GetInstrumentInfo(originalSymbol).Underlying ?? "";
                    if (originalSymbol.StartsWith("TC.O.") && underlying.StartsWith("TC.S."))
                    {
                        // An empty Instrument falls through to the normal rules below.
                        result = GetInstrumentInfo(originalSymbol).Instrument;
                        if (result != "")
                        {
                            dict_symbol_showNameSetPRIADJ[originalSymbol] = result;
                            return result;
                        }
                    }
                }
                if (symbol != "")
                {
                    // The cache key ignores the SetPRIADJ argument, so the first suffix used for a
                    // symbol fixes its cached name.
                    if (dict_symbol_showNameSetPRIADJ.ContainsKey(originalSymbol))
                    {
                        result = dict_symbol_showNameSetPRIADJ[originalSymbol];
                    }
                    else
                    {
                        // Stock and futures names follow the same rules as GetProductShowName2.
                        string[] array = symbol.Split('.');
                        if (symbol.StartsWith("TC.S."))
                        {
                            result = array[3];
                        }
                        else if (symbol.StartsWith("TC.F."))
                        {
                            if (array.Length > 4)
                            {
                                if (array[4].ToUpper() == "HOT")
                                {
                                    result = array[3] + " " + array[4];
                                }
                                else if (array[4].StartsWith("20"))
                                {
                                    if (array[4].Length >= 6)
                                    {
                                        result = array[3] + " " + array[4].Substring(2, 4);
                                    }
                                    else
                                    {
                                        result = array[3] + " " + array[4];
                                    }
                                }
                                else
                                {
                                    result = array[3] + " " + array[4];
                                }
                            }
                            else
                            {
                                result = array[3];
                            }
                        }
                        else if (symbol.StartsWith("TC.O."))
                        {
                            // An option symbol containing neither ".C" nor ".P" anywhere is
                            // returned unchanged and not cached.
                            if (!symbol.Contains(".C") && !symbol.Contains(".P"))
                            {
                                return symbol;
                            }
                            // A null suffix is treated as empty so the string operations below
                            // cannot throw on it.
                            if (SetPRIADJ == null)
                            {
                                SetPRIADJ = "";
                            }
                            if (SetPRIADJ != "")
                            {
                                // When part 3 ends with the suffix it is cut off the product, just
                                // as in GetProductShowName2.
                                string[] segments = symbol.Split('.');
                                if (segments.Length >= 4 && segments[3].EndsWith(SetPRIADJ))
                                {
                                    string product = segments[3].Substring(0, segments[3].Length - SetPRIADJ.Length);
                                    symbol = symbol.Replace("." + segments[3], "." + product);
                                    array = symbol.Split('.');
                                }
                            }
                            // Strike is part 6, joined with part 7 when the strike contained a
                            // dot.
                            string strike = array[6];
                            if (array.Length > 7)
                            {
                                strike = array[6] + "." + array[7];
                            }
                            string callPut = array[5];
                            // The call/put letter becomes localized resource text, with separate
                            // resource keys for each of three groups of exchange prefixes. Any
                            // letter other than C counts as put inside those groups, and other
                            // prefixes keep the raw letter.
                            if (symbol.StartsWith("TC.O.SSE") || symbol.StartsWith("TC.O.SZSE"))
                            {
                                if (callPut.ToUpper() == "C")
                                {
                                    callPut = Func.GetResource("TCoreAPI.ProductName.k01", "C").ToString();
                                }
                                else
                                {
                                    callPut = Func.GetResource("TCoreAPI.ProductName.k02", "P").ToString();
                                }
                            }
                            else if (symbol.StartsWith("TC.O.TWF"))
                            {
                                if (callPut.ToUpper() == "C")
                                {
                                    callPut = Func.GetResource("TCoreAPI.ProductName.k03", "C").ToString();
                                }
                                else
                                {
                                    callPut = Func.GetResource("TCoreAPI.ProductName.k04", "P").ToString();
                                }
                            }
                            else if (symbol.StartsWith("TC.O.CFFEX") || symbol.StartsWith("TC.O.DCE") || symbol.StartsWith("TC.O.CZCE") || symbol.StartsWith("TC.O.SHFE"))
                            {
                                if (callPut.ToUpper() == "C")
                                {
                                    callPut = Func.GetResource("TCoreAPI.ProductName.k05", "C").ToString();
                                }
                                else
                                {
                                    callPut = Func.GetResource("TCoreAPI.ProductName.k06", "P").ToString();
                                }
                            }
                            // This test accepts any month starting with HOT, whereas the other
                            // naming methods require an exact HOT.
                            if (array[4].ToUpper().StartsWith("HOT"))
                            {
                                result = array[3] + " " + array[4] + " " + strike + SetPRIADJ + " " + callPut;
                            }
                            else if (array[4].StartsWith("20"))
                            {
                                // "TC.O.X.XYZ.202406.C.100" with an empty suffix gives "XYZ 2406
                                // 100 C". A month starting with "20" but shorter than six
                                // characters, or not starting with "20", is shown whole.
                                if (array[4].Length >= 6)
                                {
                                    result = array[3] + " " + array[4].Substring(2, 4) + " " + strike + SetPRIADJ + " " + callPut;
                                }
                                else
                                {
                                    result = array[3] + " " + array[4] + " " + strike + SetPRIADJ + " " + callPut;
                                }
                            }
                            else
                            {
                                result = array[3] + " " + array[4] + " " + strike + SetPRIADJ + " " + callPut;
                            }
                        }
                        else
                        {
                            result = symbol;
                        }
                        // Cached under the symbol as passed in; names returned early above are not
                        // cached here.
                        dict_symbol_showNameSetPRIADJ[originalSymbol] = result;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the name is the symbol after any suffix removal.
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace + " symbol=" + symbol });
                result = symbol;
            }
            return result;
        }

        /**
         * 取得商品顯示名稱2   (功能按鈕 價差合約的顯示名稱)
         */
        public static void GetProductAndProductName(string _Symbol, string _SymbolA, string _SymbolB, string _SpreadType, string _SpreadTypeString, ref string _Product, ref string _ProductName)
        {
            // Fills _Product, the short name, and _ProductName, the full name, for a single symbol
            // or a two-leg symbol whose legs are joined by '^'. Both are ref parameters that are
            // only overwritten on the paths that assign them.
            try
            {
                // The spread label is looked for in order: a resource keyed by spread type and the
                // third symbol part, then the caller's _SpreadTypeString, then a resource keyed by
                // spread type alone. For type 2 on "TC.F.X.A^B", the first key tried is
                // "TCoreAPI.SpreadType.k2.X".
                string spreadLabel = "";
                string[] array = _Symbol.Split('.');
                if (array.Length >= 3)
                {
                    spreadLabel = Func.GetResource("TCoreAPI.SpreadType.k" + _SpreadType + "." + array[2], "").ToString();
                }
                if (!string.IsNullOrEmpty(_SpreadTypeString))
                {
                    spreadLabel = _SpreadTypeString;
                }
                if (spreadLabel == "")
                {
                    spreadLabel = Func.GetResource("TCoreAPI.SpreadType.k" + _SpreadType, "").ToString();
                }
                // No spread type, type "0", or no label found: the symbol is named as plain. A '^'
                // after position 0 marks two legs, which are named "A & B" when both leg symbols
                // were supplied.
                if (string.IsNullOrEmpty(_SpreadType) || _SpreadType == "0" || string.IsNullOrEmpty(spreadLabel))
                {
                    if (_Symbol.IndexOf("^") > 0)
                    {
                        if (_SymbolA != "" && _SymbolB != "")
                        {
                            string productShowName = GetProductShowName(_SymbolA);
                            string productShowName2 = GetProductShowName(_SymbolB);
                            _Product = productShowName + " & " + productShowName2;
                            string symbolName = GetSymbolName(_SymbolA);
                            string symbolName2 = GetSymbolName(_SymbolB);
                            _ProductName = symbolName + " & " + symbolName2;
                        }
                        else
                        {
                            // Without leg symbols only _Product is set. _ProductName keeps its
                            // incoming value, unless that value is empty, in which case the final
                            // step copies _Product.
                            _Product = _Symbol;
                        }
                    }
                    else
                    {
                        _Product = GetProductShowName(_Symbol);
                        _ProductName = GetSymbolName(_Symbol);
                    }
                }
                else
                {
                    // With a label, both names start with it, followed by the legs' names.
                    _Product = spreadLabel;
                    _ProductName = spreadLabel;
                    string productShowName = GetProductShowName(_SymbolA);
                    string productShowName2 = GetProductShowName(_SymbolB);
                    if (productShowName != "" && productShowName2 != "")
                    {
                        _Product = _Product + " " + productShowName + " & " + productShowName2;
                    }
                    else
                    {
                        // When either leg name is empty the legs come from the raw '^' text: the
                        // first leg loses its first three dot parts. "TC.F.X.ABC.202406^202409"
                        // gives "ABC.202406 & 202409" after the label.
                        string[] legs = _Symbol.Split('^');
                        if (legs.Length > 1)
                        {
                            productShowName = legs[0];
                            string[] segments = productShowName.Split('.');
                            if (segments.Length > 3)
                            {
                                productShowName = "";
                                for (int i = 3; i < segments.Length; i++)
                                {
                                    if (productShowName.Length > 0)
                                    {
                                        productShowName += ".";
                                    }
                                    productShowName += segments[i];
                                }
                            }
                            if (productShowName == "")
                            {
                                productShowName = legs[0];
                            }
                            productShowName2 = legs[1];
                            _Product = _Product + " " + productShowName + " & " + productShowName2;
                        }
                        else
                        {
                            // A labelled symbol without '^' falls back to its own show name, which
                            // replaces the label rather than following it.
                            string productShowName3 = GetProductShowName(_Symbol);
                            if (productShowName3 != "")
                            {
                                _Product = productShowName3;
                            }
                            else
                            {
                                _Product = _Symbol;
                            }
                        }
                    }
                    // Full names follow the same rules using GetSymbolName, which returns "" for
                    // unknown symbols and so triggers the raw '^' fallback.
                    string symbolName = GetSymbolName(_SymbolA);
                    string symbolName2 = GetSymbolName(_SymbolB);
                    if (symbolName != "" && symbolName2 != "")
                    {
                        _ProductName = _ProductName + " " + symbolName + " & " + symbolName2;
                    }
                    else
                    {
                        string[] legs = _Symbol.Split('^');
                        if (legs.Length > 1)
                        {
                            symbolName = legs[0];
                            string[] segments = symbolName.Split('.');
                            if (segments.Length > 3)
                            {
                                symbolName = "";
                                for (int j = 3; j < segments.Length; j++)
                                {
                                    if (symbolName.Length > 0)
                                    {
                                        symbolName += ".";
                                    }
                                    symbolName += segments[j];
                                }
                            }
                            if (symbolName == "")
                            {
                                symbolName = legs[0];
                            }
                            symbolName2 = legs[1];
                            _ProductName = _ProductName + " " + symbolName + " & " + symbolName2;
                        }
                        else
                        {
                            string symbolName3 = GetSymbolName(_Symbol);
                            if (symbolName3 != "")
                            {
                                _ProductName = symbolName3;
                            }
                            else
                            {
                                _ProductName = _Symbol;
                            }
                        }
                    }
                }
                // Final defaults: an empty short name becomes the symbol, and an empty full name
                // copies the short name. Exceptions are swallowed without logging, leaving the ref
                // values as they were when the failure happened.
                if (_Product == "")
                {
                    _Product = _Symbol;
                }
                if (_ProductName == "")
                {
                    _ProductName = _Product;
                }
            }
            catch (Exception)
            {
            }
        }

        /**
         * 取得到期日
         */
        public static string GetExpirationDate(string symbol)
        {
            // Non-empty dates are cached for the life of the process. An empty answer, including
            // the one given when no API is available, is not cached and is asked for again on the
            // next call.
            string result = "";
            try
            {
                if (dict_expirationDate.ContainsKey(symbol))
                {
                    result = dict_expirationDate[symbol];
                }
                else
                {
                    if (QuoteAPI != null)
                    {
                        result = QuoteAPI.GetExpirationDate(symbol);
                    }
                    else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                    {
                        result = TCoreService.ConnectChecker.QuoteAPI.GetExpirationDate(symbol);
                    }
                    if (result != "")
                    {
                        dict_expirationDate[symbol] = result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions return an empty string, unlike GetSymbolName, which returns the
                // symbol.
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace + " symbol=" + symbol });
                return "";
            }
            return result;
        }

        /**
         * 取得商品名稱
         */
        public static string GetSymbolName(string symbol)
        {
            // Same caching rule as GetExpirationDate: only non-empty names are stored, in the
            // public dict_symbolName.
            string result = "";
            try
            {
                if (dict_symbolName.ContainsKey(symbol))
                {
                    result = dict_symbolName[symbol];
                }
                else
                {
                    if (QuoteAPI != null)
                    {
                        result = QuoteAPI.GetSymbolName(symbol);
                    }
                    else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                    {
                        result = TCoreService.ConnectChecker.QuoteAPI.GetSymbolName(symbol);
                    }
                    if (result != "")
                    {
                        dict_symbolName[symbol] = result;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace + " symbol=" + symbol });
                // On an exception the symbol itself is returned as its name.
                return symbol;
            }
            return result;
        }

        /**
         * 取得參考價價格的跳動點格
         */
        public static decimal GetPriceTickSize(string symbol, decimal price)
        {
            // A one-band list returns its step for any price. Otherwise the bands are scanned from
            // last to first, and the first band whose lower bound is strictly below the price
            // wins. With bands (0, 0.01) and (10, 0.05), price 12 gives 0.05, price 10 gives 0.01,
            // and price 0 or below gives 0.
            decimal result = 0;
            try
            {
                InstrumentInfo instrumentInfo = GetInstrumentInfo(symbol);
                // An empty list gives 0. A default struct, whose list is null, throws here; the
                // exception is logged and 0 is returned.
                if (instrumentInfo.TickSizeList.Count == 1)
                {
                    return instrumentInfo.TickSizeList[0].value;
                }
                for (int i = instrumentInfo.TickSizeList.Count - 1; i >= 0; i--)
                {
                    TickSize tickSize = instrumentInfo.TickSizeList[i];
                    if (price > tickSize.price)
                    {
                        result = tickSize.value;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI.Util", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }
        /**
         * 取得參考價價格的跳動點格
         */
        public static List<decimal> GetPriceTickSize2(string symbol, decimal price)
        {
            // Returns two steps: index 0 for moving down and index 1 for moving up. They differ
            // only when the price sits exactly on a band boundary.
            List<decimal> list = new List<decimal>();
            try
            {
                InstrumentInfo instrumentInfo = GetInstrumentInfo(symbol);
                if (instrumentInfo.TickSizeList.Count == 1)
                {
                    list.Add(instrumentInfo.TickSizeList[0].value);
                    list.Add(instrumentInfo.TickSizeList[0].value);
                }
                else
                {
                    for (int i = instrumentInfo.TickSizeList.Count - 1; i >= 0; i--)
                    {
                        TickSize tickSize = instrumentInfo.TickSizeList[i];
                        // With bands (0, 0.01) and (10, 0.05), price 10 gives [0.01, 0.05], so a
                        // step down lands on 9.99 and a step up on 10.05.
                        if (price == tickSize.price)
                        {
                            // A price equal to the first band's lower bound has no lower band, so
                            // both steps use that band's step.
                            if (i == 0)
                            {
                                list.Add(tickSize.value);
                                list.Add(tickSize.value);
                                break;
                            }
                            TickSize lowerTickSize = instrumentInfo.TickSizeList[i - 1];
                            list.Add(lowerTickSize.value);
                            list.Add(tickSize.value);
                            break;
                        }
                    }
                    // Off a boundary, both steps use the band the price lies in, chosen exactly as
                    // in GetPriceTickSize.
                    if (list.Count == 0)
                    {
                        for (int i = instrumentInfo.TickSizeList.Count - 1; i >= 0; i--)
                        {
                            TickSize tickSize = instrumentInfo.TickSizeList[i];
                            if (price > tickSize.price)
                            {
                                list.Add(tickSize.value);
                                list.Add(tickSize.value);
                                break;
                            }
                        }
                    }
                }
                // With no band found, meaning the price is at or below every bound, both steps are
                // 0. An exception, such as a null list, skips this and can return an empty list.
                if (list.Count == 0)
                {
                    list.Add(0.0m);
                    list.Add(0.0m);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI.Util", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return list;
        }

        /**
         * 取得跳動點數後的價格 
         */
        public static decimal GetPriceByTick(string symbol, decimal price, int tick)
        {
            // Moves the price one tick at a time, asking GetPriceTickSize2 again after each step
            // so that band boundaries are honored. A tick count of 0 returns the price unchanged.
            decimal result = price;
            try
            {
                if (tick > 0)
                {
                    // With bands (0, 0.01) and (10, 0.05), starting from 9.98: +1 gives 9.99, +2
                    // gives 10.00, and +3, stepping from the boundary, gives 10.05.
                    while (tick > 0)
                    {
                        List<decimal> list = GetPriceTickSize2(symbol, result);
                        result += list[1];
                        tick--;
                    }
                }
                else
                {
                    // Downward moves use index 0. From 10.05, -1 gives 10.00, and -2, stepping
                    // down from the boundary, gives 9.99.
                    while (tick < 0)
                    {
                        List<decimal> list = GetPriceTickSize2(symbol, result);
                        result -= list[0];
                        tick++;
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty step list makes the indexing throw; the price reached so far is
                // returned.
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI.Util", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /**
         * 轉換成顯示格式
         */
        public static string ConvertToDisplay(string symbol, long price)
        {
            // Turns a price stored as a long scaled by 10^10 into display text and memoizes the
            // text per "symbol,price". The cache check comes first, so once a text is stored,
            // later changes to instrument info or to showZeroNumerator do not alter it.
            try
            {
                if (dict_symbol_price.ContainsKey(symbol + "," + price))
                {
                    return dict_symbol_price[symbol + "," + price];
                }
                // These two opposite values display as the localized Market text and are never
                // cached.
                if (price == 9999999990000000L || price == -9999999990000000L)
                {
                    return Func.GetResource("TCoreAPI.k001", "Market").ToString();
                }
                // Instrument info is fetched even when the digit count is cached, because the
                // numerator and denominator are needed below.
                InstrumentInfo instrumentInfo = GetInstrumentInfo(symbol);
                int digits = -1;
                if (dict_symbol_digit.ContainsKey(symbol))
                {
                    digits = dict_symbol_digit[symbol];
                }
                else
                {
                    // Decimal places are counted in the tick-size text: "0.25" gives 2 and "5"
                    // gives 0. A futures symbol with no part 4 (no month) counts
                    // TickSize.Underlying instead, and -1 means the count is unknown.
                    string month = "";
                    string[] array = symbol.Split('.');
                    if (array.Length > 4)
                    {
                        month = array[4];
                    }
                    if (symbol.StartsWith("TC.F.") && string.IsNullOrEmpty(month))
                    {
                        if (instrumentInfo.TickSizeUnderlying != null && instrumentInfo.TickSizeUnderlying != "")
                        {
                            if (instrumentInfo.TickSizeUnderlying.Contains("."))
                            {
                                digits = instrumentInfo.TickSizeUnderlying.Split('.')[1].Length;
                            }
                            else
                            {
                                digits = 0;
                            }
                        }
                    }
                    else if (instrumentInfo.TickSize != null && instrumentInfo.TickSize != "")
                    {
                        if (instrumentInfo.TickSize.Contains("."))
                        {
                            digits = instrumentInfo.TickSize.Split('.')[1].Length;
                        }
                        else
                        {
                            digits = 0;
                        }
                    }
                    // Symbols ending in V, in either case, show no decimal places, whatever the
                    // tick size.
                    if (symbol.ToUpper().EndsWith("V"))
                    {
                        digits = 0;
                    }
                    // The digit count is cached per symbol the first time it is known. A later
                    // tick-size change for that symbol does not alter it.
                    if (digits != -1)
                    {
                        dict_symbol_digit[symbol] = digits;
                    }
                }
                // Zero and long.MinValue are tested after the digit step, so they still record the
                // digit count; they return "0" and "-" without caching.
                if (price == 0)
                {
                    return "0";
                }
                if (price == long.MinValue)
                {
                    return "-";
                }
                // Unparsable or non-positive numerator and denominator count as 1; when both are 1
                // the plain decimal path at the end is used.
                double numerator = 0.0;
                double denominator = 0.0;
                double.TryParse(instrumentInfo.Numerator, out numerator);
                double.TryParse(instrumentInfo.Denominator, out denominator);
                numerator = numerator <= 0.0 ? 1.0 : numerator;
                denominator = denominator <= 0.0 ? 1.0 : denominator;
                if (numerator != 1.0 || denominator != 1.0)
                {
                    // value is the unscaled price times the numerator, computed in double.
                    double value = (double)price / 10000000000.0 * numerator;
                    // When the denominator text is exactly "1", the numerator only scales the
                    // value. With unknown digits the unrounded text is still cached here, unlike
                    // the decimal path.
                    if (instrumentInfo.Denominator == "1")
                    {
                        if (digits == -1)
                        {
                            return dict_symbol_price[symbol + "," + price] = value.ToString();
                        }
                        if (digits == 0)
                        {
                            // Zero places floor rather than round, so 2.7 shows "2" and -2.3 shows
                            // "-3".
                            return dict_symbol_price[symbol + "," + price] = Math.Floor(value).ToString();
                        }
                        return dict_symbol_price[symbol + "," + price] = Math.Round(value, digits, MidpointRounding.AwayFromZero).ToString();
                    }

                    // Example with numerator 1 and denominator 32: price 1015625000000 is
                    // 101.5625, which splits into "101" and "5625"; 0.5625 * 32 = 18, so the text
                    // is "101 18/32".
                    if (value.ToString().Contains('.'))
                    {
                        string[] parts = value.ToString().Split('.');
                        string whole = parts[0];
                        string fraction;
                        if (digits == -1)
                        {
                            fraction = (double.Parse("0." + parts[1]) * denominator).ToString();
                        }
                        else if (digits == 0)
                        {
                            fraction = Math.Floor(double.Parse("0." + parts[1]) * denominator).ToString();
                        }
                        else
                        {
                            fraction = Math.Round(double.Parse("0." + parts[1]) * denominator, digits, MidpointRounding.AwayFromZero).ToString();
                        }
                        // A value whose whole part is "0" and whose numerator comes out as "0"
                        // shows as "-".
                        if (whole == "0" && fraction == "0")
                        {
                            return dict_symbol_price[symbol + "," + price] = "-";
                        }
                        return dict_symbol_price[symbol + "," + price] = whole + " " + fraction + "/" + instrumentInfo.Denominator;
                    }
                    else
                    {
                        // A whole-number value shows an explicit " 0/denominator", as in "101
                        // 0/32", when showZeroNumerator is true; zero itself shows "0".
                        if (value.ToString() == "0")
                        {
                            return dict_symbol_price[symbol + "," + price] = "0";
                        }
                        if (showZeroNumerator)
                        {
                            return dict_symbol_price[symbol + "," + price] = value + " 0/" + instrumentInfo.Denominator;
                        }
                        return dict_symbol_price[symbol + "," + price] = value.ToString();
                    }
                }
                // Plain decimal path. Normalize strips trailing zeros left after the division,
                // e.g. 1234.5000000000 becomes 1234.5.
                // With the decimal places unknown (no instrument info yet) the text is not cached.
                if (digits == -1)
                {
                    // With unknown places the full decimal is shown, with trailing zeros trimmed
                    // by Normalize.
                    return Normalize((decimal)price / 10000000000m).ToString();
                }
                if (digits == 0)
                {
                    // Rounding is away from zero, so price 15000000000 (1.5) with no decimal
                    // places shows "2" and -1.5 shows "-2".
                    return dict_symbol_price[symbol + "," + price] = Normalize(Math.Round((decimal)price / 10000000000m, digits, MidpointRounding.AwayFromZero)).ToString();
                }
                // Price 12345678900 (1.23456789) with 2 places shows "1.23". Normalize trims
                // trailing zeros, so 1.20 shows "1.2".
                return dict_symbol_price[symbol + "," + price] = Normalize(Math.Round((decimal)price / 10000000000m, digits, MidpointRounding.AwayFromZero)).ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                // Failures show "-" and are not cached.
                return "-";
            }
        }

        /**
         * 轉換成顯示格式
         */
        public static string ConvertToDisplay2(string symbol, long price, bool showDigit = true, int minDigit = 0)
        {
            // Same conversion as ConvertToDisplay, but with no caching: the digit count is
            // recomputed on every call. minDigit raises the count of decimal places, and showDigit
            // keeps trailing zeros.
            try
            {
                if (price == 9999999990000000L || price == -9999999990000000L)
                {
                    return Func.GetResource("TCoreAPI.k001", "Market").ToString();
                }
                int digits = -1;
                InstrumentInfo instrumentInfo = GetInstrumentInfo(symbol);
                string month = "";
                string[] array = symbol.Split('.');
                if (array.Length > 4)
                {
                    month = array[4];
                }
                if (symbol.StartsWith("TC.F.") && string.IsNullOrEmpty(month))
                {
                    if (instrumentInfo.TickSizeUnderlying != null && instrumentInfo.TickSizeUnderlying != "")
                    {
                        if (instrumentInfo.TickSizeUnderlying.Contains("."))
                        {
                            digits = instrumentInfo.TickSizeUnderlying.Split('.')[1].Length;
                        }
                        else
                        {
                            digits = 0;
                        }
                    }
                }
                else if (instrumentInfo.TickSize != null && instrumentInfo.TickSize != "")
                {
                    if (instrumentInfo.TickSize.Contains("."))
                    {
                        digits = instrumentInfo.TickSize.Split('.')[1].Length;
                    }
                    else
                    {
                        digits = 0;
                    }
                }
                // minDigit applies before the V rule, so symbols ending in V still get no decimal
                // places. A positive minDigit also replaces an unknown count of -1.
                if (minDigit > 0 && digits < minDigit)
                {
                    digits = minDigit;
                }
                if (symbol.ToUpper().EndsWith("V"))
                {
                    digits = 0;
                }
                if (price == 0)
                {
                    return "0";
                }
                if (price == long.MinValue)
                {
                    return "-";
                }
                double numerator = 0.0;
                double denominator = 0.0;
                double.TryParse(instrumentInfo.Numerator, out numerator);
                double.TryParse(instrumentInfo.Denominator, out denominator);
                numerator = numerator <= 0.0 ? 1.0 : numerator;
                denominator = denominator <= 0.0 ? 1.0 : denominator;
                if (numerator != 1.0 || denominator != 1.0)
                {
                    double value = (double)price / 10000000000.0 * numerator;
                    if (instrumentInfo.Denominator == "1")
                    {
                        if (showDigit)
                        {
                            if (digits == -1)
                            {
                                return value.ToString();
                            }
                            if (digits == 0)
                            {
                                return Math.Floor(value).ToString();
                            }
                            // With showDigit the places are reduced by the numerator's length
                            // minus one: tick "0.01" (2 places) with numerator "10" prints one
                            // place.
                            int extraDigits = instrumentInfo.Numerator.Length - 1;
                            return value.ToString("f" + (digits - extraDigits));
                        }
                        // Without showDigit the scaled value is shown unrounded.
                        return value.ToString();
                    }

                    if (value.ToString().Contains('.'))
                    {
                        string[] parts = value.ToString().Split('.');
                        string whole = parts[0];
                        string fraction;
                        if (digits == -1)
                        {
                            fraction = (double.Parse("0." + parts[1]) * denominator).ToString();
                        }
                        else if (digits == 0)
                        {
                            fraction = Math.Floor(double.Parse("0." + parts[1]) * denominator).ToString();
                        }
                        else
                        {
                            fraction = Math.Round(double.Parse("0." + parts[1]) * denominator, digits, MidpointRounding.AwayFromZero).ToString();
                        }
                        // Unlike ConvertToDisplay, the zero test parses the numerator text as a
                        // number.
                        if (whole == "0" && decimal.Parse(fraction) == 0.0m)
                        {
                            return "-";
                        }
                        return whole + " " + fraction + "/" + instrumentInfo.Denominator;
                    }
                    if (value.ToString() == "0")
                    {
                        return "0";
                    }
                    // Whole-number values follow the same showZeroNumerator rule as
                    // ConvertToDisplay.
                    if (showZeroNumerator)
                    {
                        return value + " 0/" + instrumentInfo.Denominator;
                    }
                    return value.ToString();
                }
                // showDigit pads to the count with "f" formatting, so 1.2 with 2 places shows
                // "1.20"; with no places the value is rounded and trimmed.
                if (showDigit)
                {
                    if (digits == -1)
                    {
                        return Normalize((decimal)price / 10000000000m).ToString();
                    }
                    if (digits == 0)
                    {
                        return Normalize(Math.Round((decimal)price / 10000000000m, digits, MidpointRounding.AwayFromZero)).ToString();
                    }
                    return Math.Round((decimal)price / 10000000000m, digits, MidpointRounding.AwayFromZero).ToString("f" + digits);
                }
                // Without showDigit trailing zeros are trimmed, and with no places the value is
                // not rounded at all, so 1.5 shows "1.5".
                if (digits == -1)
                {
                    return Normalize((decimal)price / 10000000000m).ToString();
                }
                if (digits == 0)
                {
                    return Normalize((decimal)price / 10000000000m).ToString();
                }
                return Normalize(Math.Round((decimal)price / 10000000000m, digits, MidpointRounding.AwayFromZero)).ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return "-";
            }
        }

        /**
         * 轉換成series trade格式
         */
        public static long ConvertToTrade(string symbol, string price)
        {
            // Reverse of the display conversion: parses price text back to a long scaled by 10^10.
            // Null, "-", "" and "0" give 0.
            try
            {
                InstrumentInfo instrumentInfo = GetInstrumentInfo(symbol);
                if (price == null || price == "-" || price == "" || price == "0")
                {
                    return 0L;
                }
                // Fractional instruments read "whole num/den" as whole + num/den and divide by the
                // numerator. With numerator 1, "101 18/32" gives (101 + 0.5625) * 10^10 =
                // 1015625000000. The denominator comes from the text, not from instrument info.
                if (instrumentInfo.Numerator != null && instrumentInfo.Denominator != null && (instrumentInfo.Numerator != "1" || instrumentInfo.Denominator != "1"))
                {
                    // A numerator that is not an integer, or text not of the form "whole num/den",
                    // throws; the exception is logged and 0 is returned.
                    int numerator = int.Parse(instrumentInfo.Numerator);
                    if (price.Contains('/'))
                    {
                        string[] parts = price.Split(' ');
                        string[] fraction = parts[1].Split('/');
                        return (long)((decimal.Parse(parts[0]) + decimal.Parse(fraction[0]) / decimal.Parse(fraction[1])) * 10000000000m / numerator);
                    }
                    return (long)(decimal.Parse(price) * 10000000000m / numerator);
                }
                // Plain prices are scaled and then cast, which drops any digits beyond ten decimal
                // places. Text that does not parse gives 0.
                decimal result = 0m;
                if (decimal.TryParse(price, out result))
                {
                    return (long)(result * 10000000000m);
                }
                return 0L;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return 0L;
            }
        }

        /**
         * 商品檢索
         */
        public static List<string> SymbolLookup(int LookupType, string Keyword)
        {
            // The quote API answers with '|'-separated entries, and empty entries are dropped.
            // With no API the list is empty.
            List<string> list = new List<string>();
            try
            {
                string text = "";
                if (QuoteAPI != null)
                {
                    text = QuoteAPI.SymbolLookup(LookupType, Keyword);
                }
                else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                {
                    text = TCoreService.ConnectChecker.QuoteAPI.SymbolLookup(LookupType, Keyword);
                }
                if (!string.IsNullOrEmpty(text))
                {
                    list.AddRange(text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return list;
        }

        /**
         * 取得[下單]錯誤代碼訊息
         */
        public static string GetNewOrderErrorMsg(int code)
        {
            // Only negative codes are looked up; zero and positive codes return an empty string. A
            // negative code without a resource entry gets a generic text, so -5 gives "Unknow
            // Error(-5)".
            string result = "";
            try
            {
                if (code < 0)
                {
                    result = Func.GetResource("OrderError.k" + code, "").ToString();
                    if (result == "")
                    {
                        result = "Unknow Error(" + code + ")";
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /**
         * 取得狀態
         */
        public static string GetExecTypeText(int ExecType)
        {
            // The resource key is the prefix plus the number, so ExecType 3 reads "TCoreAPI.k3". A
            // missing entry gives the empty default.
            try
            {
                return Func.GetResource("TCoreAPI.k" + ExecType, "").ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return "";
            }
        }

        /**
         * 發送通知訊息
         */
        public static void SendSystemMessage(string title, string message)
        {
            try
            {
                // Publishes compact JSON holding Title, Msg and AppID on the App_SystemTrayMessage
                // topic. With no API available the message is dropped without logging.
                JObject jObject = new JObject();
                jObject["Title"] = title;
                jObject["Msg"] = message;
                jObject["AppID"] = Prop.AppID;
                object CustomValue;
                if (QuoteAPI != null)
                {
                    CustomValue = "";
                    QuoteAPI.TopicPublish("App_SystemTrayMessage", 0, jObject.ToString(Formatting.None), ref CustomValue);
                }
                else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                {
                    CustomValue = "";
                    TCoreService.ConnectChecker.QuoteAPI.TopicPublish("App_SystemTrayMessage", 0, jObject.ToString(Formatting.None), ref CustomValue);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /**
         * 取得類型
         */
        public static string GetOrderTypeText(int OrderType)
        {
            try
            {
                // Resource key "OrderType.k" plus the number; a missing entry gives "".
                return Func.GetResource("OrderType.k" + OrderType, "").ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return "";
            }
        }

        /**
         * 取得類型(中文)
         */
        public static string GetOrderTypeTextChinese(int OrderType)
        {
            try
            {
                // Resource key "OrderType.Chinese.k" plus the number. ShowMarketDialogMessage uses
                // this text for its [ORDERTYPE] placeholder.
                return Func.GetResource("OrderType.Chinese.k" + OrderType, "").ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return "";
            }
        }

        /**
         * 取得有效性
         */
        public static string GetTimeInForceText(int TimeInForce)
        {
            try
            {
                // Resource key "TCoreAPI.TIF.k" plus the number; a missing entry gives "".
                return Func.GetResource("TCoreAPI.TIF.k" + TimeInForce, "").ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return "";
            }
        }

        /**
         * 執行外部命令
         */
        public static System.Diagnostics.Process ExecExternalExe(string exeFileName, Window callerWindow = null, JObject jObject = null, Defines.ProcessWindowPosition processPosition = Defines.ProcessWindowPosition.None, Defines.ProcessWindowHeight processWindowHeight = Defines.ProcessWindowHeight.None, int left = int.MinValue, int top = int.MinValue, int width = int.MinValue, int height = int.MinValue)
        {
            try
            {
                // Starts an executable and passes it one JSON argument describing the caller. It
                // returns the started Process, or null when the file does not exist or starting
                // fails.
                Func.SystemLogger(Define.LogStatus.info, Application.Current, new string[] { "[ExecExternalExe] exeFileName=" + exeFileName + " jObject=" + (jObject != null ? jObject.ToString(Formatting.None).Replace("\"", "'") : "") + " processPosition=" + processPosition.ToString() + " processWindowHeight=" + processWindowHeight.ToString() });
                if (!File.Exists(exeFileName))
                {
                    Func.SystemLogger(Define.LogStatus.info, Application.Current, new string[] { "[ExecExternalExe] " + exeFileName + " not found!!" });
                    return null;
                }
                System.Diagnostics.Process process = null;
                System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                FileInfo fileInfo = new FileInfo(exeFileName);
                int id = System.Diagnostics.Process.GetCurrentProcess().Id;
                JObject jObject2 = null;
                // A JObject passed by the caller is modified in place, so the keys added below are
                // visible to the caller afterwards.
                if (jObject != null)
                {
                    jObject2 = jObject;
                }
                else
                {
                    jObject2 = new JObject();
                }
                // PID carries this process's id.
                jObject2["PID"] = id.ToString();
                // With a caller window, each position or size left at int.MinValue is taken from
                // that window, as text. Without one, only the values actually given are written.
                // WID is the window's hash code, not a native handle.
                if (callerWindow != null)
                {
                    jObject2["WID"] = callerWindow.GetHashCode().ToString();
                    if (left != int.MinValue)
                    {
                        jObject2["LEFT"] = left;
                    }
                    else
                    {
                        jObject2["LEFT"] = callerWindow.Left.ToString();
                    }
                    if (top != int.MinValue)
                    {
                        jObject2["TOP"] = top;
                    }
                    else
                    {
                        jObject2["TOP"] = callerWindow.Top.ToString();
                    }
                    if (width != int.MinValue)
                    {
                        jObject2["WIDTH"] = width;
                    }
                    else
                    {
                        jObject2["WIDTH"] = callerWindow.Width.ToString();
                    }
                    if (height != int.MinValue)
                    {
                        jObject2["HEIGHT"] = height;
                    }
                    else
                    {
                        jObject2["HEIGHT"] = callerWindow.Height.ToString();
                    }
                }
                else
                {
                    if (left != int.MinValue)
                    {
                        jObject2["LEFT"] = left;
                    }
                    if (top != int.MinValue)
                    {
                        jObject2["TOP"] = top;
                    }
                    if (width != int.MinValue)
                    {
                        jObject2["WIDTH"] = width;
                    }
                    if (height != int.MinValue)
                    {
                        jObject2["HEIGHT"] = height;
                    }
                }
                // The position and height options are written by their enum names.
                jObject2["PROCPOSITION"] = processPosition.ToString();
                jObject2["PROCHEIGHT"] = processWindowHeight.ToString();
                string json = JsonConvert.SerializeObject(jObject2);
                // The JSON is percent-encoded, so spaces and quotes inside it cannot split it into
                // several arguments after "RunApp".
                json = Uri.EscapeDataString(json);
                processStartInfo.Arguments = "RunApp " + json;
                // The working directory is the executable's own folder.
                processStartInfo.WorkingDirectory = fileInfo.DirectoryName;
                processStartInfo.FileName = exeFileName;
                processStartInfo.UseShellExecute = false;
                processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // CreateNoWindow suppresses a console window when the target is a console program.
                processStartInfo.CreateNoWindow = true;
                if (new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator) && Environment.OSVersion.Version.Major >= 6)
                {
                    processStartInfo.Verb = "runas";
                }
                process = new System.Diagnostics.Process();
                process.StartInfo = processStartInfo;
                process.Start();
                Func.SystemLogger(Define.LogStatus.info, Application.Current, new string[] { "[ExecExternalExe] process id=" + process.Id });
                // Raising events is enabled on the returned object so the caller can subscribe to
                // Exited.
                process.EnableRaisingEvents = true;
                return process;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                return null;
            }
        }

        /**
         * 傳送訊息給外部EXE
         */
        public static void SendMessageToExternalExe(System.Diagnostics.Process process, string param)
        {
            // Each child started by ExecExternalExe gets its own topic, App_ExternalExe_ followed
            // by its process id. A null process is ignored, and the log line is written even when
            // no API was available to publish.
            if (process != null)
            {
                try
                {
                    object CustomValue;
                    if (QuoteAPI != null)
                    {
                        CustomValue = null;
                        QuoteAPI.TopicPublish("App_ExternalExe_" + process.Id, 0, param, ref CustomValue);
                    }
                    else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                    {
                        CustomValue = null;
                        TCoreService.ConnectChecker.QuoteAPI.TopicPublish("App_ExternalExe_" + process.Id, 0, param, ref CustomValue);
                    }
                    Func.SystemLogger(Define.LogStatus.info, null, new string[] { "[SendMessageToExternalExe] TopicPublish topic = App_ExternalExe_" + process.Id });
                }
                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                }
            }
        }

        /**
         * 取得匯率
         */
        public static string GetCurrencyExchangeRate(string currency)
        {
            // Unlike the name caches, an empty rate is cached too. A currency asked for before the
            // API connects therefore stays empty until the type 2 / code 4 command clears
            // dict_currency_rate.
            string result = "";
            try
            {
                if (dict_currency_rate.Keys.ToList().Contains(currency))
                {
                    result = dict_currency_rate[currency];
                }
                else
                {
                    if (QuoteAPI != null)
                    {
                        result = QuoteAPI.GetCurrencyExchangeRate(currency);
                    }
                    else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                    {
                        result = TCoreService.ConnectChecker.QuoteAPI.GetCurrencyExchangeRate(currency);
                    }
                    dict_currency_rate[currency] = result;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }
        /**
         * 取得執行訊息字串
         */
        public static string GetErrorCodeString(string errorCode)
        {
            // Resource key "TCoreAPI.Report.ErrorCode.k" plus the code text; a missing entry gives
            // "".
            string result = "";
            try
            {
                result = Func.GetResource("TCoreAPI.Report.ErrorCode.k" + errorCode, "").ToString();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }


        /**
         * 委託執行狀態轉換錯誤訊息
         */
        public static string ExecTypeTextToErrorMessage(string ExecTypeText, int ErrorCode)
        {

            // Turns a report's text and numeric error code into a user message. Text of the form
            // ERRCODE_<broker>(<code>)<message> is looked up in the per-broker table held by
            // ReadINI.ErrCode.
            string result = "";
            try
            {
                // A new ReadINI.ErrCode is constructed and kept in ini_errCode on every call,
                // before the static table is read.
                ini_errCode = new ReadINI.ErrCode();
                if (ExecTypeText.StartsWith("ERRCODE_"))
                {
                    string errCode = ExecTypeText.Replace("ERRCODE_", "");
                    // "ERRCODE_B1(123)Rejected" gives broker "B1", code "123" and message
                    // "Rejected". Text without '(' makes Substring throw; that is logged and "" is
                    // returned.
                    string broker = errCode.Substring(0, errCode.IndexOf("("));
                    string code = ExecTypeText.Substring(ExecTypeText.IndexOf("(") + 1, ExecTypeText.IndexOf(")") - ExecTypeText.IndexOf("(") - 1);
                    string message = ExecTypeText.Substring(ExecTypeText.IndexOf(")") + 1);
                    // A known code gives the table's text, and an unknown code with a message
                    // gives "(123)Rejected". With no message, or a broker missing from the table,
                    // the text passed in is returned unchanged.
                    if (ReadINI.ErrCode.dict_broker_errCode.Keys.Contains(broker))
                    {
                        if (ReadINI.ErrCode.dict_broker_errCode[broker].ContainsKey(code))
                        {
                            result += ReadINI.ErrCode.dict_broker_errCode[broker][code];
                        }
                        else if (string.IsNullOrEmpty(message))
                        {
                            result += ExecTypeText;
                        }
                        else
                        {
                            result = result + "(" + code + ")" + message;
                        }
                    }
                    else
                    {
                        result += ExecTypeText;
                    }
                }
                else
                {
                    string errorCodeString = "";
                    // For other texts, a negative code other than -777 is looked up in the
                    // resources and shown as "text(code)", so -5 could give "Rejected(-5)".
                    if (ErrorCode < 0 && ErrorCode != -777)
                    {
                        errorCodeString = GetErrorCodeString(ErrorCode.ToString());
                    }
                    if (errorCodeString != "")
                    {
                        errorCodeString = errorCodeString + "(" + ErrorCode + ")";
                        result = errorCodeString;
                    }
                    else if (ExecTypeText.StartsWith("ERRCODE_"))
                    {
                        string errCode = ExecTypeText.Replace("ERRCODE_", "");
                        string broker = errCode.Substring(0, errCode.IndexOf("("));
                        string code = errCode.Replace(broker, "").Replace("(", "").Replace(")", "");
                        string message = "";
                        if (ExecTypeText.IndexOf(',') >= 0)
                        {
                            message = ExecTypeText.Substring(ExecTypeText.IndexOf(',') + 1);
                        }
                        if (ReadINI.ErrCode.dict_broker_errCode.Keys.Contains(broker))
                        {
                            if (ReadINI.ErrCode.dict_broker_errCode[broker].ContainsKey(code))
                            {
                                result += ReadINI.ErrCode.dict_broker_errCode[broker][code];
                            }
                            else if (!string.IsNullOrEmpty(message))
                            {
                                result += message;
                            }
                            else
                            {
                                result += ExecTypeText;
                            }
                        }
                        else if (!string.IsNullOrEmpty(message))
                        {
                            result += message;
                        }
                        else
                        {
                            result += ExecTypeText;
                        }
                    }
                    else if (ExecTypeText.Contains("["))
                    {
                        // Otherwise text containing '[' yields what lies between the first '[' and
                        // the next one, trimmed, with a single trailing ']' removed: "Fail [Price
                        // out of range]" gives "Price out of range". Text without '[' gives "".
                        string[] parts = ExecTypeText.Split('[');
                        if (parts.Length > 1)
                        {
                            result = parts[1].Trim();
                            if (result.EndsWith("]"))
                            {
                                result = result.Substring(0, result.Length - 1);
                            }
                        }
                    }
                    else
                    {
                        result = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /**
         * 取得經紀商名稱
         */
        public static string GetBrokerName(string brokerID)
        {
            // Reads broker_name.txt, in the parent of the users root folder, on every call, adding
            // its "id,name" lines to dict_brokerName; entries from earlier calls stay even when
            // the file no longer lists them. An unknown id returns the id itself.
            string result = brokerID;
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(Prop.AppUsersRootPath);
                string path = directoryInfo.Parent.FullName + "\\broker_name.txt";
                if (File.Exists(path))
                {
                    StreamReader streamReader = new StreamReader(path);
                    string line = null;
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        // Lines with fewer than two comma fields are skipped and any extra fields
                        // are ignored; a repeated id keeps the last line's name.
                        string[] fields = line.Split(new char[] { ',' });
                        if (fields.Length > 1)
                        {
                            dict_brokerName[fields[0]] = fields[1];
                        }
                    }
                    streamReader.Close();
                }
                if (dict_brokerName.ContainsKey(brokerID))
                {
                    result = dict_brokerName[brokerID];
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /**
         * 顯示訊息對話視窗(Application.Current.MainWindow用Owner)
         * 指定的時候需要換成this的
         */
        public static Window ShowDialogMessage(int MsgType, string Param = "", Window ParentWindow = null)
        {
            // Builds a modal yes/no DialogWindow for message types 1 to 5 and returns it after it
            // closes, so the caller reads the answer from the window. Another MsgType shows the
            // window with whatever content its constructor set.
            DialogWindow dialogWindow = new DialogWindow(false);
            try
            {
                // If assigning the given parent as Owner throws, the main window is used instead.
                if (ParentWindow != null)
                {
                    try
                    {
                        dialogWindow.Owner = ParentWindow;
                    }
                    catch (Exception ex)
                    {
                        dialogWindow.Owner = Application.Current.MainWindow;
                    }
                }
                else
                {
                    dialogWindow.Owner = Application.Current.MainWindow;
                }



                // Types 1 to 4 differ only in the question text. A non-empty Param is put in front
                // of it, separated by a space.
                if (MsgType == 1)
                {
                    dialogWindow.Width = 330;
                    dialogWindow.txtBlock1.Text = Func.GetResource("TCoreAPI.DialogWindow.k003", "不支援市价单，是否以涨跌停限价送出？").ToString();
                    dialogWindow.btn_ok.Content = Func.GetResource("TCoreAPI.DialogWindow.k004", "Yes").ToString();
                    dialogWindow.btn_no.Content = Func.GetResource("TCoreAPI.DialogWindow.k005", "No").ToString();
                    if (Param != "")
                    {
                        dialogWindow.txtBlock1.Text = Param + " " + dialogWindow.txtBlock1.Text;
                    }
                }
                else if (MsgType == 2)
                {
                    dialogWindow.Width = 330;
                    dialogWindow.txtBlock1.Text = Func.GetResource("TCoreAPI.DialogWindow.k006", "不支援市价单，是否以五档市价送出？").ToString();
                    dialogWindow.btn_ok.Content = Func.GetResource("TCoreAPI.DialogWindow.k004", "Yes").ToString();
                    dialogWindow.btn_no.Content = Func.GetResource("TCoreAPI.DialogWindow.k005", "No").ToString();
                    if (Param != "")
                    {
                        dialogWindow.txtBlock1.Text = Param + " " + dialogWindow.txtBlock1.Text;
                    }
                }
                else if (MsgType == 3)
                {
                    dialogWindow.Width = 330;
                    dialogWindow.txtBlock1.Text = Func.GetResource("TCoreAPI.DialogWindow.k007", "不支援市价单，是否以五档市价转限价送出？").ToString();
                    dialogWindow.btn_ok.Content = Func.GetResource("TCoreAPI.DialogWindow.k004", "Yes").ToString();
                    dialogWindow.btn_no.Content = Func.GetResource("TCoreAPI.DialogWindow.k005", "No").ToString();
                    if (Param != "")
                    {
                        dialogWindow.txtBlock1.Text = Param + " " + dialogWindow.txtBlock1.Text;
                    }
                }
                else if (MsgType == 4)
                {
                    dialogWindow.Width = 330;
                    dialogWindow.txtBlock1.Text = Func.GetResource("TCoreAPI.DialogWindow.k009", "不支援市价单，是否根据市价转换设定送出替换的类型委托？").ToString();
                    dialogWindow.btn_ok.Content = Func.GetResource("TCoreAPI.DialogWindow.k004", "Yes").ToString();
                    dialogWindow.btn_no.Content = Func.GetResource("TCoreAPI.DialogWindow.k005", "No").ToString();
                    if (Param != "")
                    {
                        dialogWindow.txtBlock1.Text = Param + " " + dialogWindow.txtBlock1.Text;
                    }
                }
                else if (MsgType == 5)
                {
                    // Type 5 is shown only when the ShowAllCloseAlertMessage global setting is
                    // "1"; otherwise null is returned without showing anything.
                    if (Func.GetAppGlobalPermanentData("ShowAllCloseAlertMessage", "0") == "1")
                    {
                        dialogWindow.Width = 330;
                        // A literal backslash-n in the resource text becomes a real line break.
                        dialogWindow.txtBlock1.Text = Func.GetResource("TCoreAPI.DialogWindow.k010", "确定要撤销当前[COUNT]笔委托单吗？\n(总共[COUNT]笔可撤委托单)").ToString().Replace("\\n", Environment.NewLine);
                        dialogWindow.btn_ok.Content = Func.GetResource("TCoreAPI.DialogWindow.k004", "Yes").ToString();
                        dialogWindow.btn_no.Content = Func.GetResource("TCoreAPI.DialogWindow.k005", "No").ToString();
                        if (Param != "")
                        {
                            // Param replaces every [COUNT] marker, so both counts in the text show
                            // the same number.
                            dialogWindow.txtBlock1.Text = dialogWindow.txtBlock1.Text.Replace("[COUNT]", Param);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                // ShowDialog blocks until the window closes. An exception before or during it is
                // logged, and the window is still returned.
                dialogWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return dialogWindow;
        }

        /**
         * 顯示市價對話視窗(Application.Current.MainWindow用Owner)
         * 指定的時候需要換成this的
         */
        public static Window ShowMarketDialogMessage(string Param = "", Window ParentWindow = null, string Symbol = "")
        {
            // Builds a modal yes/no dialog asking whether to send the order as a substitute order
            // type; it returns null when Param is empty, otherwise the closed window.
            DialogWindow dialogWindow = new DialogWindow(false);
            try
            {
                if (ParentWindow != null)
                {
                    try
                    {
                        dialogWindow.Owner = ParentWindow;
                    }
                    catch (Exception ex)
                    {
                        dialogWindow.Owner = Application.Current.MainWindow;
                    }
                }
                else
                {
                    dialogWindow.Owner = Application.Current.MainWindow;
                }
                // The window has already been created and given an owner when a null or empty
                // Param returns null.
                if (Param == "" || Param == null)
                {
                    return null;
                }
                string symbolName = Symbol;
                string orderTypeText = "";
                // When a symbol is given, its full name from GetSymbolName is put in front of the
                // question; an unknown name is "", and then nothing is put in front.
                if (Symbol != "")
                {
                    symbolName = GetSymbolName(Symbol);
                }
                try
                {
                    // Param is JSON whose MarketOrderType is an integer order type; its text from
                    // GetOrderTypeTextChinese fills [ORDERTYPE]. Unreadable JSON, or a missing or
                    // non-integer value, leaves the marker empty.
                    JObject jObject = JsonConvert.DeserializeObject(Param) as JObject;
                    string marketOrderType = "";
                    if (jObject["MarketOrderType"] != null)
                    {
                        marketOrderType = jObject["MarketOrderType"].ToString();
                    }
                    int orderType = -1;
                    if (int.TryParse(marketOrderType, out orderType))
                    {
                        orderTypeText = GetOrderTypeTextChinese(orderType);
                    }
                }
                catch (Exception ex)
                {
                }
                {
                    dialogWindow.Width = 330;
                    dialogWindow.txtBlock1.Text = Func.GetResource("TCoreAPI.DialogWindow.k008", "不支援市价单，是否以[ORDERTYPE]送出？").ToString().Replace("[ORDERTYPE]", orderTypeText);
                    dialogWindow.btn_ok.Content = Func.GetResource("TCoreAPI.DialogWindow.k004", "Yes").ToString();
                    dialogWindow.btn_no.Content = Func.GetResource("TCoreAPI.DialogWindow.k005", "No").ToString();
                    if (symbolName != "")
                    {
                        dialogWindow.txtBlock1.Text = symbolName + " " + dialogWindow.txtBlock1.Text;
                    }
                }
                dialogWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return dialogWindow;
        }

        /**
         * 顯示下單確認對話視窗
         */
        public static Window ShowOrderCheckBox(string param)
        {
            // The window is returned without being shown.
            OrderCheckBox orderCheckBox = new OrderCheckBox();
            // Copies BrokerName, AccountName, Symbol, Side, Price, StopPrice and OrderType from
            // the JSON into the box's text fields; keys that are missing show as empty text.
            try
            {
                object obj = JsonConvert.DeserializeObject(param);
                if (obj != null)
                {
                    // JSON that is not an object, such as an array, leaves jObject null, so the
                    // first indexer throws; that is logged and an unfilled box is returned.
                    JObject jObject = obj as JObject;
                    string brokerName = "";
                    if (jObject["BrokerName"] != null)
                    {
                        brokerName = jObject["BrokerName"].ToString();
                    }
                    string AccountName = "";
                    if (jObject["AccountName"] != null)
                    {
                        AccountName = jObject["AccountName"].ToString();
                    }
                    string symbol = "";
                    if (jObject["Symbol"] != null)
                    {
                        symbol = jObject["Symbol"].ToString();
                    }
                    string side = "";
                    if (jObject["Side"] != null)
                    {
                        side = jObject["Side"].ToString();
                    }
                    string price = "";
                    if (jObject["Price"] != null)
                    {
                        price = jObject["Price"].ToString();
                    }
                    string stopPrice = "";
                    if (jObject["StopPrice"] != null)
                    {
                        stopPrice = jObject["StopPrice"].ToString();
                    }
                    string orderType = "";
                    if (jObject["OrderType"] != null)
                    {
                        orderType = jObject["OrderType"].ToString();
                    }
                    orderCheckBox.txtBrokerName.Text = brokerName;
                    orderCheckBox.txtAccountName.Text = AccountName;
                    orderCheckBox.txtSymbol.Text = symbol;
                    orderCheckBox.txtSide.Text = side;
                    orderCheckBox.txtPrice.Text = price;
                    orderCheckBox.txtStopPrice.Text = stopPrice;
                    orderCheckBox.txtOrderType.Text = orderType;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return orderCheckBox;
        }

        /// <summary>
        /// 發現所有商品名稱-20221018
        /// </summary>
        /// <param name="searchcolumn"></param>
        /// <returns></returns>
        public static string SymbolSearch(int searchcolumn, string searchsymbolkey, string searchexchange, string searchtype, string category = "")
        {
            // Scans every row of the SymbolSearch table in a SQLite database at a fixed path and
            // returns the matching rows as thirteen comma-joined columns, one row after another
            // separated by '|'. A row qualifies only when its column 0 is in the type dictionary
            // and all four filters pass.
            SQLiteConnection con = null;
            StringBuilder sb = new StringBuilder();
            string message = "";
            string tmpType = null;
            bool searchKey_add = false;
            bool type_add = false;
            bool echange_add = false;
            bool Category_add = true;

            StringBuilder sb_type = new StringBuilder();
            SQLiteDataReader sqlreader;
            try
            {
                string databasepath = @"C:\ProgramData\TCore\API\DataBase\IceCream_AlgoUAT.db";
                con = new SQLiteConnection(@"Data Source=" + databasepath);//開啟檔案
                con.Open();
                SQLiteCommand cmd = new SQLiteCommand("select * from SymbolSearch", con);//讀取TABLE

                sqlreader = cmd.ExecuteReader();

                // GetTypeDictionary opens its own connection to the same database and maps column
                // 0 values to '|'-joined type names and category names.
                Dictionary<string, string[]> typeDic = GetTypeDictionary();

                string[] searchtypes = searchtype.Split('~');
                while (sqlreader.Read())
                {
                    sb_type.Clear();

                    searchKey_add = false;
                    type_add = false;
                    echange_add = false;
                    Category_add = false;
                    tmpType = sqlreader[0].ToString();
                    if (typeDic.ContainsKey(tmpType))
                    {
                        string[] typeDate = typeDic[tmpType];
                        string[] types = typeDate[0].Split('|');
                        // Keyword filter: an empty keyword matches nothing, "*" matches every row,
                        // and any other keyword must occur in column searchcolumn,
                        // case-sensitively. A column index outside the row throws, which is
                        // logged, and an empty string is returned.
                        if (searchsymbolkey != "")
                        {                           
                            if (searchsymbolkey == "*")
                            {
                                searchKey_add = true;
                            }
                            else if (sqlreader[searchcolumn].ToString().Contains(searchsymbolkey))
                            {
                                searchKey_add = true;
                            }
                        }

                        // Category filter: an empty category matches every row; otherwise it must
                        // equal one of the row's '|'-separated categories.
                        if (category == "")
                        {
                            Category_add = true;
                        }
                        else
                        {
                            string[] categories = typeDate[1].Split('|');
                            for(int i = 0; i < (categories.Length); i++)
                            {
                                if (category == categories[i])
                                {
                                    Category_add = true;
                                    break;
                                }
                            }
                        }

                        // Type filter: an empty searchtype matches nothing, "All" matches every
                        // row, and otherwise one of the '~'-separated requested types must equal
                        // one of the row's types.
                        if (searchtype != "")
                        {
                            if (searchtype == "All")
                            {
                                type_add = true;
                            }
                            else
                            {
                                for (int k = 0; k < searchtypes.Length; k++)
                                {
                                    for (int i = 0; i < types.Length; i++)
                                    {
                                        if (types[i] == searchtypes[k])
                                        {
                                            type_add = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Exchange filter: column 4 must equal searchexchange exactly; an empty
                        // value matches every row.
                        if (searchexchange == "")
                        {
                            echange_add = true;
                        }
                        else if (sqlreader[4].ToString() == searchexchange)
                        {
                            echange_add = true;
                        }

                        if (searchKey_add && type_add && echange_add && Category_add)
                        {
                            // Columns 0 to 12 are appended in order, with ',' between them and '|'
                            // after each row.
                            sb = sb.Append(sqlreader[0].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[1].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[2].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[3].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[4].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[5].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[6].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[7].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[8].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[9].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[10].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[11].ToString());
                            sb = sb.Append(',');
                            sb = sb.Append(sqlreader[12].ToString());
                            sb = sb.Append('|');
                        }
                    }
                }

                message = sb.ToString();
                // The trailing '|' is removed; with no matching rows the result is an empty
                // string.
                message = message.TrimEnd('|');
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            finally
            {
                // The connection is closed whether the scan finished or failed.
                if (con != null)
                {
                    con.Close();
                }
            }

            return message;
        }

        /// <summary>
        /// 取得所有類別
        /// </summary>
        /// <param name="searchtype"></param>
        /// <returns></returns>
        public static string GetCategory(string searchtype)
        {
            // Returns the distinct third parts of ContractList column 2 for entries of the form
            // SYMBOL SEARCH.<category>.<name>, '|'-joined in the order first seen.
            SQLiteConnection con;
            List<string> LST = new List<string>() { };
            StringBuilder sb = new StringBuilder();

            string message = "";
            string category = "";
            try
            {
                string databasepath = @"C:\ProgramData\TCore\API\DataBase\IceCream_AlgoUAT.db";
                con = new SQLiteConnection(@"Data Source=" + databasepath);//開啟檔案
                con.Open();
                SQLiteCommand cmd = new SQLiteCommand("select * from ContractList", con);//讀取TABLE
                SQLiteDataReader sqlreader;

                // Fund, Bond and Options map to the category text stored in the table. Any other
                // searchtype leaves the category empty, which matches only entries whose second
                // part is empty.
                if (searchtype == "Fund") {
                    category = "基金"; }
                else if(searchtype == "Bond") {
                    category = "债劵"; }
                else if(searchtype == "Options") {
                    category = "Options"; }

                sqlreader = cmd.ExecuteReader();
                while (sqlreader.Read())
                {
                    bool chk = false;
                    string[] Columns = sqlreader[2].ToString().Split('.');

                    // The first part must be exactly SYMBOL SEARCH. Duplicates are found by
                    // scanning the list, so each name appears once in the result.
                    if (Columns[0] == "SYMBOL SEARCH" && category == Columns[1])
                    {
                        for(int i=0;i<LST.Count;i++)
                        {
                            if(LST[i] == Columns[2].ToString())
                            {
                                chk = true;
                            }
                        }

                        if(!chk)
                        {
                            LST.Add(Columns[2].ToString());
                            sb = sb.Append(Columns[2].ToString());
                            sb = sb.Append("|");
                        }
                    }
                }

                con.Close();

                message = sb.ToString();
                message = message.TrimEnd('|');
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }

            return message;
        }

        /// <summary>
        /// 取得所有商品代號及大類
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string,string[]> GetTypeDictionary()
        {
            // Maps each ContractList column 1 value to a two-element array: [0] holds '|'-joined
            // type names and [1] '|'-joined category parts, with one element added per matching
            // row. On a failure the entries read so far are returned.
            SQLiteConnection con;
            Dictionary<string, string[]> Dic = new Dictionary<string, string[]>() { };
            StringBuilder sb = new StringBuilder();
            try
            {
                string databasepath = @"C:\ProgramData\TCore\API\DataBase\IceCream_AlgoUAT.db";
                con = new SQLiteConnection(@"Data Source=" + databasepath);//開啟檔案
                con.Open();
                SQLiteCommand cmd = new SQLiteCommand("select * from ContractList", con);//讀取TABLE
                SQLiteDataReader sqlreader;


                sqlreader = cmd.ExecuteReader();
                while (sqlreader.Read())
                {
                    string tmpStr = "";
                    string[] Key = sqlreader[1].ToString().Split('.');
                    string[] Columns = sqlreader[2].ToString().Split('.');

                    // Only entries whose column 2 starts with the SYMBOL SEARCH part contribute.
                    if (Columns[0] == "SYMBOL SEARCH")
                    {
                        // The second part is turned into the English type name that callers pass
                        // as searchtype: Stock, Futures and Options pass through, and three other
                        // texts map to Fund, Bond and Index. An unrecognized text adds an empty
                        // type name.
                        if (Columns[1] == "基金")
                        { tmpStr = "Fund"; } 
                        else if (Columns[1] == "债劵")
                        { tmpStr = "Bond"; }
                        else if (Columns[1] == "指数")
                        { tmpStr = "Index"; }
                        else if (Columns[1] == "Stock")
                        { tmpStr = "Stock"; }
                        else if (Columns[1] == "Futures")
                        { tmpStr = "Futures"; }
                        else if (Columns[1] == "Options")
                        { tmpStr = "Options"; }

                        tmpStr = tmpStr.TrimEnd('|');
                        // A key seen twice accumulates: rows "SYMBOL SEARCH.Stock.A" and "SYMBOL
                        // SEARCH.Futures.B" for one key give ["Stock|Futures", "A|B"].
                        if(Dic.ContainsKey(sqlreader[1].ToString()))
                        {
                            string[] tmp = Dic[sqlreader[1].ToString()];
                            tmp[0] = tmp[0] + "|" + tmpStr;
                            tmp[1] = tmp[1] + "|" + Columns[2];
                            Dic[sqlreader[1].ToString()] = tmp;
                        }
                        else
                        {
                            string[] Type = { tmpStr , Columns[2] };
                            Dic.Add(sqlreader[1].ToString(), Type);
                        }
                    }
                }

                con.Close();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }

            return Dic;
        }

        /// <summary>
        /// 取得交易所清單
        /// </summary>
        /// <param name="searchtype"></param>
        /// <returns></returns>
        public static string GetExchangeList(string searchtype)
        {
            // Lists the distinct exchanges (SymbolSearch column 4), in the order first seen and
            // '|'-joined, for rows whose type-dictionary entry qualifies.
            SQLiteConnection con;
            List<string> LST = new List<string>() { };

            Dictionary<string, string[]> typeDic = new Dictionary<string, string[]>() { };
            string message = "";
            bool numExist;
            bool tmpBool;
            try
            {
                typeDic = GetTypeDictionary();
                string databasepath = @"C:\ProgramData\TCore\API\DataBase\IceCream_AlgoUAT.db";
                con = new SQLiteConnection(@"Data Source=" + databasepath);//開啟檔案
                con.Open();
                SQLiteCommand cmd = new SQLiteCommand("select * from SymbolSearch", con);//讀取TABLE
                SQLiteDataReader sqlreader;


                sqlreader = cmd.ExecuteReader();
                while (sqlreader.Read())
                {
                    numExist = false;
                    tmpBool = true;
                    string tmpType = sqlreader[0].ToString();

                    if (typeDic.ContainsKey(tmpType))
                    {
                        string[] tmps = typeDic[tmpType][0].Split('|');

                        // A row qualifies only when every one of its types equals searchtype;
                        // "All" accepts every row present in the dictionary. A row typed
                        // "Stock|Futures" is therefore excluded for "Stock".
                        foreach (string tmp in tmps)
                        {
                            if (tmp != searchtype && searchtype != "All")
                            {
                                tmpBool = false;
                            }
                        }

                        if (tmpBool)
                        {
                            for (int i = 0; i < LST.Count; i++)
                            {
                                if (LST[i] == sqlreader[4].ToString())
                                {
                                    numExist = true;
                                }
                            }

                            if (!numExist)
                            {
                                LST.Add(sqlreader[4].ToString());
                                message = message + sqlreader[4].ToString() + "|";
                            }
                        }
                    }
                    
                }

                message = message.TrimEnd('|');
                con.Close();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }

            return message;
        }

        /**
         * 計算出價
         */
        public static string CalcMidPrice(string Symbol, string Bid, string Ask, string TradingPrice)
        {
            // Picks a price on the tick grid near the bid/ask midpoint, breaking ties against the
            // last trade. It returns "-" when the bid or ask is missing or unparsable, or when the
            // tick size is not a positive number; an unparsable TradingPrice counts as 0.
            string result = "-";
            try
            {
                decimal d_TradingPrice = 0;
                decimal d_Bid = 0;
                decimal d_Ask = 0;
                decimal d_midPrice = 0;
                decimal.TryParse(TradingPrice, out d_TradingPrice);
                if (string.IsNullOrEmpty(Bid) || Bid == "-" || decimal.TryParse(Bid, out d_Bid) == false)
                {
                    return "-";
                }
                if (string.IsNullOrEmpty(Ask) || Ask == "-" || decimal.TryParse(Ask, out d_Ask) == false)
                {
                    return "-";
                }
                //計算出中間價
                d_midPrice = (d_Bid + d_Ask) / 2;
                decimal d_tickSize = 0;
                InstrumentInfo instrumentInfo = GetInstrumentInfo(Symbol);
                // When the source listed price bands, this text is the first band's step, because
                // GetInstrumentInfo rewrote it.
                string tickSize = instrumentInfo.TickSize;
                if (decimal.TryParse(tickSize, out d_tickSize))
                {
                    decimal.TryParse(tickSize, out d_tickSize);
                }
                else
                {
                    Func.SystemLogger(Define.LogStatus.info, null, new string[] { "[CalcMidPrice] TickSize error!! symbol=" + Symbol + " TickSize=" + instrumentInfo.TickSize });
                }
                if (d_tickSize <= 0)
                {
                    return "-";
                }
                // The first guess is the number of whole ticks between the bid and the midpoint.
                // Bid 10.00, ask 10.05, tick 0.01: midpoint 10.025 gives 1002 - 1000 = 2, so b =
                // 10.02 and a = 10.03.
                int i_BidMisPrice = (int)(d_midPrice / d_tickSize);
                int i_Bid = (int)(d_Bid / d_tickSize);
                decimal d_b = 0;
                decimal d_a = 0;
                int i_tickCount = i_BidMisPrice - i_Bid;
                int countRetry = 0;
                do
                {
                    countRetry++;
                    d_b = GetPriceByTick(Symbol, d_Bid, i_tickCount);
                    d_a = GetPriceByTick(Symbol, d_Bid, (i_tickCount + 1));
                    // A grid price equal to the midpoint is returned as is.
                    if (d_b == d_midPrice)
                    {
                        result = d_midPrice.ToString();
                        return result;
                    }
                    else if (d_a == d_midPrice)
                    {
                        result = d_midPrice.ToString();
                        return result;
                    }
                    else if (d_b > d_midPrice)
                    {
                        // When b lies above the midpoint, the choice is between the bid and b,
                        // whichever is nearer the last trade; a tie keeps the bid.
                        decimal d_t1 = Math.Abs(d_Bid - d_TradingPrice);
                        decimal d_t2 = Math.Abs(d_b - d_TradingPrice);
                        if (d_t1 > d_t2)
                        {
                            result = d_b.ToString();
                            return result;
                        }
                        else if (d_t1 < d_t2)
                        {
                            result = d_Bid.ToString();
                            return result;
                        }
                        else
                        {
                            result = d_Bid.ToString();
                            return result;
                        }
                    }
                    else if (d_a < d_midPrice)
                    {
                        // When a lies below the midpoint, the choice is between the ask and a,
                        // whichever is nearer the last trade; a tie keeps the ask.
                        decimal d_t1 = Math.Abs(d_Ask - d_TradingPrice);
                        decimal d_t2 = Math.Abs(d_a - d_TradingPrice);
                        if (d_t1 > d_t2)
                        {
                            result = d_a.ToString();
                            return result;
                        }
                        else if (d_t1 < d_t2)
                        {
                            result = d_Ask.ToString();
                            return result;
                        }
                        else
                        {
                            result = d_Ask.ToString();
                            return result;
                        }
                    }
                    else if (d_b < d_midPrice && d_a > d_midPrice)
                    {
                        // When the midpoint lies strictly between b and a, the nearer one to the
                        // last trade wins and a tie goes to a. In the example, a last trade of
                        // 10.03 gives "10.03".
                        decimal d_t1 = Math.Abs(d_b - d_TradingPrice);
                        decimal d_t2 = Math.Abs(d_a - d_TradingPrice);
                        if (d_t1 > d_t2)
                        {
                            result = d_a.ToString();
                            return result;
                        }
                        else if (d_t1 < d_t2)
                        {
                            result = d_b.ToString();
                            return result;
                        }
                        else
                        {
                            result = d_a.ToString();
                            return result;
                        }
                    }
                    i_tickCount++;
                } while (d_b <= d_Ask && countRetry < 10);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            // Stays "-" when an exception was logged.
            return result;
        }

        /**
         * 計算出價
         */
        public static long CalcMidPrice(string Symbol, long Bid, long Ask, long TradingPrice)
        {
            // Variant on longs scaled by 10^10. long.MinValue in any input gives long.MinValue,
            // and the midpoint is the truncated integer average.
            if (Bid == long.MinValue || Ask == long.MinValue || TradingPrice == long.MinValue)
            {
                return long.MinValue;
            }
            long result = 0;
            try
            {
                //計算出中間價
                result = (Bid + Ask) / 2;
                decimal tickSize = 0;
                string str_tickSize = GetInstrumentInfo(Symbol).TickSize;
                // This method has no tick-size guard: a missing or zero tick makes the division
                // below throw, and the catch returns the plain midpoint.
                if (decimal.TryParse(str_tickSize, out tickSize))
                {
                    decimal.TryParse(str_tickSize, out tickSize);
                }
                else
                {
                    Func.SystemLogger(Define.LogStatus.info, null, new string[] { "TickSize error!! symbol=" + Symbol });
                }
                long i_tickSize = 0;
                i_tickSize = (long)(tickSize * 10000000000m);
                // Tick counts are computed in scaled units. Bid 100000000000 (10.00), ask
                // 100500000000, tick 0.01: the midpoint is 100250000000, one tick is 100000000,
                // and the count is 1002 - 1000 = 2.
                int i_BidMisPrice = (int)(result / i_tickSize);
                int i_Bid = (int)(Bid / i_tickSize);
                long b = 0;
                long a = 0;
                int i_tickCount = i_BidMisPrice - i_Bid;
                int countRetry = 0;
                do
                {
                    countRetry++;
                    decimal d_Bid = (decimal)Bid / 10000000000m;
                    decimal d_b = GetPriceByTick(Symbol, d_Bid, i_tickCount);
                    decimal d_a = GetPriceByTick(Symbol, d_Bid, (i_tickCount + 1));
                    // The stepped prices come back from GetPriceByTick as decimals and are scaled
                    // again before being compared with the scaled midpoint.
                    b = (long)(d_b * 10000000000m);
                    a = (long)(d_a * 10000000000m);
                    if (b == result)
                    {
                        return result;
                    }
                    else if (a == result)
                    {
                        return result;
                    }
                    else if (b > result)
                    {
                        // The choice rules match the string variant: the nearer price to the last
                        // trade wins, ties go to the bid, the ask, or a.
                        long d_t1 = Math.Abs(Bid - TradingPrice);
                        long d_t2 = Math.Abs(b - TradingPrice);
                        if (d_t1 > d_t2)
                        {
                            return b;
                        }
                        else if (d_t1 < d_t2)
                        {
                            return Bid;
                        }
                        else
                        {
                            return Bid;
                        }
                    }
                    else if (a < result)
                    {
                        long d_t1 = Math.Abs(Ask - TradingPrice);
                        long d_t2 = Math.Abs(a - TradingPrice);
                        if (d_t1 > d_t2)
                        {
                            return a;
                        }
                        else if (d_t1 < d_t2)
                        {
                            return Ask;
                        }
                        else
                        {
                            return Ask;
                        }
                    }
                    else if (b < result && a > result)
                    {
                        long d_t1 = Math.Abs(b - TradingPrice);
                        long d_t2 = Math.Abs(a - TradingPrice);
                        if (d_t1 > d_t2)
                        {
                            return a;
                        }
                        else if (d_t1 < d_t2)
                        {
                            return b;
                        }
                        else
                        {
                            return a;
                        }
                    }
                    i_tickCount++;
                } while (b <= Ask && countRetry < 10);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /// <summary>
        /// 取得債券，股票的交易單位
        /// </summary>
        public static void GetBondsInfo()
        {
            // Loads trading units and repurchase flags from bonds.txt. The load is skipped only
            // while all three dictionaries are non-empty, so it is retried on every call while the
            // file is missing or gives nothing.
            try
            {
                if (dict_bond_IsBondRepurchase.Count == 0 || dict_bond_long_trading_unit.Count == 0 || dict_bond_short_trading_unit.Count == 0)
                {
                    string TCSystemName = Func.GetAppGlobalPermanentData("TCSystemName");
                    // In a SIM session the system name gets a "_SIM" suffix unless it already ends
                    // with one; the name selects the registry key read next.
                    if (Func.GetAppGlobalPermanentData("SessionType") == "SIM" && TCSystemName.EndsWith("_SIM") == false)
                    {
                        TCSystemName += "_SIM";
                    }
                    // GetValue returns null when the key does not exist and the "" default when
                    // the key exists without the value. Only a null result leads to the
                    // WOW6432Node path.
                    object value = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\JALRELOR\" + TCSystemName, "TCore", "");
                    string TCoreExePath = "";
                    if (value != null)
                    {
                        TCoreExePath = value.ToString();
                    }
                    else
                    {
                        value = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\WOW6432Node\JALRELOR\" + TCSystemName, "TCore", "");
                        if(value != null)
                        {
                            TCoreExePath = value.ToString();
                        }                        
                    }
                    if (TCoreExePath != "" && File.Exists(TCoreExePath))
                    {
                        FileInfo fileInfo = new FileInfo(TCoreExePath);
                        // bonds.txt lies in the ComShared folder next to the executable path found
                        // in the registry.
                        string bondsPath = fileInfo.DirectoryName + @"\ComShared\bonds.txt";
                        if (File.Exists(bondsPath))
                        {
                            string json = "";
                            using (StreamReader streamReader = new StreamReader(bondsPath))
                            {
                                json = streamReader.ReadToEnd();
                                streamReader.Close();
                            }
                            JObject jObject = JsonConvert.DeserializeObject(json) as JObject;
                            // The JSON object is keyed by symbol prefix, as in {"TC.S.X.123":
                            // {"LongTradingUnit": 10, "ShortTradingUnit": 10, "IsBondRepurchase":
                            // "0"}}. Keys have to match the lookup key the getters build: the
                            // first three parts plus the first three characters of the fourth.
                            foreach (string prefix in jObject.Properties().Select(p => p.Name).ToList())
                            {
                                JObject bond = jObject[prefix] as JObject;
                                string longTradingUnit = "";
                                if (bond["LongTradingUnit"] != null)
                                {
                                    longTradingUnit = bond["LongTradingUnit"].ToString();
                                }
                                string shortTradingUnit = "";
                                if (bond["ShortTradingUnit"] != null)
                                {
                                    shortTradingUnit = bond["ShortTradingUnit"].ToString();
                                }
                                string isBondRepurchase = "0";
                                if (bond["IsBondRepurchase"] != null)
                                {
                                    isBondRepurchase = bond["IsBondRepurchase"].ToString();
                                }
                                // Missing or non-integer units become 0, and a missing flag
                                // becomes "0". A property that is not an object throws; the error
                                // is logged and the prefixes stored before it are kept.
                                int longUnit = 0;
                                int.TryParse(longTradingUnit, out longUnit);
                                int shortUnit = 0;
                                int.TryParse(shortTradingUnit, out shortUnit);
                                dict_bond_long_trading_unit[prefix] = longUnit;
                                dict_bond_short_trading_unit[prefix] = shortUnit;
                                dict_bond_IsBondRepurchase[prefix] = isBondRepurchase;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// 取得債券，股票的買進交易單位
        /// </summary>
        public static int GetBondsLongTradingUnit(string symbol)
        {
            // BUnit from instrument info is used when it parses to a positive number; otherwise
            // the bonds.txt table is searched by prefix, so "TC.S.X.123456" looks up "TC.S.X.123".
            // The result is 0 when neither gives a value.
            int result = 0;
            try
            {
                InstrumentInfo instrumentInfo = GetInstrumentInfo(symbol);
                string text = instrumentInfo.BUnit;
                if (text != "")
                {
                    int.TryParse(text, out result);
                }
                if (result <= 0)
                {
                    GetBondsInfo();
                    string[] array = symbol.Split('.');
                    if (array.Length >= 4)
                    {
                        // A fourth part shorter than three characters throws here, which is
                        // logged, and 0 is returned.
                        string key = array[0] + "." + array[1] + "." + array[2] + "." + array[3].Substring(0,3);
                        if (dict_bond_long_trading_unit.ContainsKey(key))
                        {
                            result = dict_bond_long_trading_unit[key];
                        }
                    }
                }
                System.Diagnostics.Trace.WriteLine("[GetBondsLongTradingUnit] " + symbol + " -> " + result.ToString());
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /// <summary>
        /// 取得債券，股票的賣出交易單位
        /// </summary>
        public static int GetBondsShortTradingUnit(string symbol)
        {
            // Same rules as GetBondsLongTradingUnit, using SUnit and the short-unit table.
            int result = 0;
            try
            {
                string text = GetInstrumentInfo(symbol).SUnit;
                if (text != "")
                {
                    int.TryParse(text, out result);
                }
                if (result <= 0)
                {
                    GetBondsInfo();
                    string[] array = symbol.Split('.');
                    if (array.Length >= 4)
                    {
                        string key = array[0] + "." + array[1] + "." + array[2] + "." + array[3].Substring(0, 3);
                        if (dict_bond_short_trading_unit.ContainsKey(key))
                        {
                            result = dict_bond_short_trading_unit[key];
                        }
                    }
                }
                System.Diagnostics.Trace.WriteLine("[GetBondsShortTradingUnit] " + symbol + " -> " + result.ToString());
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /// <summary>
        /// 取得商品是否為債券
        /// </summary>
        public static string GetBondsType(string symbol)
        {
            // Returns the repurchase flag for the symbol's prefix, or "" when the prefix is not in
            // bonds.txt. The setting readers below treat "" as stock, "0" as bond and "1" as
            // repurchase.
            string result = "";
            try
            {
                GetBondsInfo();
                string[] array = symbol.Split('.');
                if (array.Length >= 4)
                {
                    string text = array[0] + "." + array[1] + "." + array[2] + ".";
                    // Unlike the unit getters, a fourth part shorter than three characters is used
                    // whole rather than throwing.
                    if(array[3].Length >= 3)
                    {
                        text += array[3].Substring(0, 3);
                    }
                    else
                    {
                        text += array[3];
                    }

                    if (dict_bond_IsBondRepurchase.ContainsKey(text))
                    {
                        result = dict_bond_IsBondRepurchase[text];
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        /// <summary>
        /// 填入價差下單的買賣，買賣順序
        /// </summary>
        public static TCTradeWrapperAPILib.NOPFutOpt FillSpreadOrderSymbolSide(TCTradeWrapperAPILib.NOPFutOpt futopt)
        {
            // For a '^' spread symbol, SymbolA becomes the first leg with the F2/O2 prefixes
            // mapped to F/O, and SymbolB takes the first three parts plus the text after '^'.
            // "TC.F2.X.ABC.202406^ABC.202409" gives "TC.F.X.ABC.202406" and "TC.F.X.ABC.202409".
            try
            {
                if (futopt.Symbol.Contains("^"))
                {
                    string[] sps = futopt.Symbol.Replace("TC.F2.", "TC.F.").Replace("TC.O2.", "TC.O.").Split('^');
                    string _Symbol = sps[0];
                    string _Suffix = sps[1];

                    futopt.SymbolA = _Symbol;
                    string[] sps2 = sps[0].Split('.');
                    futopt.SymbolB = sps2[0] + "." + sps2[1] + "." + sps2[2] + "." + _Suffix;
                    // Sides 1 and 2 are copied to both legs; any other side leaves the leg sides
                    // as they were.
                    if (futopt.Side == 1 || futopt.Side == 2)
                    {
                        futopt.Side1 = futopt.Side;
                        futopt.Side2 = futopt.Side;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return futopt;
        }

        /// <summary>
        /// 依照新版ICE價差類型規格轉換價差string
        /// </summary>
        public static string ConvertSpreadType(string symbol, int spreadType)
        {
            // Maps spread type numbers to code strings. Types 2 and 7 depend on exchange text in
            // the symbol, and, like any unknown type, fall back to the number itself, so 9 gives
            // "9".
            string result = "";
            try
            {
                switch (spreadType)
                {
                    case 1://週期價差
                        result = "PS";
                        break;
                    case 2://對敲
                        if (symbol.Contains("CZCE"))
                        {
                            result = "SPD";
                        }
                        else if (symbol.Contains("DCE"))
                        {
                            result = "SP";
                        }
                        else
                        {
                            result = spreadType.ToString();
                        }
                        break;
                    case 3://跨式
                        result = "Straddle";
                        break;
                    case 4://異式
                        result = "Strangle";
                        break;
                    case 5://轉換價差
                        result = "Conversion";
                        break;
                    case 6://宣告執行
                        result = "PRT";
                        break;
                    case 7://跨品種
                        if (symbol.Contains("CZCE"))
                        {
                            result = "IPS";
                        }
                        else if (symbol.Contains("DCE"))
                        {
                            result = "SPC";
                        }
                        else
                        {
                            result = spreadType.ToString();
                        }
                        break;
                    case 8://現貨
                        result = "DS";
                        break;
                    default:
                        result = spreadType.ToString();
                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, null, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return result;
        }

        #endregion

        #region

        public static decimal Normalize(this decimal value)
        {
            // Dividing by one written with many trailing zeros makes decimal division drop
            // trailing zeros from the result's scale, so 1.2300m becomes 1.23 and 5.00m becomes 5.
            // Being an extension method, it can also be written value.Normalize().
            return value / 1.000000000000000000000000000000000m;
        }

        /**
         * 檢查輸入字串是否為數字
         */
        public static bool IsTextAllowed_Num(string text)
        {
            // Only the character set is checked: digits, '.' and '-' in any order and number pass,
            // and so does an empty string.
            var regex = new Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        /**
        * 檢查輸入字串是否為正數
        */
        public static bool IsTextAllowed_PosNum(string text)
        {
            // Digits and '.' only; an empty string passes.
            var regex = new Regex("[^0-9.]+");
            return !regex.IsMatch(text);
        }

        /**
        * 檢查輸入字串是否為正整數
        */
        public static bool IsTextAllowed_PosInt(string text)
        {
            // Digits only; an empty string passes.
            var regex = new Regex("[^0-9]+");
            return !regex.IsMatch(text);
        }

        /**
         * 取得某個encoding編碼
         */
        private static byte[] getBytes(string s, string encodingName)
        {
            // Appends a NUL so the bytes form a terminated string for the ANSI API. Null stays
            // null, which the API reads as a request for every section or every key.
            if (s == null) return null;
            return Encoding.GetEncoding(encodingName).GetBytes(s + "\0");
        }

        //使用GetPrivateProfileString方法讀取指定INI檔內容
        public static string ReadString(string section, string key, string def, string fileName, string encodingName = "utf-8", int size = 1024)
        {
            // The buffer holds size bytes and count is the number of bytes copied without the
            // terminator, so only the value is decoded. Longer values are cut by the API.
            byte[] retVal = new byte[size];
            int count = GetPrivateProfileString(getBytes(section, encodingName), getBytes(key, encodingName), getBytes(def, encodingName), retVal, size, fileName);
            return Encoding.GetEncoding(encodingName).GetString(retVal, 0, count).Trim();
        }

        //使用WritePrivateProfileString方法將Key與Value寫入指定的INI檔
        public static bool WriteString(string section, string key, string value, string fileName, string encodingName = "utf-8")
        {
            // Returns the API's success flag; a null value deletes the key and a null key deletes
            // the whole section.
            return WritePrivateProfileString(getBytes(section, encodingName), getBytes(key, encodingName), getBytes(value, encodingName), fileName);
        }

        /*
         * 讀取值 
         */
        public static string ReadValue(string section, string key, string filePath, string defaultValue = "")
        {
            // Reads as UTF-8 through the default 1024-byte buffer, so values come back trimmed and
            // are cut at that size.
            return ReadString(section, key, defaultValue, filePath);
        }

        /*
         * 取得sections列表 
         */
        public static string[] ReadSections(string filePath)
        {
            // Asks for every section name and doubles the shared capacity until the result fits;
            // the Win32 API returns capacity - 2 when the list was cut. The larger capacity stays
            // for all later calls.
            try
            {
                while (true)
                {
                    byte[] retVal = new byte[capacity];
                    int count = GetPrivateProfileString(getBytes(null, "utf-8"), getBytes(null, "utf-8"), getBytes("", "utf-8"), retVal, capacity, filePath);
                    // A file with no sections, or any failure, gives null.
                    if (count == 0) return null;
                    if (count < capacity - 2)
                    {
                        // Names come back NUL-separated; splitting on NUL and dropping empty
                        // entries gives the list.
                        return Encoding.GetEncoding("utf-8").GetString(retVal, 0, count).Trim().Split(new char[1] { char.MinValue }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    capacity *= 2;
                }
            }
            catch(Exception ex)
            {
                return null;
            }
        }

        /*
         * 取得Keys列表
         */
        public static string[] ReadKeys(string section, string filePath)
        {
            // Same growth scheme through the UTF-16 char-array overload, with a null key, which
            // returns every key name of the section. A missing or empty section gives null.
            try
            {
                while (true)
                {
                    char[] charRetVal = new char[capacity];
                    int count = GetPrivateProfileString(section, null, "", charRetVal, capacity, filePath);
                    if (count == 0) return null;
                    if (count < capacity - 2)
                    {
                        string ret08 = new string(charRetVal, 0, count);
                        return ret08.Split(new char[1] { char.MinValue }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    capacity *= 2;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /*
         * 取得KeyValues列表
         */
        public static string[] ReadKeyValuePairs(string section, string filePath)
        {
            try
            {
                while (true)
                {
                    // Allocates capacity UTF-16 characters, two bytes each, of unmanaged memory;
                    // it is freed before each return and before each retry.
                    IntPtr ptrRetVal = Marshal.AllocCoTaskMem(capacity * 2); //分配 Unicode 字元存储区
                    int WCount = GetPrivateProfileSection(section, ptrRetVal, capacity, filePath);
                    if (WCount == 0)
                    {
                        Marshal.FreeCoTaskMem(ptrRetVal);
                        return null;
                    }
                    if (WCount < capacity - 2)
                    {
                        // The pairs come back as NUL-separated "key=value" strings; one character
                        // is dropped from the end before the split.
                        string ret08 = Marshal.PtrToStringUni(ptrRetVal, WCount - 1);
                        Marshal.FreeCoTaskMem(ptrRetVal); //释放内存空间
                        return ret08.Split('\0');
                    }
                    Marshal.FreeCoTaskMem(ptrRetVal); //释放内存空间
                    capacity *= 2;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /*
         * 取得指定 symbol_A、symbol_B 字串 
         */
        public static void GetSymbolAB(string _Symbol, ref string _SymbolA, ref string _SymbolB)
        {
            // Fills both legs only when the symbol has a '^' after position 0 and both outputs are
            // empty, so values the caller already has are kept. Exceptions are swallowed.
            try
            {
                if ( (_Symbol.IndexOf("^") > 0) && (_SymbolA == "") && (_SymbolB == "") )
                {
                    string[] sps = _Symbol.Split('^');
                    // Mixed legs: "TC.FO.X.ABC.202406.C.100^ABC.202406" gives option leg A
                    // "TC.O.X.ABC.202406.C.100" and futures leg B "TC.F.X.ABC.202406". Without
                    // ".C." or ".P.", leg A is futures and leg B is an option.
                    if (sps[0].StartsWith("TC.FO."))
                    {
                        if (sps[0].Contains(".C.") || sps[0].Contains(".P."))
                        {
                            _SymbolA = sps[0].Replace("TC.FO", "TC.O");
                            string[] sps2 = _SymbolA.Split('.');
                            _SymbolB = "TC.F." + sps2[2] + "." + sps[1];
                        }
                        else
                        {
                            _SymbolA = sps[0].Replace("TC.FO", "TC.F");
                            string[] sps2 = _SymbolA.Split('.');
                            _SymbolB = "TC.O." + sps2[2] + "." + sps[1];
                        }
                    }
                    else
                    {
                        // Other spreads map F2/O2 to F/O and build leg B from leg A's first three
                        // parts plus the text after '^'.
                        _SymbolA = sps[0].Replace("TC.F2", "TC.F").Replace("TC.O2", "TC.O");
                        string[] sps2 = _SymbolA.Split('.');
                        _SymbolB = sps2[0] + "." + sps2[1] + "." + sps2[2] + "." + sps[1];
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /*
         * 解密
         */
        public static string RSADecrypt(string content)
        {
            try
            {
                // Builds a full private key in RSACryptoServiceProvider's XML form from these
                // Base64 strings and decrypts Base64 input with PKCS#1 v1.5 padding (the false
                // argument), returning UTF-8 text.
                string m1 = "RSA_MODULUS_PLACEHOLDER";
                string e = "AQAB";
                string d = "RSA_D_PLACEHOLDER";
                string dp = "RSA_DP_PLACEHOLDER";
                string dq = "RSA_DQ_PLACEHOLDER";
                string q = "RSA_Q_PLACEHOLDER";
                string qinv = "RSA_INVERSEQ_PLACEHOLDER";
                string p = "RSA_P_PLACEHOLDER";
                string xmlStr = String.Format(@"<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>", m1, e, p, q, dp, dq, qinv, d);

                System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                rsa.FromXmlString(xmlStr);
                byte[] decryptByte = rsa.Decrypt(Convert.FromBase64String(content), false);
                return Encoding.UTF8.GetString(decryptByte);
            }
            catch (Exception ex)
            {
                // Any failure, such as bad Base64, a key that does not load or a failed
                // decryption, returns an empty string.
                return "";
            }
        }

        /*
         * 加密
         */
        public static string RSAEncrypt(string content)
        {
            try
            {
                // Loads only the public modulus and exponent, so its output can be read by
                // RSADecrypt when both hold the same key pair. PKCS#1 v1.5 padding limits the
                // input to the key size in bytes minus 11, and longer UTF-8 text makes Encrypt
                // throw.
                string m1 = "RSA_MODULUS_PLACEHOLDER";
                string e = "AQAB";
                string xmlStr = String.Format(@"<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", m1, e);
                System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                rsa.FromXmlString(xmlStr);
                byte[] b = Encoding.UTF8.GetBytes(content);
                byte[] encryptedByte = rsa.Encrypt(Encoding.UTF8.GetBytes(content), false);
                Array.Clear(b, 0, b.Length);
                return Convert.ToBase64String(encryptedByte);
            }
            catch (Exception ex)
            {
                // Failures return an empty string.
                return "";
            }
        }

        /**
         * 是否為節假日
         * 檢查有沒有錯誤 IsHoliday error=-1(有故障) 0(不是) 1(是)
         */
        public static int IsHoliday(String date, string symbol)
        {
            // Results 0 and 1 are cached per "date,symbol". Any other result, including -1 when no
            // API is available or a call throws, is returned without caching and asked for again
            // next time.
            int error = -1;
            try
            {
                // An empty date or symbol returns -1 without a lookup.
                if (string.IsNullOrEmpty(date) || string.IsNullOrEmpty(symbol))
                {
                    return error;
                }
                if (dict_isHoliday.ContainsKey(date + "," + symbol))
                {
                    return dict_isHoliday[date + "," + symbol];
                }
                if (QuoteAPI != null)
                {
                    error = QuoteAPI.isHoliday(date, symbol);
                }
                else if (TCoreService.ConnectChecker.QuoteAPI_connected)
                {
                    error = TCoreService.ConnectChecker.QuoteAPI.isHoliday(date, symbol);
                }
                if (error == 0 || error == 1)
                {
                    dict_isHoliday[date + "," + symbol] = error;
                }
            }
            catch (Exception ex)
            {
            }
            return error;
        }

        /**
         * 查詢是否有冰山單設定
         * default為預設的設定，如果有後改成下一層代表的價格檔數及下一個檔數的值
         */
        public static string GetIcebergSetting(string brokerid, string account, string symbol)
        {
            // Looks up an iceberg setting string in two INI files in the app manager folder, first
            // the defaults file and then the user file. A non-empty value from the user file is
            // returned in preference to the default.
            string Setting = "";
            string brokerid_and_account = brokerid + "-" + account;
            List<string> list = symbol.Split('.').ToList();
            // strProduct is the product wildcard: "TC.F.X.ABC.202406" gives "TC.F.X.ABC.*". A
            // symbol with fewer than four parts is used as is.
            string strProduct = list.Count < 4 ? "" : list[0] + "." + list[1] + "." + list[2] + "." + list[3] + ".*";
            if (strProduct == "")
            {
                strProduct = symbol;
            }
            //讀取預設
            string iniPath = Prop.AppManagerPath + "IcebergSetting_default.ini";
            try
            {
                if (File.Exists(iniPath))
                {
                    // A file with no sections gives no value from that file.
                    string[] sections = ReadSections(iniPath);
                    if (sections != null)
                    {
                        // A broker and account both empty make the pair "-", which goes straight
                        // to the ALL section.
                        if (brokerid_and_account != null && brokerid_and_account != "-")
                        {
                            // The pair's section is used when some section name contains the pair
                            // text. If the section named exactly by the pair has no keys, nothing
                            // is found there and ALL is not tried.
                            if (sections == null || sections.Any(s => s.Contains(brokerid_and_account)))
                            {
                                string[] key_list = ReadKeys(brokerid_and_account, iniPath);
                                if (key_list != null)
                                {
                                    // Keys are tried from most to least specific: exact symbol,
                                    // product wildcard, then a class key. A key is chosen when
                                    // some key name contains the text, and its value is then read
                                    // with that exact text as key.
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting = ReadValue(brokerid_and_account, symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting = ReadValue(brokerid_and_account, strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting = ReadValue(brokerid_and_account, "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting = ReadValue(brokerid_and_account, "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        key_list = ReadKeys(brokerid_and_account, iniPath);
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            // Repurchase symbols read a key named after the listed
                                            // prefix they start with, without checking the key
                                            // list first; other repurchase symbols get no setting.
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No section mentions the pair, so the shared ALL section is
                                // searched in the same order.
                                string[] key_list = ReadKeys("ALL", iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting = ReadValue("ALL", symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting = ReadValue("ALL", strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting = ReadValue("ALL", "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting = ReadValue("ALL", "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting = ReadValue("ALL", "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting = ReadValue("ALL", "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An empty pair searches the ALL section in the same order.
                            string[] key_list = ReadKeys("ALL", iniPath);
                            if (key_list != null)
                            {
                                if (key_list.Any(s => s.Contains(symbol)))
                                {
                                    Setting = ReadValue("ALL", symbol, iniPath);
                                }
                                else if (key_list.Any(s => s.Contains(strProduct)))
                                {
                                    Setting = ReadValue("ALL", strProduct, iniPath);
                                }
                                else if (symbol.StartsWith("TC.F"))
                                {
                                    if (key_list.Any(s => s.Contains("FUTURE")))
                                    {
                                        Setting = ReadValue("ALL", "FUTURE", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.O"))
                                {
                                    if (key_list.Any(s => s.Contains("OPTION")))
                                    {
                                        Setting = ReadValue("ALL", "OPTION", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.S."))
                                {
                                    string t = GetBondsType(symbol);
                                    if (t == "")
                                    {
                                        if (key_list.Any(s => s.Contains("STOCK")))
                                        {
                                            Setting = ReadValue("ALL", "STOCK", iniPath);
                                        }
                                    }
                                    else if (t == "0")
                                    {
                                        if (key_list.Any(s => s.Contains("BOND")))
                                        {
                                            Setting = ReadValue("ALL", "BOND", iniPath);
                                        }
                                    }
                                    else if (t == "1")
                                    {
                                        if (symbol.Contains("TC.S.SSE.204"))
                                        {
                                            Setting = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                        }
                                        else if (symbol.Contains("TC.S.SZSE.131"))
                                        {
                                            Setting = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the defaults keeps what was found so far, and the user
                // file is still read.
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            //讀取手動輸入
            iniPath = Prop.AppManagerPath + "IcebergSetting.ini";
            // The user file is searched with exactly the same section and key rules.
            string Setting2 = "";
            try
            {
                if (File.Exists(iniPath))
                {
                    string[] sections = ReadSections(iniPath);
                    if (sections != null)
                    {
                        if (brokerid_and_account != null && brokerid_and_account != "-")
                        {
                            if (sections == null || sections.Any(s => s.Contains(brokerid_and_account)))
                            {
                                string[] key_list = ReadKeys(brokerid_and_account, iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting2 = ReadValue(brokerid_and_account, symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting2 = ReadValue(brokerid_and_account, strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting2 = ReadValue(brokerid_and_account, "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting2 = ReadValue(brokerid_and_account, "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        key_list = ReadKeys(brokerid_and_account, iniPath);
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string[] key_list = ReadKeys("ALL", iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting2 = ReadValue("ALL", symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting2 = ReadValue("ALL", strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting2 = ReadValue("ALL", "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting2 = ReadValue("ALL", "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting2 = ReadValue("ALL", "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting2 = ReadValue("ALL", "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting2 = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting2 = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string[] key_list = ReadKeys("ALL", iniPath);
                            if (key_list != null)
                            {
                                if (key_list.Any(s => s.Contains(symbol)))
                                {
                                    Setting2 = ReadValue("ALL", symbol, iniPath);
                                }
                                else if (key_list.Any(s => s.Contains(strProduct)))
                                {
                                    Setting2 = ReadValue("ALL", strProduct, iniPath);
                                }
                                else if (symbol.StartsWith("TC.F"))
                                {
                                    if (key_list.Any(s => s.Contains("FUTURE")))
                                    {
                                        Setting2 = ReadValue("ALL", "FUTURE", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.O"))
                                {
                                    if (key_list.Any(s => s.Contains("OPTION")))
                                    {
                                        Setting2 = ReadValue("ALL", "OPTION", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.S."))
                                {
                                    string t = GetBondsType(symbol);
                                    if (t == "")
                                    {
                                        if (key_list.Any(s => s.Contains("STOCK")))
                                        {
                                            Setting2 = ReadValue("ALL", "STOCK", iniPath);
                                        }
                                    }
                                    else if (t == "0")
                                    {
                                        if (key_list.Any(s => s.Contains("BOND")))
                                        {
                                            Setting2 = ReadValue("ALL", "BOND", iniPath);
                                        }
                                    }
                                    else if (t == "1")
                                    {
                                        if (symbol.Contains("TC.S.SSE.204"))
                                        {
                                            Setting2 = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                        }
                                        else if (symbol.Contains("TC.S.SZSE.131"))
                                        {
                                            Setting2 = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            // An empty user value falls back to the default, which may itself be empty.
            if (!string.IsNullOrEmpty(Setting2))
            {
                //有手動輸入回傳
                return Setting2;
            }
            else
            {
                //沒有設定回傳預設
                return Setting;
            }
        }

        /**
         * 查詢是否有分批條件設定
         * default為預設的設定，如果有後改成下一層代表的價格檔數及下一個檔數的值
         */
        public static string GetSlicedSetting(string brokerid, string account, string symbol)
        {
            // Same two-file search as GetIcebergSetting, using the sliced-order INI files in the
            // app manager folder, with the same section order, key order and fallbacks.
            string Setting = "";
            string brokerid_and_account = brokerid + "-" + account;
            List<string> list = symbol.Split('.').ToList();
            // Wildcard key built from the first four symbol parts, as in GetIcebergSetting.
            string strProduct = list.Count < 4 ? "" : list[0] + "." + list[1] + "." + list[2] + "." + list[3] + ".*";
            if (strProduct == "")
            {
                strProduct = symbol;
            }
            //讀取預設
            string iniPath = Prop.AppManagerPath + "SlicedSetting_default.ini";
            try
            {
                if (File.Exists(iniPath))
                {
                    string[] sections = ReadSections(iniPath);
                    if (sections != null)
                    {
                        // The pair "-" from empty broker and account goes straight to ALL.
                        if (brokerid_and_account != null && brokerid_and_account != "-")
                        {
                            // The section is chosen by Contains on section names, and its keys are
                            // read from the section named exactly by the pair.
                            if (sections == null || sections.Any(s => s.Contains(brokerid_and_account)))
                            {
                                string[] key_list = ReadKeys(brokerid_and_account, iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting = ReadValue(brokerid_and_account, symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting = ReadValue(brokerid_and_account, strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting = ReadValue(brokerid_and_account, "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting = ReadValue(brokerid_and_account, "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        key_list = ReadKeys(brokerid_and_account, iniPath);
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting = ReadValue(brokerid_and_account, "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // ALL is searched when no section mentions the pair.
                                string[] key_list = ReadKeys("ALL", iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting = ReadValue("ALL", symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting = ReadValue("ALL", strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting = ReadValue("ALL", "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting = ReadValue("ALL", "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting = ReadValue("ALL", "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting = ReadValue("ALL", "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string[] key_list = ReadKeys("ALL", iniPath);
                            if (key_list != null)
                            {
                                if (key_list.Any(s => s.Contains(symbol)))
                                {
                                    Setting = ReadValue("ALL", symbol, iniPath);
                                }
                                else if (key_list.Any(s => s.Contains(strProduct)))
                                {
                                    Setting = ReadValue("ALL", strProduct, iniPath);
                                }
                                else if (symbol.StartsWith("TC.F"))
                                {
                                    if (key_list.Any(s => s.Contains("FUTURE")))
                                    {
                                        Setting = ReadValue("ALL", "FUTURE", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.O"))
                                {
                                    if (key_list.Any(s => s.Contains("OPTION")))
                                    {
                                        Setting = ReadValue("ALL", "OPTION", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.S."))
                                {
                                    string t = GetBondsType(symbol);
                                    if (t == "")
                                    {
                                        if (key_list.Any(s => s.Contains("STOCK")))
                                        {
                                            Setting = ReadValue("ALL", "STOCK", iniPath);
                                        }
                                    }
                                    else if (t == "0")
                                    {
                                        if (key_list.Any(s => s.Contains("BOND")))
                                        {
                                            Setting = ReadValue("ALL", "BOND", iniPath);
                                        }
                                    }
                                    else if (t == "1")
                                    {
                                        if (symbol.Contains("TC.S.SSE.204"))
                                        {
                                            Setting = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                        }
                                        else if (symbol.Contains("TC.S.SZSE.131"))
                                        {
                                            Setting = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            //讀取手動輸入
            iniPath = Prop.AppManagerPath + "SlicedSetting.ini";
            string Setting2 = "";
            try
            {
                // The user file follows the same rules; its non-empty value wins below.
                if (File.Exists(iniPath))
                {
                    string[] sections = ReadSections(iniPath);
                    if (sections != null)
                    {
                        if (brokerid_and_account != null && brokerid_and_account != "-")
                        {
                            if (sections == null || sections.Any(s => s.Contains(brokerid_and_account)))
                            {
                                string[] key_list = ReadKeys(brokerid_and_account, iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting2 = ReadValue(brokerid_and_account, symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting2 = ReadValue(brokerid_and_account, strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting2 = ReadValue(brokerid_and_account, "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting2 = ReadValue(brokerid_and_account, "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        key_list = ReadKeys(brokerid_and_account, iniPath);
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting2 = ReadValue(brokerid_and_account, "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string[] key_list = ReadKeys("ALL", iniPath);
                                if (key_list != null)
                                {
                                    if (key_list.Any(s => s.Contains(symbol)))
                                    {
                                        Setting2 = ReadValue("ALL", symbol, iniPath);
                                    }
                                    else if (key_list.Any(s => s.Contains(strProduct)))
                                    {
                                        Setting2 = ReadValue("ALL", strProduct, iniPath);
                                    }
                                    else if (symbol.StartsWith("TC.F"))
                                    {
                                        if (key_list.Any(s => s.Contains("FUTURE")))
                                        {
                                            Setting2 = ReadValue("ALL", "FUTURE", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.O"))
                                    {
                                        if (key_list.Any(s => s.Contains("OPTION")))
                                        {
                                            Setting2 = ReadValue("ALL", "OPTION", iniPath);
                                        }
                                    }
                                    else if (symbol.StartsWith("TC.S."))
                                    {
                                        string t = GetBondsType(symbol);
                                        if (t == "")
                                        {
                                            if (key_list.Any(s => s.Contains("STOCK")))
                                            {
                                                Setting2 = ReadValue("ALL", "STOCK", iniPath);
                                            }
                                        }
                                        else if (t == "0")
                                        {
                                            if (key_list.Any(s => s.Contains("BOND")))
                                            {
                                                Setting2 = ReadValue("ALL", "BOND", iniPath);
                                            }
                                        }
                                        else if (t == "1")
                                        {
                                            if (symbol.Contains("TC.S.SSE.204"))
                                            {
                                                Setting2 = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                            }
                                            else if (symbol.Contains("TC.S.SZSE.131"))
                                            {
                                                Setting2 = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string[] key_list = ReadKeys("ALL", iniPath);
                            if (key_list != null)
                            {
                                if (key_list.Any(s => s.Contains(symbol)))
                                {
                                    Setting2 = ReadValue("ALL", symbol, iniPath);
                                }
                                else if (key_list.Any(s => s.Contains(strProduct)))
                                {
                                    Setting2 = ReadValue("ALL", strProduct, iniPath);
                                }
                                else if (symbol.StartsWith("TC.F"))
                                {
                                    if (key_list.Any(s => s.Contains("FUTURE")))
                                    {
                                        Setting2 = ReadValue("ALL", "FUTURE", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.O"))
                                {
                                    if (key_list.Any(s => s.Contains("OPTION")))
                                    {
                                        Setting2 = ReadValue("ALL", "OPTION", iniPath);
                                    }
                                }
                                else if (symbol.StartsWith("TC.S."))
                                {
                                    string t = GetBondsType(symbol);
                                    if (t == "")
                                    {
                                        if (key_list.Any(s => s.Contains("STOCK")))
                                        {
                                            Setting2 = ReadValue("ALL", "STOCK", iniPath);
                                        }
                                    }
                                    else if (t == "0")
                                    {
                                        if (key_list.Any(s => s.Contains("BOND")))
                                        {
                                            Setting2 = ReadValue("ALL", "BOND", iniPath);
                                        }
                                    }
                                    else if (t == "1")
                                    {
                                        if (symbol.Contains("TC.S.SSE.204"))
                                        {
                                            Setting2 = ReadValue("ALL", "TC.S.SSE.204", iniPath);
                                        }
                                        else if (symbol.Contains("TC.S.SZSE.131"))
                                        {
                                            Setting2 = ReadValue("ALL", "TC.S.SZSE.131", iniPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.warn, "TCoreAPI", new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            // A non-empty user value is returned; otherwise the default.
            if (!string.IsNullOrEmpty(Setting2))
            {
                //有手動輸入回傳
                return Setting2;
            }
            else
            {
                //沒有設定回傳預設
                return Setting;
            }
        }

        /// <summary>
        /// 比價漲跌顏色
        /// </summary>
        public static void GetPriceChangeStringAndColor(string OldPrice, string NewPrice, ref string PriceChange, ref int Color)
        {
            // Compares two price texts. Color is 0 when either text is empty or "-", 1 when the
            // new price is higher, 2 when it is lower, and -1 otherwise, that is when the prices
            // are equal or either is not positive.
            if (string.IsNullOrEmpty(NewPrice) || NewPrice == "-" || string.IsNullOrEmpty(OldPrice) || OldPrice == "-")
            {
                PriceChange = "";
                Color = 0;
                return;
            }
            decimal oldPrice = 0;
            decimal newPrice = 0;
            decimal.TryParse(OldPrice, out oldPrice);
            decimal.TryParse(NewPrice, out newPrice);
            // PriceChange is assigned only when the prices differ; otherwise the caller's value is
            // kept, and then cleared below only if NewPrice does not end with it.
            Color = -1;
            if (newPrice > 0 && oldPrice > 0)
            {
                decimal d = newPrice - oldPrice;
                if (d > 0)
                {
                    Color = 1;
                }
                else if (d < 0)
                {
                    Color = 2;
                }
                if (d != 0)
                {
                    // Texts of equal length give the tail of NewPrice from the first differing
                    // character, so "101.25" then "101.30" gives "30". Texts of different lengths
                    // give all of NewPrice.
                    int NewPriceLength = NewPrice.Length;
                    int OldPriceLength = OldPrice.Length;
                    int chgString_index = -1;
                    if (NewPriceLength == OldPriceLength)
                    {
                        char[] NewPriceChars = NewPrice.ToArray();
                        char[] OldPriceChars = OldPrice.ToArray();
                        for (int i = 0; i < NewPriceLength; i++)
                        {
                            if (NewPriceChars[i] != OldPriceChars[i])
                            {
                                chgString_index = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        chgString_index = 0;
                    }
                    if (chgString_index >= 0)
                    {
                        PriceChange = NewPrice.Substring(chgString_index);
                    }
                }
            }
            // A tail computed above always ends NewPrice, so this check can only clear a value the
            // caller passed in.
            if (PriceChange != "")
            {
                if (NewPrice.EndsWith(PriceChange) == false)
                {
                    PriceChange = "";
                }
            }
        }

        /// <summary>
        /// 依目前滑鼠位置讓視窗出現在相對應的螢幕
        /// </summary>
        public static void ShowWindowInCurrentScreen(Window win)
        {
            // Centers the window on the first screen whose working area spans the cursor's X
            // coordinate; the Y coordinate is not tested. Top is clamped at 0, Left is not.
            // Exceptions are swallowed.
            try
            {
                System.Drawing.Point relativeMousePosition = System.Windows.Forms.Cursor.Position;
                int screenCount = System.Windows.Forms.Screen.AllScreens.Length;
                for (int i = 0; i < screenCount; i++)
                {
                    System.Drawing.Rectangle rect = System.Windows.Forms.Screen.AllScreens[i].WorkingArea;
                    if (rect.Left <= relativeMousePosition.X && relativeMousePosition.X <= rect.Right)
                    {
                        // ActualWidth and ActualHeight are 0 before the window has been laid out,
                        // in which case the window's top-left corner, not its center, lands at the
                        // screen center.
                        double left = rect.Left + (rect.Right - rect.Left) / 2 - (win.ActualWidth / 2);
                        double top = rect.Top + (rect.Bottom - rect.Top) / 2 - (win.ActualHeight / 2);
                        if (top < 0)
                            top = 0;
                        win.Left = left;
                        win.Top = top;
                        Func.SystemLogger(Define.LogStatus.info, "TCoreAPI", new string[] { "[ShowWindowInCurrentScreen] Left=" + win.Left });
                        Func.SystemLogger(Define.LogStatus.info, "TCoreAPI", new string[] { "[ShowWindowInCurrentScreen] Top=" + win.Top });
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #region 交易偏好設定
        /// <summary>
        /// 交易偏好設定資料結構
        /// </summary>
        public struct TradePreferenceInfo
        {
            /// <summary>
            /// The text fields stay null unless an INI value sets them; the two quantities are ints
            /// that stay 0 unless a value parses.
            /// </summary>
            public string PL_PRICE_TYPE;
            public string STRATEGY_PRICE;
            public string PRICE;
            public int ORDER_QTY;
            public int CHANGE_QTY;

            public string FLAT_PRICE;
            public string FLAT_TICK;
            public string FLAT_TICK_ENABLE;
            public string REVERSE_PRICE;
            public string REVERSE_TICK;
            public string REVERSE_TICK_ENABLE;
            public string THEORY_PL_PRICE_TYPE;
        }

        /// <summary>
        /// 取得交易偏好設定
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static TradePreferenceInfo GetTradePreferenceSetting(string symbol)
        {
            // Reads trade preferences for the symbol's class: FUTURE, OPTION, STOCK, BOND or a
            // repurchase key, decided as in GetIcebergSetting. A symbol matching no class gets an
            // empty class name.
            TradePreferenceInfo result = new TradePreferenceInfo();
            try
            {
                string type = "";
                if (symbol.StartsWith("TC.F"))
                {
                    type = "FUTURE";
                }
                else if (symbol.StartsWith("TC.O"))
                {
                    type = "OPTION";
                }
                else if (symbol.StartsWith("TC.S."))
                {
                    string t = GetBondsType(symbol);
                    if (t == "")
                    {
                        type = "STOCK";

                    }
                    else if (t == "0")
                    {
                        type = "BOND";
                    }
                    else if (t == "1")
                    {
                        if (symbol.Contains("TC.S.SSE.204"))
                        {
                            type = "TC.S.SSE.204";
                        }
                        else if (symbol.Contains("TC.S.SZSE.131"))
                        {
                            type = "TC.S.SZSE.131";
                        }
                    }
                }       
                //讀取預設 TradePreference_default.ini
                string iniPath = Prop.AppManagerPath + "TradePreference_default.ini";
                // Both files are read whole into section to key to value maps before the class
                // section is picked.
                Dictionary<string, string> dict_key_value = new Dictionary<string, string>();
                Dictionary<string, Dictionary<string, string>> dict_default = new Dictionary<string, Dictionary<string, string>>();
                if (File.Exists(iniPath))
                {
                    string[] sections = ReadSections(iniPath);
                    if (sections != null)
                    {
                        foreach (string section in sections.ToList())
                        {
                            string[] key_list = ReadKeys(section, iniPath);
                            if (key_list != null)
                            {
                                dict_key_value = new Dictionary<string, string>();
                                foreach (string key in key_list.ToList())
                                {
                                    dict_key_value[key] = ReadValue(type, key, iniPath);
                                }
                                dict_default[section] = dict_key_value;
                            }
                        }
                    }
                }
                //讀取手動輸入 TradePreference.ini
                iniPath = Prop.AppManagerPath + "TradePreference.ini";
                // The user file is read the same way, each value from its own section.
                Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();
                if (File.Exists(iniPath))
                {
                    string[] sections = ReadSections(iniPath);
                    if (sections != null)
                    {
                        foreach (string section in sections.ToList())
                        {
                            string[] key_list = ReadKeys(section, iniPath);
                            if (key_list != null)
                            {
                                dict_key_value = new Dictionary<string, string>();
                                foreach (string key in key_list.ToList())
                                {
                                    dict_key_value[key] = ReadValue(section, key, iniPath);
                                }
                                dict[section] = dict_key_value;
                            }
                        }
                    }
                }

                Dictionary<string, string> DefaultDict = new Dictionary<string, string>();
                // Values apply only when the defaults file has a section for the class. User
                // values then overwrite key by key, so a key missing from the user section keeps
                // its default. Without a default section the user file is ignored and the struct
                // stays empty.
                if (dict_default.ContainsKey(type))
                {
                    //先使用預設
                    DefaultDict = dict_default[type];
                    foreach (string key in DefaultDict.Keys)
                    {
                        switch (key)
                        {
                            case "PL_PRICE_TYPE":
                                result.PL_PRICE_TYPE = DefaultDict[key];
                                break;
                            case "STRATEGY_PRICE":
                                result.STRATEGY_PRICE = DefaultDict[key];
                                break;
                            case "PRICE":
                                result.PRICE = DefaultDict[key];
                                break;
                            case "ORDER_QTY":
                                // Quantities are applied only when they parse as integers; a bad
                                // value keeps the earlier one, or 0.
                                int val;
                                if (int.TryParse(DefaultDict[key], out val))
                                {
                                    result.ORDER_QTY = val;
                                }
                                break;
                            case "CHANGE_QTY":
                                int chgQty;
                                if (int.TryParse(DefaultDict[key], out chgQty))
                                {
                                    result.CHANGE_QTY = chgQty;
                                }
                                break;
                            case "FLAT_PRICE":
                                result.FLAT_PRICE = DefaultDict[key];
                                break;
                            case "FLAT_TICK":
                                result.FLAT_TICK = DefaultDict[key];
                                break;
                            case "FLAT_TICK_ENABLE":
                                result.FLAT_TICK_ENABLE = DefaultDict[key];
                                break;
                            case "REVERSE_PRICE":
                                result.REVERSE_PRICE = DefaultDict[key];
                                break;
                            case "REVERSE_TICK":
                                result.REVERSE_TICK = DefaultDict[key];
                                break;
                            case "REVERSE_TICK_ENABLE":
                                result.REVERSE_TICK_ENABLE = DefaultDict[key];
                                break;
                            case "THEORY_PL_PRICE_TYPE":
                                result.THEORY_PL_PRICE_TYPE = DefaultDict[key];
                                break;
                            default:
                                break;
                        }
                    }
                    if (dict.ContainsKey(type))
                    {
                        //存在則用手動輸入
                        DefaultDict = dict[type];
                        foreach (string key in DefaultDict.Keys)
                        {
                            switch (key)
                            {
                                case "PL_PRICE_TYPE":
                                    result.PL_PRICE_TYPE = DefaultDict[key];
                                    break;
                                case "STRATEGY_PRICE":
                                    result.STRATEGY_PRICE = DefaultDict[key];
                                    break;
                                case "PRICE":
                                    result.PRICE = DefaultDict[key];
                                    break;
                                case "ORDER_QTY":
                                    int val;
                                    if (int.TryParse(DefaultDict[key], out val))
                                    {
                                        result.ORDER_QTY = val;
                                    }
                                    break;
                                case "CHANGE_QTY":
                                    int chgQty;
                                    if (int.TryParse(DefaultDict[key], out chgQty))
                                    {
                                        result.CHANGE_QTY = chgQty;
                                    }
                                    break;
                                case "FLAT_PRICE":
                                    result.FLAT_PRICE = DefaultDict[key];
                                    break;
                                case "FLAT_TICK":
                                    result.FLAT_TICK = DefaultDict[key];
                                    break;
                                case "FLAT_TICK_ENABLE":
                                    result.FLAT_TICK_ENABLE = DefaultDict[key];
                                    break;
                                case "REVERSE_PRICE":
                                    result.REVERSE_PRICE = DefaultDict[key];
                                    break;
                                case "REVERSE_TICK":
                                    result.REVERSE_TICK = DefaultDict[key];
                                    break;
                                case "REVERSE_TICK_ENABLE":
                                    result.REVERSE_TICK_ENABLE = DefaultDict[key];
                                    break;
                                case "THEORY_PL_PRICE_TYPE":
                                    result.THEORY_PL_PRICE_TYPE = DefaultDict[key];
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // THEORY_PL_PRICE_TYPE defaults to "0" only on this path, when a default
                    // section exists.
                    if (result.THEORY_PL_PRICE_TYPE == null)
                    {
                        result.THEORY_PL_PRICE_TYPE = "0";
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Exceptions are swallowed without logging, and the partly filled result is returned.
            return result;
        }
        #endregion
        #endregion
    }
}
