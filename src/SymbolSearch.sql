-- Symbol-search database read by Util.SymbolSearch, GetCategory, GetTypeDictionary and GetExchangeList.
-- Util reads the columns by position: SymbolSearch 0 the symbol key, 4 the exchange, and all 13 joined
-- by ',' in this order; ContractList 1 the symbol key, 2 "SYMBOL SEARCH.<category>.<subcategory>".
CREATE TABLE IF NOT EXISTS SymbolSearch (
    SymbolKey TEXT,
    Column1 TEXT,
    Column2 TEXT,
    Column3 TEXT,
    Exchange TEXT,
    Column5 TEXT,
    Column6 TEXT,
    Column7 TEXT,
    Column8 TEXT,
    Column9 TEXT,
    Column10 TEXT,
    Column11 TEXT,
    Column12 TEXT
);

CREATE TABLE IF NOT EXISTS ContractList (
    Id INTEGER PRIMARY KEY,
    SymbolKey TEXT,
    Category TEXT
);
