/*
 * Keeps one process-wide copy of the stored connection settings and opens SQL clients from it; the
 * static constructor loads them on first use, and ReInit reloads them after new settings are
 * saved.
 */
using CalneVia.CData.Common;
using CalneVia.CData.SQL;
namespace MeterERP.Core.DB
{
    public static class SQLDB
    {
        private static DBConnectinInfo _DBConnectInfo;

        static SQLDB()
        {
            ReInit();
        }

        /// <summary>
        /// 数据库
        /// </summary>
        public static SqlClient NewDB()
        {
            // With no config file DBConnectInfo is null and this line throws; the caller owns the
            // open client and disposes it, as ProductionLineTemplate.Get does.
            SqlClient db = new SqlClient(DBConnectInfo.Server, DBConnectInfo.Database, DBConnectInfo.User, DBConnectInfo.Password);
            db.Open();
            return db;
        }

        /// <summary>
        /// 数据库连接信息
        /// </summary>
        public static DBConnectinInfo DBConnectInfo
        {
            get { return _DBConnectInfo; }
        }

        /// <summary>
        /// 重新加载配置
        /// </summary>
        public static void ReInit()
        {
            _DBConnectInfo = DBConnectinInfo.Deserialize();
        }
    }
}
