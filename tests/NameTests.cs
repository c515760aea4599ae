/*
 * Checks how dot-separated symbol strings become display names, spread names and leg symbols. Each
 * test first writes the resource texts and quote fields that Util reads while building a name,
 * then checks the strings it returns. Segments such as the month, the side and the strike are
 * rearranged or relabelled depending on which Util method is called and on quote fields such as
 * SetPRIADJ.
 */
using I4Framework;
using TCoreAPI;
using TCQuoteWrapperAPILib;
using Xunit;

/**
 * 商品顯示名稱, 價差商品名稱與腳
 */
public class NameTests
{
    [Fact]
    public void ProductShowNamesFromSymbolSegments()
    {
        // The option side words come from these resource entries: "C" maps to k03 and "P" to k02,
        // so the expected names end in "Call" or "Put".
        Func.Resources["TCoreAPI.ProductName.k03"] = "Call";
        Func.Resources["TCoreAPI.ProductName.k02"] = "Put";
        // SetPRIADJ "A" on the N1XOA option moves the trailing A from the product to the strike,
        // so the names below read N1XO and 18000A.
        Host.Quote("TC.O.TWF.N1XOA.202403.C.18000", "SetPRIADJ", "A");

        // A six-digit month such as 202403 is shortened to 2403. A non-numeric segment such as HOT
        // is kept as it is. A symbol with no month shows only the product, and a stock shows only
        // its code.
        Assert.Equal("N1 2403", Util.GetProductShowName("TC.F.CME.N1.202403"));
        Assert.Equal("N1 HOT", Util.GetProductShowName("TC.F.CME.N1.HOT"));
        Assert.Equal("N1", Util.GetProductShowName("TC.F.CME.N1"));
        Assert.Equal("2330", Util.GetProductShowName("TC.S.TWSE.2330"));
        // The same option in three layouts: product, month, strike and side word; product, month
        // and side letter before the strike; or strike-side, month, product.
        Assert.Equal("N1XO 2403 18000A Call", Util.GetProductShowName("TC.O.TWF.N1XOA.202403.C.18000"));
        Assert.Equal("N1XO 2403 C18000A", Util.GetProductShowName2("TC.O.TWF.N1XOA.202403.C.18000"));
        Assert.Equal("18000A-C 2403 N1XO", Util.GetProductShowName3("TC.O.TWF.N1XOA.202403.C.18000"));
        // With an empty SetPRIADJ the strike 2.5 is left unchanged. A symbol with no side or
        // strike segment comes back whole, untouched.
        Assert.Equal("N1 2403 2.5 Put", Util.GetProductShowNameWithSetPRIADJ("TC.O.SSE.N1.202403.P.2.5", ""));
        Assert.Equal("TC.O.TWF.N1XO.202403", Util.GetProductShowNameWithSetPRIADJ("TC.O.TWF.N1XO.202403", ""));
    }

    [Fact]
    public void StockOptionNamedByItsInstrumentFieldWithTheStockOrderManager()
    {
        // Seeds both the Underlying and the Instrument field, so the expected name can be checked
        // against the Instrument text "N2 Call 2.5".
        Host.Quote(
            "TC.O.SSE.N2.202403.C.2.5", "Underlying", "TC.S.SSE.N2",
            "TC.O.SSE.N2.202403.C.2.5", "Instrument", "N2 Call 2.5");
        // The OrderManager_STK property makes the stock option take its Instrument field as its
        // name. It is removed in finally so that later tests get the default naming.
        Func.AppCommonProperties["OrderManager_STK"] = "1";
        try
        {
            Assert.Equal("N2 Call 2.5", Util.GetProductShowName("TC.O.SSE.N2.202403.C.2.5"));
        }
        finally
        {
            Func.AppCommonProperties.Remove("OrderManager_STK");
        }
    }

    [Fact]
    public void SpreadProductNamesFromLabelAndLegs()
    {
        Func.Resources["TCoreAPI.SpreadType.k1"] = "Calendar";
        Func.Resources["TCoreAPI.SpreadType.k1.SP2"] = "CME Calendar";
        TCQuoteAPIEx quoteAPI = Host.Quote();
        quoteAPI.SetSymbolName("TC.F.SP1.N3.202403", "N3 Mar");
        quoteAPI.SetSymbolName("TC.F.SP1.N3.202406", "N3 Jun");
        string product = "", productName = "";

        // With the flag "1" the spread label is put in front. product is built from the leg
        // segments (N3 2403), and productName from the names set with SetSymbolName (N3 Mar).
        Util.GetProductAndProductName("TC.F2.SP1.N3.202403^N3.202406", "TC.F.SP1.N3.202403", "TC.F.SP1.N3.202406", "1", "", ref product, ref productName);
        Assert.Equal("Calendar N3 2403 & N3 2406", product);
        Assert.Equal("Calendar N3 Mar & N3 Jun", productName);

        // With empty leg symbols, both outputs fall back to the raw leg text taken from the spread
        // symbol, for example N3.202403.
        Util.GetProductAndProductName("TC.F2.SP2.N3.202403^N3.202406", "", "", "1", "", ref product, ref productName);
        Assert.Equal("CME Calendar N3.202403 & N3.202406", product);
        Assert.Equal("CME Calendar N3.202403 & N3.202406", productName);

        // With the flag "0" the label is left off, and the legs are still joined by " & ".
        Util.GetProductAndProductName("TC.F2.SP1.N3.202403^N3.202406", "TC.F.SP1.N3.202403", "TC.F.SP1.N3.202406", "0", "", ref product, ref productName);
        Assert.Equal("N3 2403 & N3 2406", product);
        Assert.Equal("N3 Mar & N3 Jun", productName);
    }

    [Fact]
    public void SpreadLegsFromTheSymbol()
    {
        string symbolA = "", symbolB = "";
        // An F2 spread splits at ^ into two F legs. Both legs share the TC prefix and the
        // exchange.
        Util.GetSymbolAB("TC.F2.CME.N4.202403^N4.202406", ref symbolA, ref symbolB);
        Assert.Equal("TC.F.CME.N4.202403", symbolA);
        Assert.Equal("TC.F.CME.N4.202406", symbolB);

        symbolA = symbolB = "";
        // In an FO spread, the leg that has a side and a strike becomes an O symbol and the other
        // leg an F symbol. The legs keep their order in either arrangement.
        Util.GetSymbolAB("TC.FO.TWF.N4O.202403.C.18000^N4F.202403", ref symbolA, ref symbolB);
        Assert.Equal("TC.O.TWF.N4O.202403.C.18000", symbolA);
        Assert.Equal("TC.F.TWF.N4F.202403", symbolB);

        symbolA = symbolB = "";
        Util.GetSymbolAB("TC.FO.TWF.N4F.202403^N4O.202403.C.18000", ref symbolA, ref symbolB);
        Assert.Equal("TC.F.TWF.N4F.202403", symbolA);
        Assert.Equal("TC.O.TWF.N4O.202403.C.18000", symbolB);
    }
}
