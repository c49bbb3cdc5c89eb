/*
 * Plain record of one row of the MeterERP_ModuleInfo table, with static Get methods that load
 * either chosen rows by id or every row. Both readers open a connection from SQLDB.NewDB, read the
 * whole result into a DataTable and copy the ID, ParentId, ModuleName and ModuleCmdName columns
 * into new objects. Enabled is not filled from the table, so loaded objects carry false until a
 * caller sets it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MeterERP.Core.DB;
using CalneVia.CData.SQL;
using CalneVia.CData.Common;

namespace MeterERP.Authorization
{
    public class ModuleInfo
    {
        private int _id;
        private int _parentId;
        private string _moduleName;
        private string _moduleCmdName;
        private bool _enabled;

        #region Property
        /// <summary>
        /// ID
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// ParentId
        /// </summary>
        public int ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }
        /// <summary>
        /// ModuleName
        /// </summary>
        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }
        /// <summary>
        /// ModuleCmdName
        /// </summary>
        public string ModuleCmdName
        {
            get { return _moduleCmdName; }
            set { _moduleCmdName = value; }
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        #endregion

        /// <summary>
        /// 读取指定的模块的列表
        /// </summary>
        /// <param name="moduleInfo_IDs">制定的模块列表;如果该值为空则返回 null</param>
        /// <returns></returns>
        public static ModuleInfo[] Get(string[] moduleInfo_IDs)
        {
            // A null array gives null, while an array with no usable id gives an empty array, so
            // callers must handle both results.
            if (moduleInfo_IDs == null) return null;

            List<string> ids = new List<string>();
            foreach (string moduleInfoId in moduleInfo_IDs)
            {
                int parsedId;
                // Only entries that parse as integers are kept, and they are written back in
                // canonical form, so the IN list holds plain numbers; e.g. {"3", "x", " 07"}
                // becomes "3,7".
                if (int.TryParse(moduleInfoId, out parsedId)) ids.Add(parsedId.ToString());
            }
            // An empty IN list is invalid SQL; with no id nothing can match.
            if (ids.Count == 0) return new ModuleInfo[0];

            // Duplicate ids do no harm, since IN matches each row once; rows come back in the
            // order the database chooses, not in the order of the input.
            string selectText = string.Format("SELECT * "
                + " FROM MeterERP_ModuleInfo where id in ({0})", string.Join(",", ids.ToArray()));

            using (SqlClient sqlDB = SQLDB.NewDB())
            using (DataTable tbl = sqlDB.GetDataTable(selectText))
            {
                // A null table is passed on as null.
                if (tbl == null) return null;

                List<ModuleInfo> infos = new List<ModuleInfo>();
                for (int rowIndex = 0; rowIndex < tbl.Rows.Count; rowIndex++)
                {
                    ModuleInfo moduleInfo = new ModuleInfo();
                    // Convert.ToInt32 throws if ID or ParentId holds a database null.
                    moduleInfo.Id = Convert.ToInt32(tbl.Rows[rowIndex]["ID"]);
                    moduleInfo.ParentId = Convert.ToInt32(tbl.Rows[rowIndex]["ParentId"]);
                    moduleInfo.ModuleName = Convert.ToString(tbl.Rows[rowIndex]["ModuleName"]);
                    moduleInfo.ModuleCmdName = Convert.ToString(tbl.Rows[rowIndex]["ModuleCmdName"]);
                    infos.Add(moduleInfo);
                }
                return infos.ToArray();
            }
        }

        /// <summary>
        /// 读取全部模块的列表
        /// </summary>
        /// <returns></returns>
        public static ModuleInfo[] Get()
        {
            // The where 1=1 clause matches every row.
            string cmdText = @"SELECT * FROM MeterERP_ModuleInfo where 1=1 ";

            using (SqlClient sqlDB = SQLDB.NewDB())
            using (DataTable tbl = sqlDB.GetDataTable(cmdText))
            {
                if (tbl == null) return null;

                List<ModuleInfo> infos = new List<ModuleInfo>();
                for (int rowIndex = 0; rowIndex < tbl.Rows.Count; rowIndex++)
                {
                    ModuleInfo moduleInfo = new ModuleInfo();
                    moduleInfo.Id = Convert.ToInt32(tbl.Rows[rowIndex]["ID"]);
                    moduleInfo.ParentId = Convert.ToInt32(tbl.Rows[rowIndex]["ParentId"]);
                    moduleInfo.ModuleName = Convert.ToString(tbl.Rows[rowIndex]["ModuleName"]);
                    moduleInfo.ModuleCmdName = Convert.ToString(tbl.Rows[rowIndex]["ModuleCmdName"]);
                    infos.Add(moduleInfo);
                }
                return infos.ToArray();
            }
        }
    }
}
