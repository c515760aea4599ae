/*
 * Checks how Util caches instrument info, exchange rates and symbol names read from the quote API,
 * and which events refresh them. Reset clears the first two kinds but keeps names.
 * UpdateInstrumentInfo refreshes ticks. When no API has been handed to Util, lookups go to
 * ConnectChecker's shared connection, and only while it is marked connected.
 */
using I4Framework;
using TCoreAPI;
using TCoreService;
using TCQuoteWrapperAPILib;
using Xunit;

/**
 * Quote 事件與共用連線
 */
public class QuoteEventTests
{
    [Fact]
    public void ResetDropsInstrumentInfoAndRatesButKeepsNames()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote("TC.F.E1.AA.202403", "2", "1");
        quoteAPI.SetCurrencyExchangeRate("E1USD", "30");
        quoteAPI.SetSymbolName("TC.F.E1.AA.202403", "AA");
        Util.GetInstrumentInfo("TC.F.E1.AA.202403");
        Util.GetCurrencyExchangeRate("E1USD");
        Util.GetSymbolName("TC.F.E1.AA.202403");
        quoteAPI.SetInstrumentInfo("TC.F.E1.AA.202403", "2", "0.5");
        quoteAPI.SetCurrencyExchangeRate("E1USD", "31");
        quoteAPI.SetSymbolName("TC.F.E1.AA.202403", "BB");
        Assert.Equal("1", Util.GetInstrumentInfo("TC.F.E1.AA.202403").TickSize);
        Assert.Equal("30", Util.GetCurrencyExchangeRate("E1USD"));

        // After Reset, the new tick and rate are read. The name stays "AA" although it was set to
        // "BB".
        quoteAPI.Reset();

        Assert.Equal("0.5", Util.GetInstrumentInfo("TC.F.E1.AA.202403").TickSize);
        Assert.Equal("31", Util.GetCurrencyExchangeRate("E1USD"));
        Assert.Equal("AA", Util.GetSymbolName("TC.F.E1.AA.202403"));
    }

    [Fact]
    public void InstrumentUpdateBringsTheNewTickSize()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote("TC.F.E2.AA.202403", "2", "1");
        // With tick 1, one tick above 10 is 11. After tick 0.5 arrives it is 10.5.
        Assert.Equal(11m, Util.GetPriceByTick("TC.F.E2.AA.202403", 10m, 1));
        quoteAPI.SetInstrumentInfo("TC.F.E2.AA.202403", "2", "0.5");

        quoteAPI.UpdateInstrumentInfo();

        Assert.Equal(10.5m, Util.GetPriceByTick("TC.F.E2.AA.202403", 10m, 1));
    }

    [Fact]
    public void LookupUpdateIsForwardedAsApplyUpdateOnlyFromTheHandedApi()
    {
        TCQuoteAPIEx replaced = Host.Quote();
        Util.QuoteAPI = replaced;
        TCQuoteAPIEx quoteAPI = Host.Quote();
        // Clearing first means only messages caused by the two updates below are counted.
        Func.SentMessages.Clear();

        replaced.UpdateSymbolLookup();
        quoteAPI.UpdateSymbolLookup();

        // Only one of the two lookup updates is forwarded, as an ApplyUpdate message with the
        // event name at index 3.
        object[] message = Assert.Single(Func.SentMessages);
        Assert.Equal(Define.MessageType.ApplyUpdate, message[1]);
        Assert.Equal("TCoreAPI_OnSymbolLookupUpdate", message[3]);
    }

    [Fact]
    public void WithoutAHandedApiUtilAnswersThroughTheSharedConnectionWhileConnected()
    {
        TCQuoteAPIEx shared = new TCQuoteAPIEx();
        shared.SetSymbolName("TC.F.E4.AA.202403", "Shared AA");
        shared.SetExpirationDate("TC.F.E4.BB.202403", "20240320");
        shared.SetInstrumentInfo("TC.F.E4.AA.202403", "2", "0.25");
        // With no handed API, Util answers from ConnectChecker.QuoteAPI. The finally block resets
        // it so that other tests are unaffected.
        Util.QuoteAPI = null;
        ConnectChecker.QuoteAPI = shared;
        try
        {
            ConnectChecker.QuoteAPI_connected = true;
            Assert.Equal("Shared AA", Util.GetSymbolName("TC.F.E4.AA.202403"));
            Assert.Equal("0.25", Util.GetInstrumentInfo("TC.F.E4.AA.202403").TickSize);

            // While disconnected, both lookups return an empty string even though the shared API
            // holds the values.
            ConnectChecker.QuoteAPI_connected = false;
            Assert.Equal("", Util.GetExpirationDate("TC.F.E4.BB.202403"));
            Assert.Equal("", Util.GetSingleInstrumentInfo("2", "TC.F.E4.AA.202403"));
        }
        finally
        {
            ConnectChecker.QuoteAPI = null;
            ConnectChecker.QuoteAPI_connected = false;
        }
    }
}
