/*
 * Checks Util against files a host installs: a SQLite symbol search database at a fixed machine
 * path, a bonds JSON file found through a registry value, and a comma-separated broker list. Each
 * test builds its data first and then asserts Util's answers. The bond test also restores the
 * registry and global data in a finally block.
 */
using I4Framework;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using TCoreAPI;
using Xunit;

/**
 * host 安裝的檔案: 商品搜尋資料庫, 債券, 券商名稱
 */
public class HostFileTests
{
    [Fact]
    public void SymbolSearchDatabase()
    {
        // Writes to the machine-wide path Util reads. Both tables are dropped and recreated from
        // SymbolSearch.sql beside the test binaries, so earlier contents are lost.
        using (SQLiteConnection con = new SQLiteConnection(@"Data Source=C:\ProgramData\TCore\API\DataBase\IceCream_AlgoUAT.db"))
        {
            con.Open();
            new SQLiteCommand("DROP TABLE IF EXISTS SymbolSearch; DROP TABLE IF EXISTS ContractList;", con).ExecuteNonQuery();
            new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymbolSearch.sql")), con).ExecuteNonQuery();
            // 999999 gets no ContractList category below, which is why the wildcard search over
            // All expects three results, not four.
            foreach (string[] row in new[] { new[] { "TC.S.SSE.600000", "600000", "SSE" }, new[] { "TC.S.SSE.510050", "510050", "SSE" }, new[] { "TC.S.SZSE.000001", "000001", "SZSE" }, new[] { "TC.S.SZSE.999999", "999999", "SZSE" } })
            {
                SQLiteCommand cmd = new SQLiteCommand("INSERT INTO SymbolSearch VALUES (@key, @code, 'n', 'e', @exchange, '5', '6', '7', '8', '9', '10', '11', '12')", con);
                cmd.Parameters.AddWithValue("@key", row[0]);
                cmd.Parameters.AddWithValue("@code", row[1]);
                cmd.Parameters.AddWithValue("@exchange", row[2]);
                cmd.ExecuteNonQuery();
            }
            // 510050 has two SYMBOL SEARCH categories; 000001 also has an OTHER category, which
            // the type dictionary is expected to ignore.
            foreach (string[] row in new[] { new[] { "TC.S.SSE.600000", "SYMBOL SEARCH.Stock.Main" }, new[] { "TC.S.SSE.510050", "SYMBOL SEARCH.Stock.ETF" }, new[] { "TC.S.SSE.510050", "SYMBOL SEARCH.基金.ETF" }, new[] { "TC.S.SZSE.000001", "SYMBOL SEARCH.Stock.Main" }, new[] { "TC.S.SZSE.000001", "OTHER.Stock.Main" } })
            {
                SQLiteCommand cmd = new SQLiteCommand("INSERT INTO ContractList (SymbolKey, Category) VALUES (@key, @category)", con);
                cmd.Parameters.AddWithValue("@key", row[0]);
                cmd.Parameters.AddWithValue("@category", row[1]);
                cmd.ExecuteNonQuery();
            }
        }

        // Search type 1 for "6000" expects only 600000, with its thirteen columns joined by
        // commas. An empty keyword gives an empty string.
        Assert.Equal("TC.S.SSE.600000,600000,n,e,SSE,5,6,7,8,9,10,11,12", Util.SymbolSearch(1, "6000", "", "All"));
        Assert.Equal("", Util.SymbolSearch(1, "", "", "All"));
        Assert.Equal(3, Util.SymbolSearch(0, "*", "", "All").Split('|').Length);
        // Types are joined with '~'; 510050 matches Fund through its second category.
        Assert.Equal("TC.S.SSE.510050", Util.SymbolSearch(0, "*", "", "Bond~Fund").Split(',')[0]);
        Assert.Equal("TC.S.SZSE.000001", Util.SymbolSearch(0, "*", "SZSE", "Stock").Split(',')[0]);
        Assert.Equal("TC.S.SSE.510050", Util.SymbolSearch(0, "*", "", "Stock", "ETF").Split(',')[0]);
        Assert.Equal("ETF", Util.GetCategory("Fund"));
        Assert.Equal("", Util.GetCategory("Futures"));
        Dictionary<string, string[]> types = Util.GetTypeDictionary();
        // A symbol's categories merge column by column with '|': types Stock and Fund, subtypes
        // ETF and ETF.
        Assert.Equal(new[] { "Stock|Fund", "ETF|ETF" }, types["TC.S.SSE.510050"]);
        Assert.Equal(new[] { "Stock", "Main" }, types["TC.S.SZSE.000001"]);
        Assert.Equal("SSE|SZSE", Util.GetExchangeList("Stock"));
        Assert.Equal("SSE|SZSE", Util.GetExchangeList("All"));
        Assert.Equal("", Util.GetExchangeList("Fund"));
    }

