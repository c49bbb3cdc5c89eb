/*
 * Holds one configuration entry (its class, sign and data text) and moves it to and from the
 * MeterERP_Config table. New creates an unsaved entry, Get loads one entry by its sign, and
 * GetArray loads all entries of a class; both loaders reset the change flags from the Savable base
 * after filling the fields. Save then uses those flags: a new entry is inserted and gets its
 * identity back, a changed one is updated by Id, and an unchanged one is left alone. The setters
 * mark the entry dirty only when the value really changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalneVia.CData.SQL;
using MeterERP.Core.DB;
using CalneVia.CData.Common;

namespace MeterERP.Core.Setting
{
    /// <summary>
    /// 配置内容
    /// </summary>
    [Serializable]
    public class Config : Core.Savable
    {
        /// <summary>
        /// Set from the ID column in Get and GetArray, and from the new identity after an insert.
        /// </summary>
        int _id;
        /// <summary>
        /// 配置类型
        /// </summary>
        string _configClass;
        /// <summary>
        /// 配置名称（唯一的字段）
        /// </summary>
        string _configSign;
        /// <summary>
        /// 配置数据
        /// </summary>
        string _configData;

        /// <summary>
        /// Private, so instances come only from New, Get and GetArray. MakeNew marks the object as
        /// not yet stored, so Save takes the insert path.
        /// </summary>
        Config()
        {
            MakeNew();
        }

        public int Id
        {
            get { return _id; }
            set
            {
                // Comparing before assigning keeps an unchanged value from marking the object
                // dirty and causing a needless update in Save.
                if (Id == value) return;
                _id = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 配置类型
        /// </summary>
        public string ConfigClass
        {
            get
            {
                // Null is turned into an empty string on read, so readers and Save never see null.
                // Assigning null still stores null and marks the object dirty, and the next read
                // turns it into an empty string.
                if (_configClass == null) _configClass = string.Empty;
                return _configClass;
            }
            set
            {
                if (ConfigClass == value) return;
                _configClass = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 配置名称（唯一的字段）
        /// </summary>
        public string ConfigSign
        {
            get
            {
                if (_configSign == null) _configSign = string.Empty;
                return _configSign;
            }
            set
            {
                if (ConfigSign == value) return;
                _configSign = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 配置数据
        /// </summary>
        public string ConfigData
        {
            get
            {
                if (_configData == null) _configData = string.Empty;
                return _configData;
            }
            set
            {
                if (ConfigData == value) return;
                _configData = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 新建配置
        /// </summary>
        /// <param name="configSign">配置签名</param>
        /// <returns>新的配置</returns>
        public static Config New(string configSign)
        {
            Config config = new Config();
            // Writes the field directly, so the new object is not marked dirty. Save still inserts
            // it because it is new.
            config._configSign = configSign;
            return config;
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="configSign">配置签名</param>
        /// <returns>配置</returns>
        public static Config Get(string configSign)
        {
            // Single quotes in the sign are doubled before being placed inside the quoted SQL
            // literal, and a null sign is searched as an empty string.
            string sqlStr = string.Format("select * from MeterERP_Config where ConfigSign = '{0}'", (configSign ?? string.Empty).Replace("'", "''"));
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable table = db.GetDataTable(sqlStr))
                {
                    // A null table ends the call with null, while an empty result returns a fresh
                    // unsaved Config for that sign. Callers can therefore tell a failed query
                    // apart from a missing entry.
                    if (table == null) return null;
                    if (table.Rows.Count == 0) return New(configSign);
                    Config config = new Config();
                    // If several rows share the sign, only the first row is read.
                    config.Id = Convert.ToInt32(table.Rows[0]["ID"]);
                    config.ConfigClass = Convert.ToString(table.Rows[0]["ConfigClass"]);
                    config.ConfigSign = Convert.ToString(table.Rows[0]["ConfigSign"]);
                    config.ConfigData = Convert.ToString(table.Rows[0]["ConfigData"]);
                    // The setters above mark the object dirty, so MakeOld and MakeClean must come
                    // last to leave a loaded object as stored and unchanged. Calling them before
                    // the setters would make the next Save write the row back.
                    config.MakeOld();
                    config.MakeClean();
                    return config;
                }
            }
        }


        /// <summary>
        /// Loads every row whose ConfigClass equals configClass. No matching rows give an empty
        /// array, and a null table gives null.
        /// </summary>
        public static Config[] GetArray(string configClass)
        {
            string sqlStr = string.Format("select * from MeterERP_Config where ConfigClass = '{0}'", (configClass ?? string.Empty).Replace("'", "''"));
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable table = db.GetDataTable(sqlStr))
                {
                    if (table == null) return null;
                    List<Config> configs = new List<Config>();
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        Config config = new Config();
                        config.Id = Convert.ToInt32(table.Rows[i]["ID"]);
                        config.ConfigClass = Convert.ToString(table.Rows[i]["ConfigClass"]);
                        config.ConfigSign = Convert.ToString(table.Rows[i]["ConfigSign"]);
                        config.ConfigData = Convert.ToString(table.Rows[i]["ConfigData"]);
                        config.MakeOld();
                        config.MakeClean();
                        configs.Add(config);
                    }
                    return configs.ToArray();
                }
            }
        }
        /// <summary>
        /// 设置保存中检查
        /// </summary>
        /// <param name="message">响应信息</param>
        /// <returns>检查结果(为False拒绝保存)</returns>
        public override bool IsFull(out string message)
        {
            message = string.Empty;
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <returns>为False,表示未执行</returns>
        public override bool Save(Database db)
        {
            // A new object is inserted and a dirty one updated by ID. An object that is neither
            // returns true without touching the database.
            if (IsNew)
            {
                // The 1=2 condition yields an empty table with the column schema, used to insert
                // one row. ID is not written here; the new identity is read back.
                string sql = "SELECT * FROM MeterERP_Config where 1=2";
                try
                {
                    // The same sql text is passed to GetDataTable, UpdateDataTable and
                    // DeleteDataTable. The finally block calls DeleteDataTable even when the save
                    // returns early or throws.
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        if (dt == null) return false;

                        DataRow dr = dt.NewRow();
                        dt.Rows.Add(dr);
                        dr["ConfigClass"] = this.ConfigClass;
                        dr["ConfigSign"] = this.ConfigSign;
                        dr["ConfigData"] = this.ConfigData;
                        if (!db.UpdateDataTable(sql)) return false;
                        // @@IDENTITY is read on the same db object right after the insert, so Id
                        // matches the new row. _id is set directly so that the object does not
                        // turn dirty again.
                        _id = Convert.ToInt32(db.ExecuteScalar("select @@IDENTITY"));
                        // MakeOld moves the object to the update path, so a later Save after edits
                        // updates this row instead of inserting another.
                        MakeOld();
                        MakeClean();
                    }
                }
                finally { db.DeleteDataTable(sql); }
            }
            else if (IsDirty)
            {
                string sql = string.Format("SELECT * FROM MeterERP_Config where ID = {0} ", Id);
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        // A missing row makes Save return false and leaves the object dirty.
                        if (dt == null || dt.Rows.Count < 1) return false;
                        DataRow dr = dt.Rows[0];
                        dr["ConfigClass"] = this.ConfigClass;
                        dr["ConfigSign"] = this.ConfigSign;
                        dr["ConfigData"] = this.ConfigData;
                        if (!db.UpdateDataTable(sql)) return false;
                        MakeClean();
                    }
                }
                finally { db.DeleteDataTable(sql); }
            }
            return true;
        }

        /// <summary>
        /// 删除该内容
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <returns>是否删除成功(为False,表示未执行)</returns>
        public override bool Delete(Database db)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
