namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    /// <summary>
    /// The LoggerWare schema versions, as stored in the SchemaVersion table. A fresh database reads
    /// 0 and a database with tables but no SchemaVersion table reads 1; the highest value is the
    /// version PgSchema brings every database to. Several names stand for one version, so that each
    /// table's SchemaCheck runs its steps after the tables, columns and views they rely on.
    /// </summary>
    public enum SchemaVersions {
        None = 0,
        V00 = None,

        // The tables present before the SchemaVersion table existed.
        Original = 1,
        Initial = Original,
        InitialVersion = Original,
        Version1 = Original,
        UtilityTypes = Original,
        UnitTable = Original,

        Transmitters = 2,
        TapWatchPropertyTable = Transmitters,
        Version3 = 3,
        REL130415 = 4,
        TransmitterTSI = REL130415,
        Version5 = 5,
        TransmitterSystemMarket = Version5,
        Version6 = 6,
        v5_0__0006 = Version6,
        REL130620 = Version6,
        SecurityMode = 7,
        FAMode = 8,
        GatewayNumber = 9,
        Version10 = 10,
        Version11 = 11,
        v5_0__0011 = Version11,
        V11_0_boundary = Version11,
        REL140114 = Version11,
        ExceptionGatewayPort = 12,
        ExceptionData = 13,
        V14_0_boundary = 14,
        TimeSync = 15,
        V16_0_boundary = 16,
        SiteFieldsChanged = 17,
        Version18 = 18,
        TransmitterReadsPeriod = 19,
        Version20 = 20,
        Version21 = 21,
    }
}
