using System;
using MeterERP.Core.DB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Points the library at the SQL Server stand-in (stubs/SqlServer, started before the tests) the way a
    /// program does: DB.config through DBConnectinInfo.Serialization, then SQLDB.ReInit.
    /// Every test that touches the database joins the "Database" collection and so runs after this, one at a time.
    /// </summary>
    public class DatabaseFixture
    {
        public const string Server = "127.0.0.1";
        public const string DatabaseName = "MeterERP";

        public DatabaseFixture()
        {
            DBConnectinInfo info = new DBConnectinInfo();
            info.Server = Server;
            info.Database = DatabaseName;
            info.User = "meter";
            info.Password = "meter";
            DBConnectinInfo.Serialization(info);
            SQLDB.ReInit();
        }

        /// <summary>A short text no earlier run has used (person names and codes), e.g. "T3f9a0c12".</summary>
        public static string Unique(string prefix)
        {
            return prefix + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