    [Fact]
    public void BondsTypeAndTradingUnitsFromBondsTxtOfTheSimulatedSession()
    {
        string folder = Host.TempFolder();
        Directory.CreateDirectory(folder + "ComShared");
        File.WriteAllText(folder + "TCore.exe", "");
        File.WriteAllText(folder + "ComShared/bonds.txt",
            "{\"TC.S.SSE.204\":{\"LongTradingUnit\":\"1000\",\"ShortTradingUnit\":\"10\",\"IsBondRepurchase\":\"1\"}," +
            "\"TC.S.SSE.019\":{\"LongTradingUnit\":\"100\",\"ShortTradingUnit\":\"x\"}}");
        string systemName = "TCoreAPITests" + Guid.NewGuid().ToString("N");
        // Util is expected to find the install folder through this value, under a key named after
        // the system name plus the session type, and then read ComShared/bonds.txt beside the
        // executable. A fresh GUID keeps runs apart. Writing under HKEY_LOCAL_MACHINE needs an
        // elevated process.
        Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\JALRELOR\" + systemName + "_SIM", "TCore", folder + "TCore.exe");
        Func.AppGlobalPermanentData["TCSystemName"] = systemName;
        Func.AppGlobalPermanentData["SessionType"] = "SIM";
        Host.Quote("TC.S.SSE.204007", "BUnit", "50", "TC.S.SSE.204007", "SUnit", "0");
        try
        {
            // bonds.txt keys act as prefixes. 204007 matches TC.S.SSE.204, whose IsBondRepurchase
            // 1 gives type 1; 019547 matches an entry without that field and gives 0; an unmatched
            // symbol gives "".
            Assert.Equal("1", Util.GetBondsType("TC.S.SSE.204007"));
            Assert.Equal("0", Util.GetBondsType("TC.S.SSE.019547"));
            Assert.Equal("", Util.GetBondsType("TC.S.SSE.600000"));
            // BUnit 50 from the quote wins over the file's 1000, while SUnit 0 falls back to the
            // file's 10. The unparsable short unit "x" reads as 0.
            Assert.Equal(50, Util.GetBondsLongTradingUnit("TC.S.SSE.204007"));
            Assert.Equal(10, Util.GetBondsShortTradingUnit("TC.S.SSE.204007"));
            Assert.Equal(100, Util.GetBondsLongTradingUnit("TC.S.SSE.019547"));
            Assert.Equal(0, Util.GetBondsShortTradingUnit("TC.S.SSE.019547"));
            Assert.Equal(0, Util.GetBondsLongTradingUnit("TC.S.SSE.600000"));
        }
        finally
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\JALRELOR\" + systemName + "_SIM");
            Func.AppGlobalPermanentData.Remove("TCSystemName");
            Func.AppGlobalPermanentData.Remove("SessionType");
        }
    }

    [Fact]
    public void BrokerNamesFromBrokerNameTxtBesideTheUsersRoot()
    {
        string folder = Host.TempFolder();
        Directory.CreateDirectory(folder + "Users");
        // The file sits in the parent of AppUsersRootPath. The later HB2 line should win, and the
        // line without a comma is skipped.
        File.WriteAllText(folder + "broker_name.txt", "HB1,Broker One\nHB2,Old\nHB2,Broker Two\nbad\n");
        Prop.AppUsersRootPath = folder + "Users";

        Assert.Equal("Broker One", Util.GetBrokerName("HB1"));
        Assert.Equal("Broker Two", Util.GetBrokerName("HB2"));
        // An unknown code comes back unchanged.
        Assert.Equal("HB9", Util.GetBrokerName("HB9"));
    }
}
