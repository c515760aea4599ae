/*
 * Checks Util's instrument helpers against quote data that each test loads through Host.Quote,
 * which also installs it in Util. The tests cover field reading and defaults, tick bands, mid
 * price, names, expiry, lookup, exchange rates and holidays, including which answers Util caches.
 */
using System.Collections.Generic;
using TCoreAPI;
using TCQuoteWrapperAPILib;
using Xunit;

/**
 * 商品資訊, 跳動點, 中間價, 檢索, 匯率, 節假日
 */
public class InstrumentTests
{
    [Fact]
    public void InstrumentInfoReadsFieldsBandsHoursAndMatrix()
    {
        // By the assertions, field 2 holds tick bands as price:size pairs, field 3 the trading
        // sessions and field 6 the point value.
        Host.Quote(
            "TC.F.I1.AA.202403", "2", "0:0.01;10:0.05;",
            "TC.F.I1.AA.202403", "3", "08:45~13:45;17:00",
            "TC.F.I1.AA.202403", "6", "50",
            "TC.F.I1.AA.202403", "OrderTypeMatrix", "[{\"BeginHHmm\":\"0000\",\"EndHHmm\":\"0845\",\"LIMIT\":\"1\",\"MARKET\":\"1\"},{\"BeginHHmm\":\"0845\",\"EndHHmm\":\"1345\",\"LIMIT\":\"1\",\"MARKET\":\"0\"}]",
            "TC.F.I1.AA.202403", "Underlying", "TC.S.I1.AA",
            "TC.F.I1.AA.202403", "Underlying.F", "TC.F.I1.AA.HOT",
            "TC.F.I1.AA.202403", "Custom", "x",
            "TC.F.I1.BB.202403", "3", "15:00~05:00;20:00~24:00");

        Util.InstrumentInfo info = Util.GetInstrumentInfo("TC.F.I1.AA.202403");

        Assert.Equal("0.01", info.TickSize);
        Assert.Equal(2, info.TickSizeList.Count);
        Assert.Equal(10m, info.TickSizeList[1].price);
        Assert.Equal(0.05m, info.TickSizeList[1].value);
        // 08:45~13:45 gives 5 hours and the lone 17:00 adds nothing. For BB, 15:00~05:00 wraps
        // past midnight for 14 hours, and 20:00~24:00 adds 4, totalling 18.
        Assert.Equal(5.0, info.TotalTradableHour);
        Assert.Equal(18.0, Util.GetInstrumentInfo("TC.F.I1.BB.202403").TotalTradableHour);
        Assert.Equal("0845", info.OrderTypeMatrix["BeginHHmm"]);
        Assert.Equal("0", info.OrderTypeMatrix["MARKET"]);
        Assert.Equal("50", info.PointValue);
        Assert.Equal("1", info.Numerator);
        Assert.Equal("1", info.Denominator);
        Assert.Equal("TC.S.I1.AA", Util.GetUnderlying("TC.F.I1.AA.202403"));
        Assert.Equal("TC.F.I1.AA.HOT", Util.GetUnderlying_F("TC.F.I1.AA.202403"));
        Assert.Equal("x", info.GetItemData("Custom", "TC.F.I1.AA.202403"));
        Assert.Equal("x", Util.GetSingleInstrumentInfo("Custom", "TC.F.I1.AA.202403"));
    }

    [Fact]
    public void InstrumentInfoDefaultsWhenTheServiceHasNoValue()
    {
        Host.Quote("TC.F.I2.AA.202403", "2", "5", "TC.S.SSE.600000", "6", "0");

        Util.InstrumentInfo info = Util.GetInstrumentInfo("TC.F.I2.AA.202403");
        Util.InstrumentInfo sse = Util.GetInstrumentInfo("TC.S.SSE.600000");

        // With no session field the total is 24 hours. A missing or zero point value gives 1, a
        // single tick size becomes one band, and the SSE stock with no tick field gets 0.001.
        Assert.Equal(24.0, info.TotalTradableHour);
        Assert.Equal("1", info.PointValue);
        Assert.Equal(5m, Assert.Single(info.TickSizeList).value);
        Assert.Equal("1", sse.PointValue);
        Assert.Equal("0.001", sse.TickSize);
    }

