/*
 * Wraps one ADO.NET connection from a provider factory, with at most one local transaction that
 * every created command joins while it is open. Queries come back as plain tables, or are kept
 * under a key with a command builder so UpdateDataTable can write edits back later. Callers must
 * call Open before any command, and BeginTransaction before work that must commit or roll back
 * together; Dispose rolls back whatever is left open. The table methods log failures and return
 * null or false, while the Execute methods let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace CalneVia.CData.Common
{
    /// <summary>
    /// 数据库访问基类：一个连接、一个本地事务，以及按键保存的可回写数据表
    /// </summary>
    public abstract class Database : IDisposable
    {
        private readonly DbProviderFactory _factory;
        private readonly DbConnection _connection;
        private DbTransaction _transaction;
        /// <summary>
        /// Maps a caller's key to the adapter that filled a table and that table, so the adapter's
        /// generated commands can later write that same table's changes back.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<DbDataAdapter, DataTable>> _tables = new Dictionary<string, KeyValuePair<DbDataAdapter, DataTable>>();

        protected Database(DbProviderFactory factory, string connectionString)
        {
            _factory = factory;
            _connection = factory.CreateConnection();
            _connection.ConnectionString = connectionString;
        }

        /// <summary>
        /// 数据库连接
        /// </summary>
        public DbConnection Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// 当前打开的事务，没有时为 null
        /// </summary>
        public DbTransaction Transaction
        {
            get { return _transaction; }
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            _connection.Open();
        }

        public void BeginTransaction()
        {
            // Every command that CreateCommand builds after this call carries the new transaction.
            _transaction = _connection.BeginTransaction();
        }

        public void Commit()
        {
            if (_transaction == null) return;
            _transaction.Commit();
            _transaction = null;
        }

        /// <summary>
        /// 回滚当前事务；没有事务时什么也不做
        /// </summary>
        public void Rollback()
        {
            if (_transaction == null) return;
            // The field is cleared before the rollback call, so if Rollback throws the object
            // already counts as having no transaction and Dispose will not try again.
            DbTransaction tran = _transaction;
            _transaction = null;
            tran.Rollback();
        }

        private DbCommand CreateCommand(string sql)
        {
            DbCommand command = _connection.CreateCommand();
            command.CommandText = sql;
            // Null when no transaction is open, and the command then runs on its own.
            command.Transaction = _transaction;
            return command;
        }

        /// <summary>
        /// 执行查询并返回数据表；失败时返回 null
        /// </summary>
        public DataTable GetDataTable(string sql)
        {
            try
            {
                DbDataAdapter adapter = _factory.CreateDataAdapter();
                adapter.SelectCommand = CreateCommand(sql);
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
            catch (Exception exp)
            {
                MeterERP.ErrorLog.Error.Save(exp.Message, exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 执行查询并把数据表保存在指定的键下，之后可用 UpdateDataTable 回写它的修改；失败时返回 null
        /// </summary>
        public DataTable GetDataTable(string sql, string key)
        {
            try
            {
                DbDataAdapter adapter = _factory.CreateDataAdapter();
                adapter.SelectCommand = CreateCommand(sql);
                DbCommandBuilder builder = _factory.CreateCommandBuilder();
                // OverwriteChanges makes the generated UPDATE and DELETE find rows by primary key
                // alone, so the select must return that key for those commands to be built.
                builder.ConflictOption = ConflictOption.OverwriteChanges;
                builder.DataAdapter = adapter;
                DataTable table = new DataTable();
                adapter.Fill(table);
                // A second call with the same key replaces the earlier adapter and table, and the
                // earlier table is no longer tracked.
                _tables[key] = new KeyValuePair<DbDataAdapter, DataTable>(adapter, table);
                return table;
            }
            catch (Exception exp)
            {
                MeterERP.ErrorLog.Error.Save(exp.Message, exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 把指定键下数据表的新增、修改和删除写回数据库（在当前事务中）
        /// </summary>
        public bool UpdateDataTable(string key)
        {
            KeyValuePair<DbDataAdapter, DataTable> keyed;
            // A null or unknown key returns false without touching the database.
            if (key == null || !_tables.TryGetValue(key, out keyed)) return false;
            try
            {
                // The builder's commands take their transaction from the select command.
                keyed.Key.SelectCommand.Transaction = _transaction;
                // DbDataAdapter.Update sends the added, modified and deleted rows and then accepts
                // their changes, so calling again with no new edits writes nothing.
                keyed.Key.Update(keyed.Value);
                return true;
            }
            catch (Exception exp)
            {
                MeterERP.ErrorLog.Error.Save(exp.Message, exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 释放指定键下的数据表
        /// </summary>
        public void DeleteDataTable(string key)
        {
            if (key == null) return;
            // Removing a key that is not there does nothing, and the DataTable itself is not
            // disposed.
            _tables.Remove(key);
        }

        public DbDataReader ExecuteReader(string sql)
        {
            // The caller owns the reader, and the connection stays busy until the reader is
            // closed.
            return CreateCommand(sql).ExecuteReader();
        }

        public object ExecuteScalar(string sql)
        {
            return CreateCommand(sql).ExecuteScalar();
        }

        public int ExecuteNonQuery(string sql)
        {
            return CreateCommand(sql).ExecuteNonQuery();
        }

        /// <summary>
        /// 回滚未提交的事务并关闭连接
        /// </summary>
        public void Dispose()
        {
            // Rollback errors are swallowed so that the table list is still cleared and the
            // connection still disposed.
            try { Rollback(); }
            catch { }
            _tables.Clear();
            _connection.Dispose();
        }
    }
}
