/*
 * Checks the CData SQL client that the application uses. It confirms that the connection settings
 * point at the test database and that a keyed table loaded with GetDataTable writes its inserts,
 * updates and deletes through UpdateDataTable inside an open transaction. It also confirms that
 * bad SQL or a failing write returns null or false instead of throwing. The last test saves a
 * person inside another Savable's Save and checks that neither a false result nor an exception
 * leaves the person in the database.
 */
using System;
using System.Data;
using CalneVia.CData.Common;
using CalneVia.CData.SQL;
using MeterERP.Authorization;
using MeterERP.Core;
using MeterERP.Core.DB;
using Xunit;

namespace Tests
{
    /// <summary>The data layer (CalneVia.CData) and Savable's transaction, against the stand-in.</summary>
    [Collection("Database")]
    public class DataLayerTests
    {
        [Fact]
        public void DBConfig_PointsTheLibraryAtTheDatabase()
        {
            // DBConnectinInfo.Deserialize reads the stored connection settings, which must name
            // the fixture's server, while SQLDB.DBConnectInfo must name its database.
            DBConnectinInfo info = DBConnectinInfo.Deserialize();
            Assert.Equal(DatabaseFixture.Server, info.Server);
            Assert.Equal(DatabaseFixture.DatabaseName, SQLDB.DBConnectInfo.Database);
            using (SqlClient db = SQLDB.NewDB())
            {
                Assert.Equal(ConnectionState.Open, db.Connection.State);
                // Finding a row with ID 1 in MeterERP_ModuleInfo shows that the open connection
                // reached a database where the module table is seeded.
                Assert.Equal(1, Convert.ToInt32(db.ExecuteScalar("select count(*) from MeterERP_ModuleInfo where ID = 1")));
            }
        }

        [Fact]
        public void KeyedTable_WritesInsertsUpdatesAndDeletesInTheTransaction()
        {
            string group = DatabaseFixture.Unique("G");
            string select = "select * from SystemConfig where VaribleGroup = '" + group + "'";
            using (SqlClient db = SQLDB.NewDB())
            {
                db.BeginTransaction();
                // Loading with the key "k" registers the table with the client, so later
                // UpdateDataTable("k") calls write that table's pending row changes back.
                DataTable dt = db.GetDataTable(select, "k");
                for (int i = 0; i < 2; i++)
                {
                    DataRow row = dt.NewRow();
                    row["VaribleGroup"] = group;
                    row["VaribleName"] = "n" + i;
                    row["VaribleValue"] = "v" + i;
                    dt.Rows.Add(row);
                }
                // The first update inserts two rows, and the second writes the changed value and
                // deletes the second row. After DeleteDataTable drops the key,
                // UpdateDataTable("k") returns false.
                Assert.True(db.UpdateDataTable("k"));
                dt.Rows[0]["VaribleValue"] = "changed";
                dt.Rows[1].Delete();
                Assert.True(db.UpdateDataTable("k"));
                db.DeleteDataTable("k");
                Assert.False(db.UpdateDataTable("k"));

                // A plain select on the same client runs inside the open transaction, so it
                // already sees the single remaining row with its changed value before Commit.
                DataTable inTransaction = db.GetDataTable(select);
                Assert.Equal(1, inTransaction.Rows.Count);
                Assert.Equal("changed", inTransaction.Rows[0]["VaribleValue"]);
                db.Commit();
            }
            // A new client, after Commit, must read back exactly the one remaining row, named n0.
            using (SqlClient db = SQLDB.NewDB())
            using (System.Data.Common.DbDataReader reader = db.ExecuteReader(select))
            {
                Assert.True(reader.Read());
                Assert.Equal("n0", reader["VaribleName"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void KeyedTable_FailedWriteAndBadSqlAreReportedNotThrown()
        {
            using (SqlClient db = SQLDB.NewDB())
            {
                Assert.Null(db.GetDataTable("select * from NoSuchTable"));
                Assert.Null(db.GetDataTable("select * from NoSuchTable", "k"));
                // The 1=2 filter loads an empty table that still has the columns. The added row
                // reuses ID 1, which the seeded table already holds, so the write fails and
                // UpdateDataTable returns false instead of throwing.
                DataTable dt = db.GetDataTable("select * from MeterERP_ModuleInfo where 1=2", "k");
                dt.Rows.Add(1, 0, "duplicate", "Duplicate");
                Assert.False(db.UpdateDataTable("k"));
            }
        }

        /// <summary>Saves a person inside another object's save, which then fails.</summary>
        class FailingSave : Savable
        {
            public PersonInfo Person;
            public bool Throw;
            /// <summary>
            /// Saves the person through the same Database first, then fails by returning false or
            /// by throwing. Any rollback must therefore also undo the person's write.
            /// </summary>
            public override bool Save(Database db)
            {
                Assert.True(Person.Save(db));
                if (Throw) throw new InvalidOperationException("after the person");
                return false;
            }
            public override bool Delete(Database db) { return false; }
            public override bool IsFull(out string message) { message = null; return true; }
        }

        [Fact]
        public void Save_RollsBackWhenTheSaveFailsOrThrows()
        {
            // Runs once with a false result and once with an exception. In both cases the person
            // must not be found afterwards, and the exception must still reach the caller of Save.
            foreach (bool fail in new[] { false, true })
            {
                PersonInfo person = PersonInfo.NewPersonInfo();
                person.Name = DatabaseFixture.Unique("R");
                FailingSave save = new FailingSave { Person = person, Throw = fail };
                if (fail) Assert.Throws<InvalidOperationException>(() => save.Save());
                else Assert.False(save.Save());
                Assert.Null(PersonInfo.GetPersonInfo(person.PersonGuid));
            }
        }
    }
}
