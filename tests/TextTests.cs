/*
 * Checks text lookups for codes, broker error messages, spread order legs and type codes, input
 * validation, RSA helpers and price change coloring. Most results come from Func.Resources keys
 * built from a prefix and the code. A missing key gives either an empty string or a fallback built
 * from the code.
 */
using I4Framework;
using System.IO;
using TCoreAPI;
using TCTradeWrapperAPILib;
using Xunit;

/**
 * 代碼文字, 錯誤訊息, 價差下單, 輸入檢查, RSA, 漲跌顏色
 */
public class TextTests
{
    [Fact]
    public void CodeTextsComeFromTheResources()
    {
        // Each key is a prefix plus "k" and the code, so these entries feed the asserts below.
        Func.Resources["OrderError.k-5"] = "No money";
        Func.Resources["TCoreAPI.k1"] = "Filled";
        Func.Resources["OrderType.k2"] = "Limit";
        Func.Resources["OrderType.Chinese.k2"] = "限價";
        Func.Resources["TCoreAPI.TIF.k3"] = "IOC";
        Func.Resources["TCoreAPI.Report.ErrorCode.k-3"] = "Rejected";

        Assert.Equal("No money", Util.GetNewOrderErrorMsg(-5));
        // A missing negative order error gives "Unknow Error(code)". A positive code gives "", as
        // does an unknown TIF.
        Assert.Equal("Unknow Error(-9)", Util.GetNewOrderErrorMsg(-9));
        Assert.Equal("", Util.GetNewOrderErrorMsg(5));
        Assert.Equal("Filled", Util.GetExecTypeText(1));
        Assert.Equal("Limit", Util.GetOrderTypeText(2));
        Assert.Equal("限價", Util.GetOrderTypeTextChinese(2));
        Assert.Equal("IOC", Util.GetTimeInForceText(3));
        Assert.Equal("Rejected", Util.GetErrorCodeString("-3"));
        Assert.Equal("", Util.GetTimeInForceText(99));
    }

    [Fact]
    public void ExecTypeTextToErrorMessageUsesTheBrokerTableThenTheResources()
    {
        Prop.AppManagerPath = Host.TempFolder();
        // ErrCode.ini holds one section per broker. Keys are the codes in parentheses, so text
        // after the first "=" (Qty=0) is kept.
        File.WriteAllText(Prop.AppManagerPath + "ErrCode.ini", "[BRK1]\n100=Price out of range\n101=Qty=0\n");
        Func.Resources["TCoreAPI.Report.ErrorCode.k-4"] = "Session closed";

        // For BRK1 and code 100, the table text replaces the whole input. For an unknown code,
        // text after the code keeps "(200)raw", and without it the input comes back unchanged.
        Assert.Equal("Price out of range", Util.ExecTypeTextToErrorMessage("ERRCODE_BRK1(100)raw", 0));
        Assert.Equal("Qty=0", Util.ExecTypeTextToErrorMessage("ERRCODE_BRK1(101)", 0));
        Assert.Equal("(200)raw", Util.ExecTypeTextToErrorMessage("ERRCODE_BRK1(200)raw", 0));
        Assert.Equal("ERRCODE_BRK1(200)", Util.ExecTypeTextToErrorMessage("ERRCODE_BRK1(200)", 0));
        // An unknown broker section leaves the input unchanged. Input with no parenthesised code
        // gives "".
        Assert.Equal("ERRCODE_BRK2(100)raw", Util.ExecTypeTextToErrorMessage("ERRCODE_BRK2(100)raw", 0));
        Assert.Equal("", Util.ExecTypeTextToErrorMessage("ERRCODE_BRK1", 0));
        // Without the ERRCODE form, the bracket text is used. A code found in resources gives its
        // text plus the code, an unknown code gives the bracket content, and no bracket gives "".
        Assert.Equal("Session closed(-4)", Util.ExecTypeTextToErrorMessage("Rejected [closed]", -4));
        Assert.Equal("closed", Util.ExecTypeTextToErrorMessage("Rejected [closed]", -777));
        Assert.Equal("", Util.ExecTypeTextToErrorMessage("Rejected", 0));
    }

