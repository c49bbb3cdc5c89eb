/*
 * Links a person to the modules they may use, with one MeterERP_Role row per module holding its id
 * and an enabled flag. GetRole loads those rows, fetches the ModuleInfo objects through
 * ModuleInfo.Get and copies each row's flag onto the matching module; the indexer, Contain and
 * IsUsable then search that in-memory list by command name. Save inserts all rows for a new role,
 * and for an existing one deletes the person's rows and writes the current list again. The static
 * CurrentRole is shared across the process and read by other screens, such as the assembly bench
 * when it records who finished an assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CalneVia.CData.SQL;
using MeterERP.Core;
using MeterERP.Core.DB;

namespace MeterERP.Authorization
{
    public class Role : Savable
    {
        #region "構造数"
        /// <summary>
        /// New roles start unsaved with an empty module list.
        /// </summary>
        private Role()
        {
            MakeNew();
        }
        #endregion

        #region "属性変量"
        /// <summary>
        /// Shared by every caller in the process; it stays null until some caller assigns it.
        /// </summary>
        private static Role _currentRole;//当前角色

        private PersonInfo _personInfo;//人员信息

        /// <summary>
        /// 模块列表
        /// </summary>
        private List<ModuleInfo> _moduleList = new List<ModuleInfo>();
        #endregion

        #region "属性"
        public static Role CurrentRole { get {  return _currentRole;}
                                         set { _currentRole = value;} }

        public PersonInfo PersonInfo
        {
            get { return _personInfo; }
            private set 
            {
                // Uses PersonInfo's overloaded ==, so a different object with the same field
                // values is not treated as a change.
                if (_personInfo == value) return;
                _personInfo = value;
                base.MakeDirty();
            }
        }

        /// <summary>
        /// 获取模块信息
        /// </summary>
        /// <param name="moduleCmdName">模块命令名</param>
        /// <returns></returns>
        public ModuleInfo this[string moduleCmdName] 
        {
            get 
            {
                // Linear search that returns the first module with this command name, or null.
                for (int i = 0; i < _moduleList.Count;i++)
                    if (_moduleList[i].ModuleCmdName == moduleCmdName) return _moduleList[i];
                return null;
            }     
        }

        /// <summary>
        /// 判断模块是否被禁用
        /// </summary>
        /// <param name="moduleCmdName"></param>
        /// <returns></returns>
        public bool IsUsable(string moduleCmdName)
        {
            // An absent module counts as unusable instead of raising an error.
            if (!Contain(moduleCmdName)) return false;
            return this[moduleCmdName].Enabled;
        }
        #endregion

        #region "方法"

        /// <summary>
        /// 获取模块数组
        /// </summary>
        /// <returns></returns>
        public ModuleInfo[] GetModuleArray() 
        {
            return _moduleList.ToArray();
        }

        /// <summary>
        /// 判断是否存在该模块命令
        /// </summary>
        /// <param name="moduleCmdName"></param>
        /// <returns></returns>
        public bool Contain(string moduleCmdName)
        {
            for (int i = 0; i < _moduleList.Count; i++)
            {
                if (_moduleList[i].ModuleCmdName == moduleCmdName) 
                    return true;
            }
            return false;
        }

        public bool Contain(ModuleInfo module)
        {
            // IndexOf relies on ModuleInfo's Equals; when that finds nothing, a different object
            // with the same command name still counts as contained.
            if (_moduleList.IndexOf(module) > -1) return true;
            return Contain(module.ModuleCmdName);
        }

        /// <summary>
        /// 清空模块信息
        /// </summary>
        public void ClearModuleInfo() 
        {
            _moduleList.Clear();
            MakeDirty();
        }

        /// <summary>
        /// 添加模块
        /// </summary>
        /// <param name="mi"></param>
        public void Add(ModuleInfo mi) 
        {
            // Duplicates are not checked, and each one becomes its own row on Save.
            _moduleList.Add(mi);
            MakeDirty();
        }

        /// <summary>
        /// 创建一个新角色
        /// </summary>
        /// <param name="personInfo"></param>
        /// <returns></returns>
        public static Role New(PersonInfo personInfo)
        {
            if (personInfo == null) return null;
            Role role = new Role();
            // Set through the field, so the role is new without being marked dirty by the
            // assignment.
            role._personInfo = personInfo;
            return role;
        }

        /// <summary>
        /// 获取指定人员的角色
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        public static Role GetRole(PersonInfo person) 
        {
            if (person == null) return null;
            // Quotes in the guid are doubled before embedding; a person without rows has no role
            // and gets null.
            string sql = string.Format("SELECT * FROM MeterERP_Role WHERE MeterERP_PersonInfo_PersonGuid = '{0}' ", person.PersonGuid.Replace("'", "''"));
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (dt == null || dt.Rows.Count == 0)  return null;
                    List<string> idlist = new List<string>();
                    List<bool> enablelist = new List<bool>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        idlist.Add(Convert.ToString(dt.Rows[i]["MeterERP_ModuleInfo_ID"]));
                        enablelist.Add(Convert.ToBoolean(dt.Rows[i]["ModuleEnabled"]));
                    }
                    // Ids go in as text and each returned module is matched back to its row by
                    // Id.ToString(); with repeated ids, IndexOf takes the flag of the first such
                    // row.
                    ModuleInfo[] modules = ModuleInfo.Get(idlist.ToArray());
                    if (modules != null)
                    {
                        for (int i = 0; i < modules.Length; i++)
                        {
                            int index = idlist.IndexOf(modules[i].Id.ToString());
                            if (index > -1) modules[i].Enabled = enablelist[index];
                        }
                    }
                    // The PersonInfo setter marks the role dirty, so MakeClean and MakeOld follow
                    // to present it as an unchanged saved role.
                    Role role = new Role();
                    role.PersonInfo = person;
                    role._moduleList.Clear();
                    if (modules != null) role._moduleList.AddRange(modules);
                    role.MakeClean();
                    role.MakeOld();
                    return role;
                } 
            }
        }
        #endregion

        #region "抽象方法"
        public override bool IsFull(out string message)
        {
            message = string.Empty;
            return true;
        }

        public override bool Save(CalneVia.CData.Common.Database db)
        {
            string sql;
            //新建
            if (base.IsNew)
            {
                // 1=2 yields an empty table with the role columns; an empty module list inserts
                // nothing but the role is still marked saved.
                sql = "SELECT * FROM MeterERP_Role WHERE 1=2";
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        if (dt == null) return false;
                        for (int i = 0; i < _moduleList.Count; i++)
                        {
                            DataRow row = dt.NewRow();
                            dt.Rows.Add(row);
                            row["MeterERP_PersonInfo_PersonGuid"] = _personInfo.PersonGuid;
                            row["MeterERP_ModuleInfo_ID"] = _moduleList[i].Id.ToString();
                            // The flag is stored as the text of a bool, the form GetRole reads
                            // back through Convert.ToBoolean.
                            row["ModuleEnabled"] = _moduleList[i].Enabled.ToString();
                        }
                        if (!db.UpdateDataTable(sql)) return false;
                        this.MakeOld();
                        this.MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(sql);
                }
            }
            else
            {
                if (!base.IsDirty)
                {
                    return true;
                }
                sql = string.Format("SELECT * FROM MeterERP_Role WHERE MeterERP_PersonInfo_PersonGuid ='{0}' ", this.PersonInfo.PersonGuid.Replace("'", "''"));
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        if (dt == null) return false;
                        // Existing rows are marked deleted and the whole list is added again, so
                        // one UpdateDataTable call replaces the person's set of modules.
                        for (int rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
                        {
                            dt.Rows[rowIndex].Delete();
                        }
                        for (int i = 0; i < _moduleList.Count; i++)
                        {
                            DataRow row = dt.NewRow();
                            dt.Rows.Add(row);
                            row["MeterERP_PersonInfo_PersonGuid"] = _personInfo.PersonGuid;
                            row["MeterERP_ModuleInfo_ID"] = _moduleList[i].Id.ToString();
                            row["ModuleEnabled"] = _moduleList[i].Enabled.ToString();
                        }
                        if (!db.UpdateDataTable(sql)) return false;
                        this.MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(sql);
                }
            }
            return true;
        }

        public override bool Delete(CalneVia.CData.Common.Database db)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
