/*
 * Runs a console demo as a host would: it sets the app ID and one resource, loads instrument
 * fields and names for three symbols into a quote object, and hands that object to Util. It then
 * prints Util's display name, a price converted to text and read back, mid price, tick stepping
 * and symbol lookup. Util.QuoteAPI must be set before any of these calls.
 */
using I4Framework;
using System;
using TCoreAPI;
using TCQuoteWrapperAPILib;

/**
 * 範例: 以 host 的身分設定 Prop, 資源與設定, 載入商品資訊到 Quote, 再交給 Util
 */
public static class Program
{
    public static void Main()
    {
        Prop.AppID = "Example";
        Func.Resources["TCoreAPI.k001"] = "Market";

        TCQuoteAPIEx quoteAPI = new TCQuoteAPIEx();
        quoteAPI.SetInstrumentInfo("TC.F.TWF.TXF.202403", "2", "1");
        quoteAPI.SetInstrumentInfo("TC.F.TWF.TXF.202403", "6", "200");
        quoteAPI.SetSymbolName("TC.F.TWF.TXF.202403", "TAIEX Futures 202403");
        quoteAPI.SetInstrumentInfo("TC.F.CBOT.ZN.202403", "2", "0.015625");
        quoteAPI.SetInstrumentInfo("TC.F.CBOT.ZN.202403", "5", "32");
        quoteAPI.SetInstrumentInfo("TC.F.CBOT.ZN.202403", "6", "1000");
        quoteAPI.SetSymbolName("TC.F.CBOT.ZN.202403", "10-Year T-Note 202403");
        quoteAPI.SetInstrumentInfo("TC.S.TWSE.2330", "2", "[{\"p\":\"0\",\"v\":\"0.5\"},{\"p\":\"500\",\"v\":\"1\"}]");
        Util.QuoteAPI = quoteAPI;

        Console.WriteLine("Display name:     " + Util.GetProductShowName("TC.F.CBOT.ZN.202403"));
        string display = Util.ConvertToDisplay("TC.F.CBOT.ZN.202403", 1015625000000L);
        Console.WriteLine("Price shown:      " + display);
        Console.WriteLine("Price read back:  " + Util.ConvertToTrade("TC.F.CBOT.ZN.202403", display));
        Console.WriteLine("Market price:     " + Util.ConvertToDisplay("TC.F.CBOT.ZN.202403", 9999999990000000L));
        // Under the band rule the tests expect, 499.5 steps 0.5 to 500, then 1 to 501.
        Console.WriteLine("499.5 + 2 ticks:  " + Util.GetPriceByTick("TC.S.TWSE.2330", 499.5m, 2));
        // The mid 101.5 lies between ticks 101 and 102 and should snap to 102, the tick nearer the
        // last trade.
        Console.WriteLine("Mid of 100/103:   " + Util.CalcMidPrice("TC.F.TWF.TXF.202403", "100", "103", "102"));
        Console.WriteLine("Lookup \"TXF\":     " + string.Join(", ", Util.SymbolLookup(0, "TXF")));
    }
}
