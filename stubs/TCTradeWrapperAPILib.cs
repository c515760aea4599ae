/*
 * Stand-in for TCTradeWrapperAPILib, the trade API. Only the order parameter TCoreAPI fills.
 */
namespace TCTradeWrapperAPILib
{
    public class NOPFutOpt
    {
        public string Symbol;
        public string SymbolA;
        public string SymbolB;
        public int Side;
        public int Side1;
        public int Side2;
    }
}
