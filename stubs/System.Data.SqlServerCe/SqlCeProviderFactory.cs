// Stand-in for SQL Server Compact 3.5 over SQLite (Mono.Data.Sqlite).
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The provider that LINQ to SQL asks DbProviderFactories for under the invariant name
    /// System.Data.SqlServerCe.3.5 when a Data Source ends in .sdf.
    /// </summary>
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() => new SqlCeConnection();
        public override DbCommand CreateCommand() => new SqlCeCommand();
    }
}
