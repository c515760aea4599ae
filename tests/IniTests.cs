/*
 * Checks Util's INI helpers on files in fresh temp folders: writing and reading back, listing
 * sections, keys and pairs, and lookups that combine a default and a manual file for iceberg,
 * sliced and trade preference settings. Several tests reassign the static Prop.AppManagerPath.
 */
using I4Framework;
using System.IO;
using TCoreAPI;
using Xunit;

/**
 * INI 檔: 讀寫, 冰山單與分批設定, 交易偏好
 */
public class IniTests
{
    [Fact]
    public void IniWrittenThenReadBack()
    {
        string path = Host.TempFolder() + "test.ini";

        // A second write to the same key replaces the first, and the non-ASCII value must survive
        // the round trip.
        Assert.True(Util.WriteString("FUTURE12", "TC.F.TWF.TXF.HOT", "old", path));
        Assert.True(Util.WriteString("FUTURE12", "TC.F.TWF.TXF.HOT", "價格", path));
        Assert.True(Util.WriteString("OPTION", "QTY", "3", path));
        Assert.True(Util.WriteString("FUTURE12", "QTY", "1", path));

        Assert.Equal("價格", Util.ReadValue("FUTURE12", "TC.F.TWF.TXF.HOT", path));
        // Section and key names match regardless of case.
        Assert.Equal("1", Util.ReadString("future12", "qty", "", path));
        Assert.Equal("none", Util.ReadValue("OPTION", "PRICE", path, "none"));
        // Lists follow first-write order. A missing section or file gives null, not an empty
        // array.
        Assert.Equal(new[] { "FUTURE12", "OPTION" }, Util.ReadSections(path));
        Assert.Equal(new[] { "TC.F.TWF.TXF.HOT", "QTY" }, Util.ReadKeys("FUTURE12", path));
        Assert.Equal(new[] { "TC.F.TWF.TXF.HOT=價格", "QTY=1" }, Util.ReadKeyValuePairs("FUTURE12", path));
        Assert.Null(Util.ReadKeys("STOCK", path));
        Assert.Null(Util.ReadSections(path + ".missing"));
    }

    [Fact]
    public void IniListsLongerThanTheBufferAreReadWhole()
    {
        string path = Host.TempFolder() + "long.ini";
        // The 70000-character key exceeds Util's read buffer, so the list must still come back
        // whole.
        File.WriteAllText(path, "[A]\n" + new string('k', 70000) + "=1\nb=2\n");

        Assert.Equal(new[] { new string('k', 70000), "b" }, Util.ReadKeys("A", path));
    }

    [Fact]
    public void IcebergSettingPrecedence()
    {
        Prop.AppManagerPath = Host.TempFolder();
        // Expected precedence: the broker-account section for the exact symbol, then ALL for the
        // exact symbol, then an ALL product wildcard ending ".*", then FUTURE or OPTION by symbol
        // type.
        File.WriteAllText(Prop.AppManagerPath + "IcebergSetting_default.ini",
            "[B1-A1]\nTC.F.TWF.TXF.202403=account-exact\n" +
            "[ALL]\nTC.F.TWF.TXF.202403=all-exact\nTC.F.TWF.MXF.*=all-product\nFUTURE=all-future\nOPTION=all-option\n");

        Assert.Equal("account-exact", Util.GetIcebergSetting("B1", "A1", "TC.F.TWF.TXF.202403"));
        Assert.Equal("all-exact", Util.GetIcebergSetting("B2", "A2", "TC.F.TWF.TXF.202403"));
        Assert.Equal("all-product", Util.GetIcebergSetting("", "", "TC.F.TWF.MXF.202403"));
        Assert.Equal("all-future", Util.GetIcebergSetting("B2", "A2", "TC.F.TWF.ZZF.202403"));
        Assert.Equal("all-option", Util.GetIcebergSetting("B2", "A2", "TC.O.TWF.TXO.202403.C.18000"));
        // Once a broker-account section exists, a symbol missing from it gives "" instead of
        // falling back to ALL.
        Assert.Equal("", Util.GetIcebergSetting("B1", "A1", "TC.F.TWF.ZZF.202403"));

        // The manual file is checked first: its FUTURE overrides the default, while an OPTION it
        // lacks still comes from the default file.
        File.WriteAllText(Prop.AppManagerPath + "IcebergSetting.ini", "[ALL]\nFUTURE=manual-future\n");
        Assert.Equal("manual-future", Util.GetIcebergSetting("B2", "A2", "TC.F.TWF.ZZF.202403"));
        Assert.Equal("all-option", Util.GetIcebergSetting("B2", "A2", "TC.O.TWF.TXO.202403.C.18000"));
    }

    [Fact]
    public void SlicedSettingReadsItsOwnFiles()
    {
        Prop.AppManagerPath = Host.TempFolder();
        File.WriteAllText(Prop.AppManagerPath + "SlicedSetting_default.ini", "[ALL]\nFUTURE=sliced-default\nOPTION=sliced-option\n");
        File.WriteAllText(Prop.AppManagerPath + "SlicedSetting.ini", "[B1-A1]\nFUTURE=sliced-manual\n");

        // An option missing from the manual B1-A1 section falls back to the default file's ALL
        // section.
        Assert.Equal("sliced-manual", Util.GetSlicedSetting("B1", "A1", "TC.F.TWF.TXF.202403"));
        Assert.Equal("sliced-option", Util.GetSlicedSetting("B1", "A1", "TC.O.TWF.TXO.202403.C.18000"));
    }

    [Fact]
    public void TradePreferenceDefaultSectionThenManualKeys()
    {
        Prop.AppManagerPath = Host.TempFolder();
        File.WriteAllText(Prop.AppManagerPath + "TradePreference_default.ini",
            "[FUTURE]\nPRICE=LAST\nORDER_QTY=2\nCHANGE_QTY=x\nFLAT_TICK=1\n[OPTION]\nPRICE=BID\n");
        File.WriteAllText(Prop.AppManagerPath + "TradePreference.ini", "[FUTURE]\nORDER_QTY=5\n");

        Util.TradePreferenceInfo future = Util.GetTradePreferenceSetting("TC.F.TWF.TXF.202403");
        Util.TradePreferenceInfo option = Util.GetTradePreferenceSetting("TC.O.TWF.TXO.202403.C.18000");

        Assert.Equal("LAST", future.PRICE);
        Assert.Equal(5, future.ORDER_QTY);
        Assert.Equal(0, future.CHANGE_QTY);
        Assert.Equal("1", future.FLAT_TICK);
        Assert.Equal("BID", option.PRICE);
        Assert.Equal(0, option.ORDER_QTY);
    }
}
