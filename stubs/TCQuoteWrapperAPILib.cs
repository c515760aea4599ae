/*
 * Stand-in for TCQuoteWrapperAPILib, the client of the quote service (a server that cannot be had here).
 * Only the members TCoreAPI calls. It answers from the data its owner loads into it, "" for what it
 * does not hold. Its events are raised when its owner calls Reset, UpdateInstrumentInfo or
 * UpdateSymbolLookup, as the service would push them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TCQuoteWrapperAPILib
{
    public class TCQuoteAPIEx
    {
        /**
         * 商品代碼 -> 欄位 -> 值
         */
        private Dictionary<string, Dictionary<string, string>> dict_instrumentInfo = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> dict_symbolName = new Dictionary<string, string>();
        private Dictionary<string, string> dict_expirationDate = new Dictionary<string, string>();
        private Dictionary<string, string> dict_currency_rate = new Dictionary<string, string>();
        /**
         * 商品代碼 -> 節假日
         */
        private Dictionary<string, HashSet<string>> dict_holiday = new Dictionary<string, HashSet<string>>();
        /**
         * 已發佈的主題 (topic, type, data)
         */
        public List<object[]> Published = new List<object[]>();

        public event Action<int, int, string> OnCommandMsg;
        public event Action OnSymbolLookupUpdate;
        public event Action OnInstrumentInfoUpdate;

        public void SetInstrumentInfo(string symbol, string key, string value)
        {
            if (!dict_instrumentInfo.ContainsKey(symbol))
            {
                dict_instrumentInfo[symbol] = new Dictionary<string, string>();
            }
            dict_instrumentInfo[symbol][key] = value;
        }

        public void SetSymbolName(string symbol, string name)
        {
            dict_symbolName[symbol] = name;
        }

        public void SetExpirationDate(string symbol, string date)
        {
            dict_expirationDate[symbol] = date;
        }

        public void SetCurrencyExchangeRate(string currency, string rate)
        {
            dict_currency_rate[currency] = rate;
        }

        /**
         * 加入節假日, 同時建立該商品的行事曆
         */
        public void AddHoliday(string symbol, string date)
        {
            if (!dict_holiday.ContainsKey(symbol))
            {
                dict_holiday[symbol] = new HashSet<string>();
            }
            dict_holiday[symbol].Add(date);
        }

        /**
         * 清盤, 如同服務送出命令 2,4
         */
        public void Reset()
        {
            OnCommandMsg?.Invoke(2, 4, "Reset");
        }

        /**
         * 商品資訊更新, 如同服務推送
         */
        public void UpdateInstrumentInfo()
        {
            OnInstrumentInfoUpdate?.Invoke();
        }

        /**
         * 商品檢索更新, 如同服務推送
         */
        public void UpdateSymbolLookup()
        {
            OnSymbolLookupUpdate?.Invoke();
        }

        public string GetInstrumentInfo(string key, string symbol)
        {
            Dictionary<string, string> fields;
            string value;
            if (dict_instrumentInfo.TryGetValue(symbol, out fields) && fields.TryGetValue(key, out value))
            {
                return value;
            }
            return "";
        }

        public string GetSymbolName(string symbol)
        {
            string value;
            return dict_symbolName.TryGetValue(symbol, out value) ? value : "";
        }

        public string GetExpirationDate(string symbol)
        {
            string value;
            return dict_expirationDate.TryGetValue(symbol, out value) ? value : "";
        }

        public string GetCurrencyExchangeRate(string currency)
        {
            string value;
            return dict_currency_rate.TryGetValue(currency, out value) ? value : "";
        }

        /**
         * 商品檢索: 代碼或名稱含關鍵字的商品, 以 '|' 串接. 本替身不分檢索類型
         */
        public string SymbolLookup(int LookupType, string Keyword)
        {
            IEnumerable<string> symbols = dict_instrumentInfo.Keys.Union(dict_symbolName.Keys);
            return string.Join("|", symbols.Where(s => s.IndexOf(Keyword, StringComparison.OrdinalIgnoreCase) >= 0 || GetSymbolName(s).IndexOf(Keyword, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        /**
         * 1 是節假日, 0 不是, -1 沒有該商品的行事曆
         */
        public int isHoliday(string date, string symbol)
        {
            HashSet<string> dates;
            if (!dict_holiday.TryGetValue(symbol, out dates))
            {
                return -1;
            }
            return dates.Contains(date) ? 1 : 0;
        }

        public void TopicPublish(string topic, int type, string data, ref object customValue)
        {
            Published.Add(new object[] { topic, type, data });
        }
    }
}
