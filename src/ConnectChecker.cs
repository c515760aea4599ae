/*
 * Keeps one process-wide quote connection and its connected flag in static fields.
 */
namespace TCoreService
{
    public static class ConnectChecker
    {
        /**
         * 共用的 Quote 連線
         */
        public static TCQuoteWrapperAPILib.TCQuoteAPIEx QuoteAPI;
        /**
         * Quote 是否連線中
         */
        public static bool QuoteAPI_connected;
    }
}
