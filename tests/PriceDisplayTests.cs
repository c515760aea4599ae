/*
 * Converts between integer trade prices and display text. The asserted pairs show a trade value is
 * the price times 10^10, so 12345000000000 shows as 1234.5. The number of decimals comes from the
 * seeded tick size, and a fraction field switches the display to n/32 form. ConvertToTrade reads
 * display text back into the same integer scale.
 */
using I4Framework;
using TCoreAPI;
using TCQuoteWrapperAPILib;
using Xunit;

/**
 * 價格顯示與轉回
 */
public class PriceDisplayTests
{
    [Fact]
    public void FractionShownAndReadBack()
    {
        // Seeds P1 with tick size (field 2) 0.015625 and field 5 set to 32, which is the
        // denominator the display shows.
        Host.Quote("TC.F.CBOT.P1.202403", "2", "0.015625", "TC.F.CBOT.P1.202403", "5", "32");

        // 1015625000000 is 101.5625. Its fraction 0.5625 × 32 = 18, which gives "101 18/32". A
        // whole price still prints "0/32".
        Assert.Equal("101 18/32", Util.ConvertToDisplay("TC.F.CBOT.P1.202403", 1015625000000L));
        Assert.Equal("101 18/32", Util.ConvertToDisplay2("TC.F.CBOT.P1.202403", 1015625000000L));
        Assert.Equal("101 0/32", Util.ConvertToDisplay("TC.F.CBOT.P1.202403", 1010000000000L));
        Assert.Equal(1015625000000L, Util.ConvertToTrade("TC.F.CBOT.P1.202403", "101 18/32"));
        // A whole number with no fraction parses to the whole price. Text with a doubled space
        // fails to parse and gives 0.
        Assert.Equal(1010000000000L, Util.ConvertToTrade("TC.F.CBOT.P1.202403", "101"));
        Assert.Equal(0L, Util.ConvertToTrade("TC.F.CBOT.P1.202403", "101  18/32"));
    }

    [Fact]
    public void DecimalsFollowTheTickSize()
    {
        Host.Quote("TC.F.TWF.P2.202403", "2", "0.25", "TC.S.TWSE.P2V", "2", "0.01");

        // ConvertToDisplay trims trailing zeros. ConvertToDisplay2 pads to the two decimals of
        // tick 0.25. Passing false drops the padding, and passing 3 forces three decimals.
        Assert.Equal("1234.5", Util.ConvertToDisplay("TC.F.TWF.P2.202403", 12345000000000L));
        Assert.Equal("1234.50", Util.ConvertToDisplay2("TC.F.TWF.P2.202403", 12345000000000L));
        Assert.Equal("1234.5", Util.ConvertToDisplay2("TC.F.TWF.P2.202403", 12345000000000L, false));
        Assert.Equal("1234.500", Util.ConvertToDisplay2("TC.F.TWF.P2.202403", 12345000000000L, true, 3));
        // The stock symbol shows 1234.5 as "1235". The text "-" parses to 0.
        Assert.Equal("1235", Util.ConvertToDisplay("TC.S.TWSE.P2V", 12345000000000L));
        Assert.Equal(12345000000000L, Util.ConvertToTrade("TC.F.TWF.P2.202403", "1234.5"));
        Assert.Equal(0L, Util.ConvertToTrade("TC.F.TWF.P2.202403", "-"));
    }

    [Fact]
    public void PriceShownBeforeTheInstrumentInfoIsRoundedOnceItArrives()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote();
        // Before any instrument info arrives, the price shows at full precision. Tick 0.5 has one
        // decimal, so after the update 1234.567 shows as 1234.6.
        Assert.Equal("1234.567", Util.ConvertToDisplay("TC.F.TWF.P6.202403", 12345670000000L));
        quoteAPI.SetInstrumentInfo("TC.F.TWF.P6.202403", "2", "0.5");

        // Util keeps the instrument info it read earlier until this update event fires, as
        // QuoteEventTests also shows.
        quoteAPI.UpdateInstrumentInfo();

        Assert.Equal("1234.6", Util.ConvertToDisplay("TC.F.TWF.P6.202403", 12345670000000L));
    }

    [Fact]
    public void FuturesWithoutMonthTakeDecimalsFromTheUnderlyingTickSize()
    {
        // This symbol has no month and a tick of 1, yet the underlying tick 0.001 supplies three
        // decimals: 12345000000 is 1.2345, shown as "1.235".
        Host.Quote("TC.F.TWF.P3", "2", "1", "TC.F.TWF.P3", "TickSize.Underlying", "0.001");

        Assert.Equal("1.235", Util.ConvertToDisplay("TC.F.TWF.P3", 12345000000L));
    }

    [Fact]
    public void NumeratorScalesThePriceWhenTheDenominatorIsOne()
    {
        // With tick 0.0001 and field 4 set to 100, the value 1.2345 (12345000000) is shown ×100 as
        // 123.45. ConvertToTrade divides it back.
        Host.Quote("TC.F.CME.P4.202403", "2", "0.0001", "TC.F.CME.P4.202403", "4", "100");

        Assert.Equal("123.45", Util.ConvertToDisplay("TC.F.CME.P4.202403", 12345000000L));
        Assert.Equal("123.45", Util.ConvertToDisplay2("TC.F.CME.P4.202403", 12345000000L));
        Assert.Equal(12345000000L, Util.ConvertToTrade("TC.F.CME.P4.202403", "123.45"));
    }

    [Fact]
    public void MarketZeroAndMissingPrices()
    {
        Func.Resources["TCoreAPI.k001"] = "MKT";
        Host.Quote("TC.F.TWF.P5.202403", "2", "1");

        // ±9999999990000000 shows as the k001 resource text. Zero shows as "0", and long.MinValue
        // as "-".
        Assert.Equal("MKT", Util.ConvertToDisplay("TC.F.TWF.P5.202403", 9999999990000000L));
        Assert.Equal("MKT", Util.ConvertToDisplay2("TC.F.TWF.P5.202403", -9999999990000000L));
        Assert.Equal("0", Util.ConvertToDisplay("TC.F.TWF.P5.202403", 0L));
        Assert.Equal("-", Util.ConvertToDisplay("TC.F.TWF.P5.202403", long.MinValue));
        Assert.Equal("-", Util.ConvertToDisplay2("TC.F.TWF.P5.202403", long.MinValue));
    }
}
