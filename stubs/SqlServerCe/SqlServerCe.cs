// Stand-in for SQL Server Compact 3.5 (System.Data.SqlServerCe), which is Windows-only and can't
// be had here. It is the ADO.NET and Entity Framework 6 provider that the connection string names
// ("System.Data.SqlServerCe.3.5"); the data is stored in SQLite through Microsoft.Data.Sqlite.
// The provider manifest and the SQL text come from EF6's own SQL Server provider, whose T-SQL for
// the program's queries runs on SQLite as it is.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() { return new SqlCeConnection(); }
        public override DbCommand CreateCommand() { return new SqliteCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SqliteConnectionStringBuilder(); }
    }

    /// <summary>A SQLite connection that takes the Windows path of a Data Source.</summary>
    public class SqlCeConnection : SqliteConnection
    {
        public override string ConnectionString
        {
            get { return base.ConnectionString; }
            set { base.ConnectionString = value == null ? null : value.Replace('\\', '/'); }
        }
    }

    public class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private SqlCeProviderServices()
        {
            DbProviderFactories.RegisterFactory("System.Data.SqlServerCe.3.5", SqlCeProviderFactory.Instance);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection) { return "2008"; }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new SqliteCommandDefinition(SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree));
        }

        private class SqliteCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommandDefinition fSqlDefinition;

            public SqliteCommandDefinition(DbCommandDefinition pSqlDefinition) { fSqlDefinition = pSqlDefinition; }

            public override DbCommand CreateCommand()
            {
                DbCommand lSqlCommand = fSqlDefinition.CreateCommand();
                SqliteCommand lCommand = new SqliteCommand(lSqlCommand.CommandText);
                foreach (DbParameter lParameter in lSqlCommand.Parameters)
                {
                    lCommand.Parameters.Add(new SqliteParameter(lParameter.ParameterName, lParameter.Value));
                }
                return lCommand;
            }
        }
    }
}
