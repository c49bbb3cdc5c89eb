/*
 * SQL Server version of Database: builds a SQL Server–authentication connection string from
 * server, database, user and password, and hands it with the SqlClient factory to the base class.
 */
using System.Data.SqlClient;
using CalneVia.CData.Common;

namespace CalneVia.CData.SQL
{
    /// <summary>
    /// Microsoft SQL Server 数据库（SQL Server 身份验证）
    /// </summary>
    public class SqlClient : Database
    {
        public SqlClient(string server, string database, string user, string password)
            : base(SqlClientFactory.Instance, new SqlConnectionStringBuilder
            {
                DataSource = server,
                InitialCatalog = database,
                UserID = user,
                Password = password,
            }.ConnectionString)
        {
        }

        /// <summary>
        /// 数据库连接
        /// </summary>
        public new SqlConnection Connection
        {
            // Hides the base property with the concrete type; the cast holds because the base
            // connection came from SqlClientFactory.
            get { return (SqlConnection)base.Connection; }
        }
    }
}
