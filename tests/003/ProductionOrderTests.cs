/*
 * Checks that production orders read from the ERP database come back merged, filtered and hidden
 * as the manufacturing side expects. Each test writes order lines straight into the ERP tables
 * through AddLine and Erp, under codes made unique by DatabaseFixture.Unique so tests sharing the
 * database never see each other's rows. Each test then reads the lines back through
 * ProductionOrder.Get, via Find. Saving a line needs a batch from the assembly entry factory. Two
 * tests break the connection by rewriting SQLDB.DBConnectInfo.Server, then check that
 * SaveFailedProductionOrders replays the writes that failed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using CalneVia.CData.SQL;
using MeterERP;
using MeterERP.Core;
using MeterERP.Core.DB;
using MeterERP.UFIDA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Production orders from the UFIDA ERP database (the stand-in's UFDATA_001_2015, stubs/UFIDA/UFDATA.sql),
    /// through the plug-in that tests/app.config names (ProductionOrderPlugin.cs).
    /// </summary>
    [Collection("Database")]
    public class ProductionOrderTests
    {
        /// <summary>
        /// Account and Year pick the catalog twice: the constructor hands them to the library, and
        /// ErpConnection formats them into UFDATA_{account}_{year}, so seeding and reading hit the
        /// same database.
        /// </summary>
        const string Account = "001";
        const int Year = 2015;

        public ProductionOrderTests()
        {
            // xUnit builds a new instance for every test, so this runs before each one and
            // restores the account set that AccountSet_IsReadBackAfterARestart switches to
            // 002/2016.
            ProductionOrder.SetSqlConnection(Account, Year);
        }

        [Fact]
        public void AccountSet_IsReadBackAfterARestart()
        {
            // A pair different from the constructor's, so the read-back cannot pass by simply
            // meeting the defaults.
            ProductionOrder.SetSqlConnection("002", 2016);
            // The new domain starts with none of this domain's static state, so the values it
            // reports can only come from what SetSqlConnection stored outside this domain's
            // memory.
            AppDomain restarted = AppDomain.CreateDomain("restarted", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs the static method inside the other domain; the two share no
                // objects, so results come back only through SetData and GetData.
                restarted.DoCallBack(ReadAccountSet);
                Assert.Equal("002", restarted.GetData("account"));
                Assert.Equal(2016, restarted.GetData("year"));
            }
            finally
            {
                // Unloading in finally keeps the extra domain from outliving a failed assertion.
                AppDomain.Unload(restarted);
            }
        }

        /// <summary>
        /// Runs inside the restarted domain and leaves what it read as domain data under "account"
        /// and "year" for the test to fetch.
        /// </summary>
        static void ReadAccountSet()
        {
            string account;
            int year;
            if (ProductionOrder.GetCacheInitialCatalog(out account, out year))
                AppDomain.CurrentDomain.SetData("account", account);
            AppDomain.CurrentDomain.SetData("year", year);
        }

        [Fact]
        public void Get_ListsAnOpenOrder()
        {
            string order = DatabaseFixture.Unique("MO"), material = NewMaterial();
            // 100 made with 40 already warehoused: a partly warehoused order must still be listed.
            AddLine(order, material, 100, 40);

            ProductionOrder found = Find(order, material);
            Assert.NotNull(found);
            // AddLine fills the spec and name columns with these prefixes on the material code, so
            // Model and Description must come from those two columns.
            Assert.Equal("规格" + material, found.Model);
            Assert.Equal("名称" + material, found.Description);
            Assert.Equal(100, found.Count);
            // These are the fixed dates AddLine writes for every line.
            Assert.Equal(new DateTime(2015, 3, 1), found.BeginTime);
            Assert.Equal(new DateTime(2015, 3, 31), found.EndTime);
        }

        [Fact]
        public void Get_MergesLinesOfOneOrderAndMaterial_AndDropsWarehousedOrUnclaimedOnes()
        {
            string order = DatabaseFixture.Unique("MO"), material = NewMaterial(), material2 = NewMaterial();
            // Its prefix is X, not OrderClass.Material, so it is not one of the two lines the
            // assertions below expect.
            string unclaimed = DatabaseFixture.Unique("X");
            AddLine(order, material, 100, 0);
            // Same order and material as the line above: Get must report one line of 100 + 50 =
            // 150, the 10 already warehoused notwithstanding.
            AddLine(order, material, 50, 10);
            AddLine(order, material2, 30, 0);
            AddLine(order, unclaimed, 30, 0);
            string warehoused = DatabaseFixture.Unique("MO");
            // 20 made and 20 warehoused, so the whole order is done and must vanish from the list.
            AddLine(warehoused, material, 20, 20);

            ProductionOrder[] orders = ProductionOrder.Get();
            // Sorting by Count fixes the order for comparison: material2 with 30 comes first, then
            // material with the merged 150.
            ProductionOrder[] lines = orders.Where(o => o.Order == order).OrderBy(o => o.Count).ToArray();
            Assert.Equal(new[] { material2, material }, lines.Select(o => o.Code).ToArray());
            Assert.Equal(new[] { 30, 150 }, lines.Select(o => o.Count).ToArray());
            Assert.DoesNotContain(orders, o => o.Order == warehoused);
        }

        [Fact]
        public void Save_HidesTheOrderLine_UntilItsBatchIsDeleted()
        {
            string order = DatabaseFixture.Unique("MO"), material = NewMaterial(), material2 = NewMaterial();
            AddLine(order, material, 10, 0);
            AddLine(order, material2, 10, 0);
            ProductionOrder line = Find(order, material);
            // The creator is chosen by the factory for this line; the batch code it produces is
            // what Save ties the line to.
            Batch batch = AssemblyEntryFactory.Instance.GetProductionOrderCreater(line).CreateBatchFromBench(line);

            Assert.True(line.Save(batch.BatchCode));
            // Only the saved material's line is hidden; the second material of the same order
            // stays listed.
            Assert.Null(Find(order, material));
            Assert.NotNull(Find(order, material2));

            // DeleteOrderState works on a connection the caller owns, so the using block disposes
            // it once the call returns.
            using (SqlClient db = SQLDB.NewDB())
                ProductionOrder.DeleteOrderState(batch.BatchCode, db);
            Assert.NotNull(Find(order, material));
        }

        [Fact]
        public void Save_WhenTheDatabaseIsDown_KeepsTheOrderForARetry()
        {
            string order = DatabaseFixture.Unique("MO"), material = NewMaterial();
            AddLine(order, material, 10, 0);
            ProductionOrder line = Find(order, material);

            string server = SQLDB.DBConnectInfo.Server;
            // Port 1 on the local machine, where no database answers, so every library call below
            // fails to connect.
            SQLDB.DBConnectInfo.Server = "127.0.0.1,1";
            try
            {
                Assert.False(line.Save(DatabaseFixture.Unique("B")));
                // The replay also fails while the server is unreachable, and must keep the pending
                // save rather than drop it.
                Assert.False(ProductionOrder.SaveFailedProductionOrders());
            }
            finally
            {
                // Restored in finally, since the server setting is static and every later test
                // would otherwise fail to connect.
                SQLDB.DBConnectInfo.Server = server;
            }
            // A failed save leaves the line listed, so it can still be picked again.
            Assert.NotNull(Find(order, material));

            // With the connection back, the replay succeeds and the line is hidden just as a
            // direct Save would hide it.
            Assert.True(ProductionOrder.SaveFailedProductionOrders());
            Assert.Null(Find(order, material));
        }

        [Fact]
        public void UpdateOrderSNRelation_ReplacesTheOrdersSerialRowsWithTheBatchsModules()
        {
            string order = DatabaseFixture.Unique("MO"), other = DatabaseFixture.Unique("MO"), material = NewMaterial();
            AddLine(order, material, 2, 0);
            // OLD is the row that must be replaced; the two KEEP rows differ in order and in
            // material respectively, and neither may be touched.
            Erp("insert into InventoryForSN (cInvCode, cmocode, XLH) values (@p0, @p1, 'OLD')", material, order);
            Erp("insert into InventoryForSN (cInvCode, cmocode, XLH) values (@p0, @p1, 'KEEP')", material, other);
            Erp("insert into InventoryForSN (cInvCode, cmocode, XLH) values (@p0, @p1, 'KEEP')", NewMaterial(), order);
            ProductionOrder line = Find(order, material);
            Batch batch = AssemblyEntryFactory.Instance.GetProductionOrderCreater(line).CreateBatchFromBench(line);
            // The codes of the batch's modules become the serial values written for the order.
            batch.NewModule("M1");
            batch.NewModule("M2");
            Assert.True(line.Save(batch.BatchCode));

            ProductionOrder.UpdateOrderSNRelation();
            // Ordered by XLH: the KEEP row of another material stays beside the new M1 and M2, and
            // OLD is gone.
            Assert.Equal(new[] { "KEEP", "M1", "M2" }, Serials(order));
            Assert.Equal(new[] { "KEEP" }, Serials(other));

            // Once written, the order is not written again.
            Erp("delete from InventoryForSN where cmocode = @p0", order);
            // A second run after the rows are deleted writes nothing back, so the order is
            // remembered as already written.
            ProductionOrder.UpdateOrderSNRelation();
            Assert.Empty(Serials(order));
        }

        [Fact]
        public void UpdateOrderSNRelation_WhenMarkingTheOrderFails_KeepsItsSerialRowsForTheRetry()
        {
            string order = DatabaseFixture.Unique("MO"), material = NewMaterial();
            AddLine(order, material, 1, 0);
            ProductionOrder line = Find(order, material);
            Batch batch = AssemblyEntryFactory.Instance.GetProductionOrderCreater(line).CreateBatchFromBench(line);
            batch.NewModule("M1");
            Assert.True(line.Save(batch.BatchCode));

            string server = SQLDB.DBConnectInfo.Server;
            // The test relies on OrderClass invoking this hook during UpdateOrderSNRelation; from
            // then on the server is unreachable, so the later step of marking the order fails.
            OrderClass.Transferring = () => SQLDB.DBConnectInfo.Server = "127.0.0.1,1";
            try
            {
                ProductionOrder.UpdateOrderSNRelation();
            }
            finally
            {
                // Hook and server are both reset in finally, so a throwing run cannot leave the
                // next test disconnected.
                OrderClass.Transferring = null;
                SQLDB.DBConnectInfo.Server = server;
            }

            // The retry marks the order as written: its serial rows must be there.
            Assert.True(ProductionOrder.SaveFailedProductionOrders());
            ProductionOrder.UpdateOrderSNRelation();
            // After the replay marks the order, a second run must find exactly the module's
            // serial, showing that the failed run kept its rows.
            Assert.Equal(new[] { "M1" }, Serials(order));
        }

        static string NewMaterial()
        {
            // Codes built here start with OrderClass.Material, unlike the X code in the merge
            // test.
            return DatabaseFixture.Unique(OrderClass.Material);
        }

        static ProductionOrder Find(string order, string material)
        {
            // Calls Get each time, so it sees the current database; returns null once a line is
            // hidden or absent.
            return ProductionOrder.Get().FirstOrDefault(o => o.Order == order && o.Code == material);
        }

        static void AddLine(string order, string material, int count, int warehoused)
        {
            // Values @p4 to @p7 are the count, the two fixed March 2015 dates and the warehoused
            // amount; one column is always V1 and the last is always 1.
            Erp("insert into Mom_order_BaseInfo ([生产订单号], [物料编码], [物料规格], [规格], [物料名称], [生产数量], [开工日期], [完工日期], [累计入库数量], [是否主BOM])"
                + " values (@p0, @p1, @p2, 'V1', @p3, @p4, @p5, @p6, @p7, 1)",
                order, material, "规格" + material, "名称" + material, count, new DateTime(2015, 3, 1), new DateTime(2015, 3, 31), warehoused);
        }

        /// <summary>
        /// Sorted in SQL, so tests can compare against a fixed array.
        /// </summary>
        static string[] Serials(string order)
        {
            List<string> serials = new List<string>();
            using (SqlConnection conn = ErpConnection())
            using (SqlCommand cmd = new SqlCommand("select XLH from InventoryForSN where cmocode = @p0 order by XLH", conn))
            {
                cmd.Parameters.AddWithValue("@p0", order);
                using (SqlDataReader reader = cmd.ExecuteReader())
                    while (reader.Read()) serials.Add(reader.GetString(0));
            }
            return serials.ToArray();
        }

        /// <summary>Writes ERP rows that only the ERP itself writes, with values @p0, @p1, ….</summary>
        static void Erp(string sql, params object[] values)
        {
            using (SqlConnection conn = ErpConnection())
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                // @p0, @p1 and so on follow argument order; AddWithValue infers the SQL type from
                // each value's CLR type.
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        static SqlConnection ErpConnection()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(
                string.Format(ConfigurationManager.AppSettings["UFIDA_ERP_DBServer"], "test", "test"));
            // Overrides whatever catalog the setting names with the one the tests seed.
            builder.InitialCatalog = string.Format("UFDATA_{0}_{1}", Account, Year);
            SqlConnection conn = new SqlConnection(builder.ConnectionString);
            // Returned already open; each caller disposes it with using.
            conn.Open();
            return conn;
        }
    }
}