    [Fact]
    public void JsonParamRemapsKeysAndTheCacheKeepsTheFirstEntry()
    {
        Host.Quote(
            "TC.F.I3.AA.202403", "2", "0.5",
            "TC.F.I3.AA.202403", "TickSizeX", "[{\"p\":\"0\",\"v\":\"0.1\"},{\"p\":\"100\",\"v\":\"bad\"}]",
            "TC.F.I3.BB.202403", "2", "0.5");

        // The JSON parameter reads field TickSizeX in place of 2, and the band value "bad" parses
        // as 0.
        Util.InstrumentInfo remapped = Util.GetInstrumentInfo("TC.F.I3.AA.202403", "{\"2\":\"TickSizeX\"}");
        Util.GetInstrumentInfo("TC.F.I3.BB.202403");
        // The plain call already cached BB by symbol, so the remapped call still returns its field
        // 2 value, 0.5.
        Util.InstrumentInfo cached = Util.GetInstrumentInfo("TC.F.I3.BB.202403", "{\"2\":\"TickSizeX\"}");

        Assert.Equal("0.1", remapped.TickSize);
        Assert.Equal(new[] { 0.1m, 0m }, new[] { remapped.TickSizeList[0].value, remapped.TickSizeList[1].value });
        Assert.Equal("0.5", cached.TickSize);
    }

    [Fact]
    public void TickSizeAtAPriceAndPriceByTicksFollowTheBands()
    {
        Host.Quote("TC.F.I4.AA.202403", "2", "[{\"p\":\"0\",\"v\":\"0.01\"},{\"p\":\"10\",\"v\":\"0.05\"}]");

        // A band starts above its price, so 10 still uses 0.01 and 12 uses 0.05. A price of 0
        // falls in no band and gives 0.
        Assert.Equal(0.05m, Util.GetPriceTickSize("TC.F.I4.AA.202403", 12m));
        Assert.Equal(0.01m, Util.GetPriceTickSize("TC.F.I4.AA.202403", 10m));
        Assert.Equal(0m, Util.GetPriceTickSize("TC.F.I4.AA.202403", 0m));
        // The pair holds the tick below and the tick above the price.
        Assert.Equal(new List<decimal> { 0.01m, 0.05m }, Util.GetPriceTickSize2("TC.F.I4.AA.202403", 10m));
        Assert.Equal(new List<decimal> { 0.05m, 0.05m }, Util.GetPriceTickSize2("TC.F.I4.AA.202403", 11m));
        // Each step uses the tick at the current price: 9.99 + 0.01 = 10.00, then + 0.05 = 10.05.
        // Going down, 10.05 − 0.05 = 10.00, then 10.00 − 0.01 = 9.99.
        Assert.Equal(10.05m, Util.GetPriceByTick("TC.F.I4.AA.202403", 9.99m, 2));
        Assert.Equal(9.99m, Util.GetPriceByTick("TC.F.I4.AA.202403", 10.05m, -2));
        Assert.Equal(9.99m, Util.GetPriceByTick("TC.F.I4.AA.202403", 9.99m, 0));
    }