    [Fact]
    public void SpreadOrderLegsSidesAndTypeCodes()
    {
        // An F2 order with side 2 gives both legs side 2. The O2 order with side 3 gets sides 0
        // and 0.
        NOPFutOpt futopt = Util.FillSpreadOrderSymbolSide(new NOPFutOpt { Symbol = "TC.F2.CME.T1.202403^T1.202406", Side = 2 });
        NOPFutOpt other = Util.FillSpreadOrderSymbolSide(new NOPFutOpt { Symbol = "TC.O2.CME.T1.202403^T1.202406", Side = 3 });

        Assert.Equal("TC.F.CME.T1.202403", futopt.SymbolA);
        Assert.Equal("TC.F.CME.T1.202406", futopt.SymbolB);
        Assert.Equal(new[] { 2, 2 }, new[] { futopt.Side1, futopt.Side2 });
        Assert.Equal("TC.O.CME.T1.202403", other.SymbolA);
        Assert.Equal(new[] { 0, 0 }, new[] { other.Side1, other.Side2 });
        // Type codes map differently by exchange. A code with no mapping comes back as its number
        // in text.
        Assert.Equal("PS", Util.ConvertSpreadType("TC.F2.CME.T1", 1));
        Assert.Equal("SPD", Util.ConvertSpreadType("TC.F2.CZCE.T1", 2));
        Assert.Equal("SP", Util.ConvertSpreadType("TC.F2.DCE.T1", 2));
        Assert.Equal("2", Util.ConvertSpreadType("TC.F2.CME.T1", 2));
        Assert.Equal("IPS", Util.ConvertSpreadType("TC.F2.CZCE.T1", 7));
        Assert.Equal("SPC", Util.ConvertSpreadType("TC.F2.DCE.T1", 7));
        Assert.Equal("DS", Util.ConvertSpreadType("TC.F2.CME.T1", 8));
        Assert.Equal("99", Util.ConvertSpreadType("TC.F2.CME.T1", 99));
    }

    [Fact]
    public void InputChecksAndNormalize()
    {
        // Num accepts a sign and a decimal point but not an exponent. PosNum rejects a sign, and
        // PosInt rejects a decimal point.
        Assert.True(Util.IsTextAllowed_Num("-12.5"));
        Assert.False(Util.IsTextAllowed_Num("1e5"));
        Assert.True(Util.IsTextAllowed_PosNum("12.5"));
        Assert.False(Util.IsTextAllowed_PosNum("-12.5"));
        Assert.True(Util.IsTextAllowed_PosInt("125"));
        Assert.False(Util.IsTextAllowed_PosInt("12.5"));
        // Normalize drops trailing zeros, so 1.2500 prints "1.25".
        Assert.Equal("1.25", 1.2500m.Normalize().ToString());
    }

    [Fact]
    public void RsaKeyIsWithheldSoBothDirectionsReturnEmpty()
    {
        // Both directions return an empty string.
        Assert.Equal("", Util.RSAEncrypt("secret"));
        Assert.Equal("", Util.RSADecrypt("c2VjcmV0"));
    }

    [Fact]
    public void PriceChangeTextAndColor()
    {
        string change = "";
        int color = 0;

        // The change text is the new price from the first character that differs. "101.25" and
        // "101.30" differ at the 3, giving "30" with color 1 for a rise.
        Util.GetPriceChangeStringAndColor("101.25", "101.30", ref change, ref color);
        Assert.Equal(new object[] { "30", 1 }, new object[] { change, color });
        // The prices differ at the first character, so the whole new price is shown, with color 2
        // for a fall.
        Util.GetPriceChangeStringAndColor("101.30", "99.5", ref change, ref color);
        Assert.Equal(new object[] { "99.5", 2 }, new object[] { change, color });
        change = "stale";
        // Equal prices overwrite "stale" with "" and set color -1. A "-" previous price gives ""
        // and color 0.
        Util.GetPriceChangeStringAndColor("99.5", "99.5", ref change, ref color);
        Assert.Equal(new object[] { "", -1 }, new object[] { change, color });
        Util.GetPriceChangeStringAndColor("-", "99.5", ref change, ref color);
        Assert.Equal(new object[] { "", 0 }, new object[] { change, color });
    }
}
