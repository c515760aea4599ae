using System;
using System.IO;
using TCoreAPI;
using TCQuoteWrapperAPILib;

/**
 * 測試用的 host: 建立 Quote 交給 Util, 準備暫存資料夾
 */
public static class Host
{
    /**
     * 新的 Quote 交給 Util, 依序載入 商品, 欄位, 值
     */
    public static TCQuoteAPIEx Quote(params string[] symbolKeyValues)
    {
        TCQuoteAPIEx quoteAPI = new TCQuoteAPIEx();
        for (int i = 0; i + 2 < symbolKeyValues.Length; i += 3)
        {
            quoteAPI.SetInstrumentInfo(symbolKeyValues[i], symbolKeyValues[i + 1], symbolKeyValues[i + 2]);
        }
        Util.QuoteAPI = quoteAPI;
        return quoteAPI;
    }

    /**
     * 新的空資料夾, 結尾有 '/'
     */
    public static string TempFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "TCoreAPI.Tests", Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(folder);
        return folder;
    }
}