    [Fact]
    public void MidPriceSnapsToTheTickNearerTheLastTrade()
    {
        Host.Quote("TC.F.I5.AA.202403", "2", "0.01", "TC.F.I5.BB.202403", "2", "");

        // The mid 10.025 lies between ticks 10.02 and 10.03 and snaps to 10.03, nearer the last
        // 10.03; a mid of exactly 10.02 is kept.
        Assert.Equal("10.03", Util.CalcMidPrice("TC.F.I5.AA.202403", "10.00", "10.05", "10.03"));
        Assert.Equal("10.02", Util.CalcMidPrice("TC.F.I5.AA.202403", "10.00", "10.04", "10.00"));
        // At a scale of 10^10 these are 10.00, 10.05 and last 10.02, so the mid 10.025 now snaps
        // to 10.02.
        Assert.Equal(100200000000L, Util.CalcMidPrice("TC.F.I5.AA.202403", 100000000000L, 100500000000L, 100200000000L));
        // A "-" price or an empty tick size gives "-", and long.MinValue passes through the long
        // overload.
        Assert.Equal("-", Util.CalcMidPrice("TC.F.I5.AA.202403", "-", "10.05", "10.03"));
        Assert.Equal("-", Util.CalcMidPrice("TC.F.I5.BB.202403", "10.00", "10.05", "10.03"));
        Assert.Equal(long.MinValue, Util.CalcMidPrice("TC.F.I5.AA.202403", long.MinValue, 100500000000L, 100200000000L));
    }

    [Fact]
    public void SymbolNameAndExpirationDateAreCachedOnlyWhenFound()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote();
        quoteAPI.SetSymbolName("TC.F.I6.AA.202403", "AA March");

        // A found name is cached, so the later rename is not seen. An empty expiry is not cached,
        // so the date set later is returned.
        Assert.Equal("AA March", Util.GetSymbolName("TC.F.I6.AA.202403"));
        Assert.Equal("", Util.GetExpirationDate("TC.F.I6.AA.202403"));
        quoteAPI.SetExpirationDate("TC.F.I6.AA.202403", "20240320");
        quoteAPI.SetSymbolName("TC.F.I6.AA.202403", "renamed");
        Assert.Equal("20240320", Util.GetExpirationDate("TC.F.I6.AA.202403"));
        Assert.Equal("AA March", Util.GetSymbolName("TC.F.I6.AA.202403"));
    }

    [Fact]
    public void SymbolLookupSplitsTheServiceAnswer()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote();
        quoteAPI.SetSymbolName("TC.F.I7.LOOK.202403", "Look March");
        quoteAPI.SetSymbolName("TC.F.I7.LOOK.202406", "Look June");

        Assert.Equal(new List<string> { "TC.F.I7.LOOK.202403", "TC.F.I7.LOOK.202406" }, Util.SymbolLookup(0, "I7.LOOK"));
        // No match gives an empty list, not one empty entry.
        Assert.Empty(Util.SymbolLookup(0, "NOTHING"));
    }

    [Fact]
    public void CurrencyExchangeRateComesFromTheService()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote();
        quoteAPI.SetCurrencyExchangeRate("I8USD", "31.5");

        Assert.Equal("31.5", Util.GetCurrencyExchangeRate("I8USD"));
    }

    [Fact]
    public void HolidayAnswersAreCachedOnlyWhenDefinite()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote();
        quoteAPI.AddHoliday("TC.F.I9.AA.202403", "20240101");

        // Answers of 1 and 0 are cached, while -1 (unknown calendar or empty date) is not. After
        // the later holiday additions, BB turns to 1 but AA's 20240102 stays 0.
        Assert.Equal(1, Util.IsHoliday("20240101", "TC.F.I9.AA.202403"));
        Assert.Equal(0, Util.IsHoliday("20240102", "TC.F.I9.AA.202403"));
        Assert.Equal(-1, Util.IsHoliday("20240101", "TC.F.I9.BB.202403"));
        Assert.Equal(-1, Util.IsHoliday("", "TC.F.I9.AA.202403"));
        quoteAPI.AddHoliday("TC.F.I9.BB.202403", "20240101");
        quoteAPI.AddHoliday("TC.F.I9.AA.202403", "20240102");
        Assert.Equal(1, Util.IsHoliday("20240101", "TC.F.I9.BB.202403"));
        Assert.Equal(0, Util.IsHoliday("20240102", "TC.F.I9.AA.202403"));
    }
}
