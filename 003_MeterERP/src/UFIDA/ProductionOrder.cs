/*
 * Reads unfinished production orders from the ERP view Mom_order_BaseInfo through a shared
 * connection builder, merges rows with the same order and material code, and keeps only orders for
 * which the factory returns a creator. Get then hides every order that already has a row in the
 * local UFIDA_ProductionOrder table. UpdateOrderSNRelation works on the orders recorded there but
 * not yet marked created: it finds each one's batch and modules, replaces their serial rows in
 * InventoryForSN inside one transaction, then marks them created through Save. Save upserts the
 * status row and keeps orders whose write fails in a cached retry list, which
 * SaveFailedProductionOrders replays. SetSqlConnection retargets every later connection and
 * persists the database name for the next start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using CalneVia.IO;
using MeterERP.Core.DB;

namespace MeterERP.UFIDA
{
    /// <summary>
    /// 生产订单
    /// </summary>
    [Serializable]
    public class ProductionOrder
    {
        // 缓存的生产订单数据库名
        private const string CACHE_DBName_KEY = "ProductionOrder_CACHE_DBName_KEY";
        // 缓存的没有生成MES订单的UFIDA生产订单
        private const string CACHE_KEY = "ProductionOrder_CACHE_KEY";

        // 数据库连接
        private static SqlConnectionStringBuilder _sqlConnectionStringBuilder;

        /// <summary>
        /// 批次名（批次包括批次，产品型号，规格）
        /// </summary>
        private string _batchName;

        /// <summary>
        /// Private constructor: outside code gets instances from Get instead of building them.
        /// </summary>
        private ProductionOrder()
        { 
            
        }

        #region GetAll
        /// <summary>
        /// 取得所有未生成MES订单的生产订单
        /// </summary>
        public static ProductionOrder[] Get()
        {
            // GetU8All returns null when the query finds no rows, and an empty list when no order
            // has a creator; both end as an empty array here.
            List<ProductionOrder> datas = GetU8All();
            if (datas == null || datas.Count == 0) return new ProductionOrder[0];

            // Only order numbers are sent, so the lookup can return rows for other material codes
            // of the same order; the key match below filters those out.
            List<string> orders = new List<string>();
            for (int i = 0; i < datas.Count; i++)
                orders.Add(datas[i].Order);

            Dictionary<PRIMARY_KEY, OrderState> createdOrders = GetCreateProductionOrders(orders.ToArray());

            if (createdOrders.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift items still to be checked. Any status
                // row counts, whether its IsCreate is true or false, so an order saved once stays
                // hidden from this list.
                for (int i = datas.Count - 1; i >= 0; i--)
                {
                    ProductionOrder data = datas[i];
                    if (createdOrders.ContainsKey(
                        new PRIMARY_KEY(data.Order, data.Code)))
                        // 删除所有已经生成MES的订单
                        datas.RemoveAt(i);
                }
            }

            return datas.ToArray();
        }

        /// <summary>
        /// 取得所有没有完工入库的订单
        /// </summary>
        /// <returns>null 没有未完工入库的订单，否则返回生产订单列表</returns>
        private static List<ProductionOrder> GetU8All()
        {
            List<ProductionOrder> datas = new List<ProductionOrder>();

            using (SqlConnection conn = NewSqlConnection())
            {
                // Only orders whose accumulated stock-in quantity is below the production quantity
                // are read, sorted by order number.
                SqlCommand sqlcmd = new SqlCommand(
                @"select [生产订单号]
                  ,[物料编码]
                  ,[物料规格]
                  ,[规格]
                  ,[物料名称]
                  ,[生产数量]
                  ,[开工日期]
                  ,[完工日期]
                  ,[累计入库数量]
                  ,[是否主BOM]
                from Mom_order_BaseInfo 
                where [累计入库数量] < [生产数量] order by [生产订单号]",
                conn);
                SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                System.Data.DataTable dt = new System.Data.DataTable();
                adapter.Fill(dt);
                // Returns null rather than an empty list here; callers test for null.
                if (dt.Rows.Count == 0) return null;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    // BOMID is filled from the order number column, so it holds the same value as
                    // Order.
                    ProductionOrder order = new ProductionOrder() 
                    {
                        Order = Convert.ToString(row["生产订单号"]),
                        Code = Convert.ToString(row["物料编码"]),
                        Model = Convert.ToString(row["物料规格"]),
                        Property = Convert.ToString(row["规格"]),
                        Description = Convert.ToString(row["物料名称"]),
                        Count = Convert.ToInt32(row["生产数量"]),
                        BeginTime = Convert.ToDateTime(row["开工日期"]),
                        EndTime = Convert.ToDateTime(row["完工日期"]),
                        BOMID = Convert.ToString(row["生产订单号"])
                    };

                    // IndexOf uses Equals, which compares Order and Code, so rows for the same
                    // pair merge: A/X with 100 and A/X with 50 become one entry with Count 150,
                    // keeping the first row's dates and texts.
                    int index = datas.IndexOf(order);
                    if (index < 0)
                    {
                        datas.Add(order);
                    }
                    else
                    {
                        datas[index].Count += order.Count;
                    }
                }
            }

            List<ProductionOrder> results = new List<ProductionOrder>();
            foreach (var order in datas)
            {
                // Orders for which the factory returns no creator are dropped, so each returned
                // order had a creator at the time of this call.
                ModuleClass creator = MeterERP.Core.AssemblyEntryFactory.Instance.GetProductionOrderCreater(order);
                if(creator != null)
                    results.Add(order);
            }

            return results;
        }

        /// <summary>
        /// 当前SQLServer数据库连接
        /// </summary>
        private static SqlConnectionStringBuilder SqlConnectionStringBuilder
        {
            get
            {
                // Double-checked locking on _lock: the outer test skips the lock once the builder
                // exists, the inner one stops a thread that waited on the lock from building it
                // again.
                if (_sqlConnectionStringBuilder == null)
                {
                    lock (_lock)
                    {
                        if (_sqlConnectionStringBuilder == null)
                        {
                            // The configured text is a format string; {0} and {1} take the two
                            // arguments before the result is parsed as a connection string.
                            string idbServer = System.Configuration.ConfigurationManager.AppSettings["UFIDA_ERP_DBServer"];
                            string dbServer = string.Format(idbServer, "DB_USER", "DB_PASSWORD");
                            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(dbServer);

                            // 得到之前使用的数据库名
                            CalneVia.IO.KeyValuePair cacheDBName = CalneVia.IO.Cache.Instance.Get(CACHE_DBName_KEY);
                            // A database name saved earlier by SetSqlConnection overrides the
                            // configured catalog, so the choice survives a restart.
                            if (cacheDBName.Value != null)
                                builder.InitialCatalog = cacheDBName.Value.ToString();
                            // Published only once complete, so another thread never sees it
                            // before the cached name is set.
                            _sqlConnectionStringBuilder = builder;
                        }
                    }
                }
                return _sqlConnectionStringBuilder;
            }
        }

        /// <summary>
        /// 从当前数据库名中解析账套名和年度
        /// </summary>
        /// <returns>true 获取成功，false 格式错误</returns>
        public static bool GetCacheInitialCatalog(out string accountName, out int year)
        {
            accountName = null;
            year = 0;

            // Reading the property builds the shared builder on first use.
            string cacheDBName = SqlConnectionStringBuilder.InitialCatalog;
            // The name must have three underscore-separated parts, as SetSqlConnection writes it:
            // UFDATA_A1_9 gives account A1 and year 9. An account containing an underscore, or an
            // empty catalog, gives another part count and returns false.
            string[] parts = cacheDBName.Split('_');
            if (parts.Length != 3) return false;

            accountName = parts[1];

            int parsedYear = 0;
            // On a bad year, accountName is already set while year stays 0.
            if (!int.TryParse(parts[2], out parsedYear)) return false;
            year = parsedYear;

            return true;
        }

        /// <summary>
        /// Changes the catalog on the shared builder, so every later NewSqlConnection targets the
        /// new database, and caches the name for the next start. No connection is opened here to
        /// check that the database exists.
        /// </summary>
        public static void SetSqlConnection(string accountName, int year)
        {
            string dbName = string.Format("UFDATA_{0}_{1}", accountName, year);
            SqlConnectionStringBuilder.InitialCatalog = dbName;

            CalneVia.IO.KeyValuePair cacheDBName = new CalneVia.IO.KeyValuePair(CACHE_DBName_KEY, dbName);
            CalneVia.IO.Cache.Instance.Save(cacheDBName);
        }

        /// <summary>
        /// Returns an opened connection; the caller owns it and disposes it, as the using blocks
        /// here do.
        /// </summary>
        private static SqlConnection NewSqlConnection()
        {
            SqlConnection conn = new SqlConnection(SqlConnectionStringBuilder.ConnectionString);
            conn.Open();
            return conn;
        }
        #endregion

        #region Property
        /// <summary>
        /// 生产单号
        /// </summary>
        public string Order { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 型号(电表型号)
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 产品版本（电表规格）
        /// </summary>
        public string Property { get; set; }
        /// <summary>
        /// 产品描述信息
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 生产数量
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 开工日期（工单开始时间）
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 完工日期（工单完工时间）
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 表示BOM的ID
        /// </summary>
        public string BOMID { get; set; }

        /// <summary>
        /// 表示是否已经生成了 ProductionOrder
        /// </summary>
        public bool IsCreate { get; set; }

        /// <summary>
        /// Two orders are equal when both Order and Code match; List.IndexOf, Contains and Remove
        /// and the dictionary in UpdateOrderSNRelation all rely on this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ProductionOrder)
            {
                ProductionOrder other = obj as ProductionOrder;
                return Order == other.Order && Code == other.Code;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes Order only, so the material codes of one order share a hash and Equals tells them
        /// apart.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Order)) return base.GetHashCode();
            return Order.GetHashCode();
        }
        #endregion

        #region Save
        /// <summary>
        /// 保存已经生成的生产订单以便跳过，用户“待生产批次管理”
        /// </summary>
        public bool Save(string batchName)
        {
            // Stores the batch name on the instance so a later SaveFailedProductionOrders retry
            // can pass it again.
            this._batchName = batchName;

            #region 操作缓存
            // The retry list of orders whose status could not be written lives in the cache under
            // CACHE_KEY.
            CalneVia.IO.KeyValuePair cacheUnCreateOrders = CalneVia.IO.Cache.Instance.Get(CACHE_KEY);
            List<ProductionOrder> unCreateOrders = cacheUnCreateOrders.Value as List<ProductionOrder>;
            // When the value is absent or of another type, a new list is attached to the cache
            // pair so later Cache.Instance.Save calls persist it.
            if (unCreateOrders == null)
            {
                unCreateOrders = new List<ProductionOrder>();
                cacheUnCreateOrders.Value = unCreateOrders;
            }
            #endregion
            #region 操作数据库
            try
            {
                using (CalneVia.CData.SQL.SqlClient db = SQLDB.NewDB())
                {
                    // Existence is tested by order number and material code; this query inlines
                    // escaped values while the writes below use parameters.
                    string sql = string.Format("select count(*) from UFIDA_ProductionOrder where ProductionOrder = '{0}' and WLH = '{1}' ", EscapeSql(Order), EscapeSql(Code));
                    int rowCount = Convert.ToInt32(db.ExecuteScalar(sql));
                    // The commands reuse the connection of db, which the using block closes.
                    SqlConnection conn = (SqlConnection)db.Connection;
                    // No row yet: insert with the current IsCreate value, so a first Save from
                    // UpdateOrderSNRelation records true directly.
                    if (rowCount == 0)
                    {
                        sql = @"Insert into UFIDA_ProductionOrder(ProductionOrder, BatchName,WLH, IsCreate) 
                    values( @ProductionOrder, @BatchName,@WLH, @IsCreate)";
                        SqlCommand cmd = new SqlCommand(sql, conn);
                        cmd.Parameters.Add(new SqlParameter("@ProductionOrder", System.Data.SqlDbType.VarChar, 50) { Value = Order });
                        cmd.Parameters.Add(new SqlParameter("@BatchName", System.Data.SqlDbType.VarChar, 50) { Value = batchName });
                        cmd.Parameters.Add(new SqlParameter("@WLH", System.Data.SqlDbType.VarChar, 50) { Value = Code });
                        cmd.Parameters.Add(new SqlParameter("@IsCreate", System.Data.SqlDbType.Bit) { Value = IsCreate });
                        rowCount = cmd.ExecuteNonQuery();
                        // A written row takes the order off the retry list; zero affected rows
                        // puts it on.
                        if (rowCount > 0)
                        {
                            if (unCreateOrders.Contains(this))
                            {
                                unCreateOrders.Remove(this);
                                CalneVia.IO.Cache.Instance.Save(cacheUnCreateOrders);
                            }

                            return true;
                        }
                        else
                        {
                            unCreateOrders.Add(this);
                            CalneVia.IO.Cache.Instance.Save(cacheUnCreateOrders);
                            return false;
                        }
                    }
                    else
                    {

                        // A row exists: only BatchName and IsCreate change, matched by the same
                        // order and material pair.
                        string sql2 = @"Update UFIDA_ProductionOrder set BatchName = @BatchName,
                            IsCreate = @IsCreate where  ProductionOrder = @ProductionOrder and WLH = @WLH";
                        SqlCommand cmd = new SqlCommand(sql2, conn);
                        cmd.Parameters.Add(new SqlParameter("@BatchName", System.Data.SqlDbType.VarChar, 50) { Value = batchName });
                        cmd.Parameters.Add(new SqlParameter("@IsCreate", System.Data.SqlDbType.Bit) { Value = IsCreate });
                        cmd.Parameters.Add(new SqlParameter("@ProductionOrder", System.Data.SqlDbType.VarChar, 50) { Value = Order });
                        cmd.Parameters.Add(new SqlParameter("@WLH", System.Data.SqlDbType.VarChar, 50) { Value = Code});

                        rowCount = cmd.ExecuteNonQuery();
                        if (rowCount > 0)
                        {
                            if (unCreateOrders.Contains(this))
                            {
                                unCreateOrders.Remove(this);
                                CalneVia.IO.Cache.Instance.Save(cacheUnCreateOrders);
                            }

                            return true;
                        }
                        else
                        {
                            unCreateOrders.Add(this);
                            CalneVia.IO.Cache.Instance.Save(cacheUnCreateOrders);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)// 方便调试
            {
                // Any failure, including a failed connection, is logged and the order re-queued;
                // removing first keeps a single copy in the list, and no exception leaves this
                // method.
                MeterERP.ErrorLog.Error.Save(ex.Message, ex.StackTrace);
                if (unCreateOrders.Contains(this)) unCreateOrders.Remove(this);
                unCreateOrders.Add(this);
                CalneVia.IO.Cache.Instance.Save(cacheUnCreateOrders);

                return false;
            }
            #endregion
        }

        /// <summary>
        /// 保存之前没有保存成功的生产订单
        /// </summary>
        /// <returns>True 所有失败的订单都保存成功 false 有订单保存失败</returns>
        public static bool SaveFailedProductionOrders()
        {
            // Reads the same cached retry list that Save maintains.
            CalneVia.IO.KeyValuePair cacheUnCreateOrders = CalneVia.IO.Cache.Instance.Get(CACHE_KEY);
            List<ProductionOrder> unCreateOrders = cacheUnCreateOrders.Value as List<ProductionOrder>;
            if (unCreateOrders == null)
            {
                unCreateOrders = new List<ProductionOrder>();
                cacheUnCreateOrders.Value = unCreateOrders;
            }

            // Walks from the end so removing an entry does not shift those not yet visited. Each
            // order is written again with the batch name and IsCreate value held in its cached
            // object.
            for (int i = unCreateOrders.Count - 1; i >= 0; i--)
            {
                ProductionOrder order = unCreateOrders[i];
                if (order.Save(order._batchName))
                {
                    unCreateOrders.Remove(order);
                }
            }

            // The list is saved back even when nothing changed; the result is true only when no
            // order remains.
            CalneVia.IO.Cache.Instance.Save(cacheUnCreateOrders);
            return unCreateOrders.Count == 0;
        }
        #endregion

        #region 创建订单使用的数据操作
        /// <summary>
        /// Dictionary key of order number and WLH value; Equals compares both fields, and the hash
        /// comes from the inherited value-type hash.
        /// </summary>
        private struct PRIMARY_KEY
        {
            public string Order, WLH;
            public PRIMARY_KEY(string o, string w)
            {
                this.Order = o;
                this.WLH = w;
            }

            public override bool Equals(object obj)
            {
                if(obj is PRIMARY_KEY )
                    return ((PRIMARY_KEY)obj).Order == Order && ((PRIMARY_KEY)obj).WLH == WLH;

                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// One row of UFIDA_ProductionOrder. Equals compares ProductionOrder only and also accepts
        /// a plain order number string.
        /// </summary>
        private class OrderState
        {
            public string ProductionOrder { get; set; }
            public string BatchName { get; set; }
            public string WLH { get; set; }
            public bool IsCreate { get; set; }

            public override bool Equals(object obj)
            {
                if (obj is string)
                {
                    return this.ProductionOrder == (string)obj;
                }
                else if (obj is OrderState)
                {
                    return this.ProductionOrder == ((OrderState)obj).ProductionOrder;
                }
                else
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                if (string.IsNullOrEmpty(this.ProductionOrder)) return base.GetHashCode();
                return this.ProductionOrder.GetHashCode();
            }
        }
        /// <summary>
        /// Guards the one-time build of the shared connection builder.
        /// </summary>
        private static object _lock = new object();

        // 取得已经创建的生产订单
        private static Dictionary<PRIMARY_KEY, OrderState>
            GetCreateProductionOrders(string[] orders)
        {
            Dictionary<PRIMARY_KEY, OrderState> results = new Dictionary<PRIMARY_KEY, OrderState>();

            using (CalneVia.CData.SQL.SqlClient db = MeterERP.Core.DB.SQLDB.NewDB())
            {
                // Order numbers are quoted after doubling single quotes: A and B'C give in
                // ('A','B''C'). An empty array gives in (''), which matches only an empty order
                // number.
                string sql = string.Format(
                    @"select ProductionOrder, BatchName,WLH, IsCreate from UFIDA_ProductionOrder where ProductionOrder in ('{0}')",
                    string.Join("','", orders.Select(o => EscapeSql(o)).ToArray())
                );

                System.Data.Common.DbDataReader reader = db.ExecuteReader(sql);
                while (reader.Read())
                {
                    OrderState order = new OrderState()
                    {
                        ProductionOrder = reader.GetString(0),
                        BatchName = reader.GetString(1),
                        WLH = Convert.ToString(reader.GetValue(2)),
                        IsCreate = reader.GetBoolean(3)
                    };

                    // Dictionary.Add throws on a second row with the same order and WLH, so the
                    // table is expected to hold one row per pair.
                    results.Add(new PRIMARY_KEY(order.ProductionOrder, order.WLH), order);
                }
            }

            return results;
        }

        /// <summary>
        /// 更新派工单管理卡映射信息
        /// </summary>
        public static void UpdateOrderSNRelation()
        {
            #region 预处理
            // 1. 得到ERP所有订单
            List<ProductionOrder> orders = GetU8All();
            // Only null is tested; an empty list runs the lookup and then stops at the order count
            // check below.
            if (orders == null) return;

            // 订单已经生成则删除
            List<string> queryOrders = new List<string>();
            for (int i = 0; i < orders.Count; i++) queryOrders.Add(orders[i].Order);
            // Unlike Get, this keeps orders that have a status row: orders without one are
            // dropped, orders marked created are dropped, and the rest take the batch name stored
            // with their row.
            Dictionary<PRIMARY_KEY, OrderState> createdOrders = GetCreateProductionOrders(queryOrders.ToArray());
            if (createdOrders.Count > 0)
            {
                for (int i = orders.Count - 1; i >= 0; i--)
                {
                    ProductionOrder data = orders[i];
                    PRIMARY_KEY key = new PRIMARY_KEY(data.Order, data.Code);
                    if (!createdOrders.ContainsKey(key))
                    {
                        orders.Remove(data);
                    }
                    else
                    {
                        OrderState state = createdOrders[key];
                        // 生产订单已经生成
                        if (state.IsCreate)
                        {
                            // 删除所有已经生成MES的订单
                            orders.Remove(data);
                        }
                        else
                            data._batchName = state.BatchName;
                    }
                }
            }

            // 3. 得到管理卡
            if (orders.Count == 0) return;
            #endregion

            // Maps each order to the modules of its batch, while conditions collects one delete
            // filter per kept order.
            Dictionary<ProductionOrder, Module[]> datas = new Dictionary<ProductionOrder, Module[]>();
            List<string> conditions = new List<string>();
            for (int i = orders.Count - 1; i >= 0; i--)
            {
                ProductionOrder order = orders[i];
                // GetU8All kept only orders that had a creator, so the result is used without a
                // null test.
                ModuleClass creator = MeterERP.Core.AssemblyEntryFactory.Instance.GetProductionOrderCreater(order);
                Batch[] batches = creator.GetBatches();
                if(batches == null)
                {
                    continue;
                }
                Batch batch = null;
                foreach (var tempBatch in batches)
                {
                    // The batch is chosen by comparing its BatchCode with the batch name stored in
                    // the status row.
                    if (tempBatch.BatchCode == order._batchName)
                    {
                        batch = tempBatch;
                        break;
                    }
                }

                if (batch == null) 
                {
                    continue;
                }
                Module[] modules = creator.GetModules(batch);
                if (modules == null || modules.Length == 0) 
                {
                    continue;//已经生成工卡
                }
                // Equal orders share Order and Code, so a second one is skipped and each pair is
                // written once.
                if (datas.ContainsKey(order))
                {
                    continue;
                }
                datas.Add(order, modules);
                // conditions holds one condition for each order-and-material pair; the delete below
                // removes their earlier serial rows and leaves the order's other materials alone.
                conditions.Add(string.Format("(cmocode = '{0}' and cInvCode = '{1}')", EscapeSql(order.Order), EscapeSql(order.Code)));
               
            }

            // With no modules for any order, no ERP connection is opened and nothing is deleted.
            if (datas.Count == 0) return;

            #region 转移到U8系统
            // The delete and every insert run in one transaction on a fresh connection.
            using (SqlConnection conn = NewSqlConnection())
            {
                SqlTransaction transaction = conn.BeginTransaction();

                try
                {
                    // 事物处理开始

                    #region 先删除原来的所有内容
                    string sql = "delete  from InventoryForSN where " + string.Join(" or ", conditions.ToArray());
                    SqlCommand sqlcmd = new SqlCommand(sql, conn);
                    sqlcmd.Transaction = transaction;
                    sqlcmd.ExecuteNonQuery();

                    // where 1=2 returns no rows, only the column schema, so Fill creates an empty
                    // table whose columns the insert parameters map to through their source column
                    // names.
                    sql = "select id,cInvCode,cmocode,XLH from InventoryForSN where 1=2";
                    SqlCommand sqlcmd_select = new SqlCommand(sql, conn);
                    sqlcmd_select.Transaction = transaction;

                    // 添加新的
                    sql = "insert into  InventoryForSN(cInvCode,cmocode, XLH) values(@cInvCode,@cmocode, @XLH)";
                    SqlCommand sqlcmd_insert = new SqlCommand(sql, conn);
                    sqlcmd_insert.Transaction = transaction;
                    sqlcmd_insert.Parameters.Add(new SqlParameter("@cInvCode", System.Data.SqlDbType.VarChar, 60, "cInvCode"));
                    sqlcmd_insert.Parameters.Add(new SqlParameter("@cmocode", System.Data.SqlDbType.VarChar, 30, "cmocode"));
                    sqlcmd_insert.Parameters.Add(new SqlParameter("@XLH", System.Data.SqlDbType.VarChar, 60, "XLH"));
                    SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd_select);
                    adapter.InsertCommand = sqlcmd_insert;
                    System.Data.DataTable dt = new System.Data.DataTable();
                    adapter.Fill(dt);

                    // count is the number of rows expected: two orders with 3 and 2 modules give
                    // 5, one row per module serial.
                    int count = 0;
                    foreach (var orderModules in datas)
                    {
                        foreach (var module in orderModules.Value)
                        {
                            count++;
                            // Rows added to the table are in the Added state, so adapter.Update
                            // runs the insert command once for each.
                            DataRow dr = dt.NewRow();
                            dt.Rows.Add(dr);
                            dr["cInvCode"] = orderModules.Key.Code;
                            dr["cmocode"] = orderModules.Key.Order;
                            dr["XLH"] = module.Code;
                        }
                    }

                    // Commit happens only when every row was inserted; otherwise the method
                    // returns without committing or marking any order, and closing the connection
                    // rolls back the open transaction.
                    int insertedCount = adapter.Update(dt);
                    if (insertedCount == count)
                    {
                        // The serial rows are committed before any order is marked as written, so
                        // a failed commit leaves every order unmarked. An order whose save fails
                        // stays in the retry list (SaveFailedProductionOrders), and until then the
                        // next run replaces its rows again.
                        transaction.Commit();
                        foreach (var orderModules in datas)
                        {
                            // Setting IsCreate before Save stores true, so the next run drops
                            // these orders at the status-row check.
                            orderModules.Key.IsCreate = true;
                            orderModules.Key.Save(orderModules.Key._batchName);
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // 事物处理
                    transaction.Rollback();
                    // Rolls back the delete and the inserts, then passes the exception to the
                    // caller with no order marked.
                    throw ex;
                }
                finally
                {
                    if (conn != null) conn.Dispose();
                }
            }
            #endregion
        }

        #endregion


        /// <summary>
        /// 删除订单状态
        /// </summary>
        public static void DeleteOrderState(string batchCode, CalneVia.CData.SQL.SqlClient db)
        {
            // Removes every status row with this batch name, whatever its order, so those orders
            // appear in Get again; it runs on the caller's db, which the caller opens and
            // disposes.
            string sql = string.Format("delete from UFIDA_ProductionOrder where BatchName = '{0}'", EscapeSql(batchCode));
            db.ExecuteNonQuery(sql);
        }

        // 转义SQL字符串中的单引号
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: A'B
            // becomes A''B. null passes through unchanged.
            if (value == null) return null;
            return value.Replace("'", "''");
        }
    }
}
