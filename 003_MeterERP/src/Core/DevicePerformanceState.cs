/*
 * Holds one row of the MeterERP_DevicePerformanceState table as an object with a state code,
 * description, module state and level, and moves it between that table and memory. The static Get
 * overloads build objects from query results and then mark them old and clean. The internal
 * setters mark an object dirty only when a value really changes. Save then inserts a new object,
 * updates a dirty one, or writes nothing. Delete removes the stored row and marks the object new
 * again, and the equality operators compare by StateID alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalneVia.CData.Common;

namespace MeterERP.Core
{
    /// <summary>
    /// 设备状态
    /// </summary>
    [Serializable]
    public sealed class DevicePerformanceState : Savable
    {
        #region 成员

        /// <summary>
        /// Lookup value for the row: Get(Int32), the update query in Save and Delete all select by
        /// this code, and == compares on it.
        /// </summary>
        private Int32 _stateID;
        private String _stateDescription;
        /// <summary>
        /// Starts at ModuleState.Normal and is stored as the enum member's name in the NoteType
        /// column, not as a number.
        /// </summary>
        private ModuleState _moduleState = ModuleState.Normal;
        private Int32 _stateLevel;

        /// <summary>
        /// 状态编码
        /// </summary>
        public Int32 StateID
        {
            get { return _stateID; }
            internal set
            {
                // Returns before MakeDirty when the value is unchanged, so reassigning the same
                // code leaves a clean object clean.
                if (this.StateID == value) return;
                _stateID = value;
                this.MakeDirty();
            }
        }

        /// <summary>
        /// 状态描述
        /// </summary>
        public String StateDescription
        {
            get
            {
                // A null field reads as an empty string, so callers and Save never receive null
                // from this property.
                if (this._stateDescription == null)
                    this._stateDescription = string.Empty;

                return this._stateDescription;
            }
            internal set
            {
                // Compares through the getter, so on a null field, assigning string.Empty counts
                // as no change and does not mark the object dirty.
                if (this.StateDescription == value) return;
                _stateDescription = value;
                this.MakeDirty();

            }
        }

        /// <summary>
        /// 模块状态
        /// </summary>
        public ModuleState ModuleState
        {
            get { return _moduleState; }
            internal set
            {
                if (this._moduleState == value) return;
                _moduleState = value;
                this.MakeDirty();
            }
        }

        /// <summary>
        /// 状态等级
        /// </summary>
        public Int32 StateLevel
        {
            get { return _stateLevel; }
            internal set
            {
                if (_stateLevel == value) return;
                _stateLevel = value;
                this.MakeDirty();

            }
        }

        /// <summary>
        /// Private, so instances are created only inside this class. MakeNew flags a fresh object
        /// for the insert branch of Save, and the Get methods replace this with MakeOld after
        /// filling it.
        /// </summary>
        private DevicePerformanceState()
            : base()
        {
            this.MakeNew();
        }
        #endregion 成员

        #region 重写
        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Boolean operator ==(DevicePerformanceState r1, DevicePerformanceState r2)
        {
            // Two non-null instances are equal when their StateID values match, whatever their
            // other fields hold. Two nulls are equal, and null against an instance is not.
            // Example: objects with StateID 3 and descriptions "a" and "b" compare equal.
            if (!object.ReferenceEquals(r1, null) && !object.ReferenceEquals(r2, null))
                return r1.StateID == r2.StateID;
            else if (object.ReferenceEquals(r1, null) && object.ReferenceEquals(r2, null))
                return true;

            return false;

        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Boolean operator !=(DevicePerformanceState r1, DevicePerformanceState r2)
        {
            // Mirrors ==, so for any pair exactly one of == and != is true.
            if (!object.ReferenceEquals(r1, null) && !object.ReferenceEquals(r2, null))
                return !(r1.StateID == r2.StateID);
            else if (object.ReferenceEquals(r1, null) && object.ReferenceEquals(r2, null))
                return false;

            return true;
        }


        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equals and GetHashCode keep Savable's behaviour and do not use StateID the way the
            // operators do.
            return base.Equals(obj);
        }
        /// <summary>
        /// 比较
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion 重写
        #region 检索

        /// <summary>
        /// 检索 设备状态
        /// </summary>
        /// <returns></returns>
        public static DevicePerformanceState[] Get()
        {
            // Reads the whole table. A null table from GetDataTable gives null, while a table with
            // no rows gives an empty array.
            string queryString = string.Format("SELECT * FROM MeterERP_DevicePerformanceState");

            using (var db = MeterERP.Core.DB.SQLDB.NewDB())
            {
                using (DataTable dataTable = db.GetDataTable(queryString))
                {
                    if (dataTable == null)
                        return null;

                    List<DevicePerformanceState> collection
                        = new List<DevicePerformanceState>();

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        DevicePerformanceState result = new DevicePerformanceState();
                        
                        result.StateID = Convert.ToInt32(dataTable.Rows[i]["StateID"]);
                        // NoteType must hold a ModuleState member name as written by Save, or
                        // Enum.Parse throws. Convert.ToInt32 throws on DBNull in StateID or
                        // StateLevel. Either error fails the whole call, not just the row.
                        result.ModuleState = (ModuleState)Enum.Parse(typeof(ModuleState), Convert.ToString(dataTable.Rows[i]["NoteType"]));
                        result.StateDescription = Convert.ToString(dataTable.Rows[i]["StateDesc"]);
                        result.StateLevel = Convert.ToInt32(dataTable.Rows[i]["StateLevel"]);

                        // Filling the properties above marked the object dirty; MakeOld and
                        // MakeClean reset it so Save writes nothing until a value changes.
                        result.MakeOld();
                        result.MakeClean();
                        collection.Add(result);
                    }
                    return collection.ToArray();
                }
            }
        }
        /// <summary>
        /// 检索 设备状态
        /// </summary>
        /// <param name="stateID"></param>
        /// <returns></returns>
        public static DevicePerformanceState Get(Int32 stateID)
        {
            // No matching row returns null; if several rows match, only the first is used.
            string queryString = string.Format("SELECT * FROM MeterERP_DevicePerformanceState where StateID = {0} ", stateID);

            using (var db = MeterERP.Core.DB.SQLDB.NewDB())
            {
                using (DataTable dataTable = db.GetDataTable(queryString))
                {
                    if (dataTable == null)
                        return null;

                    if (dataTable.Rows.Count == 0)
                    {
                        dataTable.Dispose();
                        return null;
                    }
                    DevicePerformanceState result
                        = new DevicePerformanceState();

                    result.StateID = Convert.ToInt32(dataTable.Rows[0]["StateID"]);
                    result.ModuleState = (ModuleState)Enum.Parse(typeof(ModuleState), Convert.ToString(dataTable.Rows[0]["NoteType"]));
                    result.StateDescription = Convert.ToString(dataTable.Rows[0]["StateDesc"]);
                    result.StateLevel = Convert.ToInt32(dataTable.Rows[0]["StateLevel"]);

                    //应用程序方面的,仅仅用于是否需要保存的判断
                    result.MakeOld();
                    result.MakeClean();

                    return result;
                }
            }
        }

        #endregion 检索

        #region 动作

        /// <summary>
        /// 具体保存程序
        /// </summary>
        /// <returns></returns>
        public override Boolean Save(Database db)
        {
            string queryString;
            System.Data.DataTable dataTable;


            // IsNew picks the insert branch and IsDirty the update branch; an object that is
            // neither returns true without touching the database.
            if (this.IsNew) //判断是否需要保存
            {
                // The always-false condition yields an empty table that still carries the columns,
                // so NewRow has the schema to fill.
                queryString = "SELECT * FROM MeterERP_DevicePerformanceState where 1=2";
                try
                {
                    // The second argument is the key under which db holds this table;
                    // UpdateDataTable and DeleteDataTable are later called with the same string to
                    // write it back and release it.
                    using (dataTable = db.GetDataTable(queryString, queryString)) //开始添加
                    {
                        if (dataTable == null)
                            return false;

                        System.Data.DataRow dataRow = dataTable.NewRow();
                        dataTable.Rows.Add(dataRow);


                        // Insert writes StateID with the other fields; the update branch below
                        // leaves it untouched because it selects the row.
                        dataRow["StateID"] = StateID;
                        dataRow["NoteType"] = this.ModuleState.ToString();
                        dataRow["StateDesc"] = this.StateDescription;
                        dataRow["StateLevel"] = StateLevel;

                        // A failed write returns false before MakeOld and MakeClean, so the object
                        // stays new and a retry takes the insert branch again. The finally block
                        // still releases the table.
                        if (!db.UpdateDataTable(queryString))//进行更新,对数据库追加记录, 需要统一放置在一个相应的位置
                            return false;

                        //最后需要如下调用
                        this.MakeOld();
                        //最后需要如下调用
                        this.MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(queryString);//删除数据表,删除表以后，内存里面的最新执行的数据就不可用了，并且会被强制刷新，所以需要重新对数据表赋值
                }
            }
            else if (this.IsDirty) //否则不需要保存
            {

                // Update needs the row to exist already: with no row for this StateID the method
                // returns false and the object stays dirty.
                queryString = string.Format("SELECT * FROM MeterERP_DevicePerformanceState where StateID = {0} ", StateID);

                try
                {
                    using (dataTable = db.GetDataTable(queryString, queryString))
                    {
                        if (dataTable == null)
                            return false;

                        if (dataTable.Rows.Count < 1)
                            return false;

                        System.Data.DataRow dataRow = dataTable.Rows[0];

                        dataRow["NoteType"] = this.ModuleState.ToString();
                        dataRow["StateDesc"] = this.StateDescription;
                        dataRow["StateLevel"] = StateLevel;
                        if (!db.UpdateDataTable(queryString)) //进行更新,对数据库追加记录, 需要统一放置在一个相应的位置
                            return false;
                        //最后需要如下调用
                        this.MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(queryString); //删除数据表,删除表以后，内存里面的最新执行的数据就不可用了，并且会被强制GC刷新，所以需要重新对数据表赋值
                }
            }
            return true;
        }



        /// <summary>
        /// 删除当前设备状态
        /// </summary>
        /// <returns></returns>
        public override Boolean Delete(Database db)
        {
            // Fixed key for this table in db, shared by the update and release calls below.
            string tableKey = "deleteFlag";

            // An object never stored has no row to remove, so it counts as deleted without a
            // query.
            if (IsNew) return true;

            string queryString = string.Format("SELECT * FROM MeterERP_DevicePerformanceState where StateID = {0}  ", StateID);

            try
            {
                using (DataTable dataTable = db.GetDataTable(queryString, tableKey))
                {
                    if (dataTable == null)
                        return false;

                    if (dataTable.Rows.Count == 0)
                    {
                        dataTable.Dispose();
                        return false;
                    }

                    // Marks every returned row deleted; UpdateDataTable then sends the deletions.
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                        dataTable.Rows[i].Delete();

                    if (db.UpdateDataTable(tableKey))
                    {
                        // After a successful delete the object is new again, so a later Save
                        // inserts it under the same StateID.
                        this.MakeNew();
                        return true;
                    }
                    return false;
                }
            }
            finally
            {
                db.DeleteDataTable(tableKey);//删除数据表
            }
        }
        #endregion 动作

        #region Values
        /// <summary>
        /// 判null
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override bool IsFull(out string message)
        {
            // No field is checked: every instance counts as complete and the message is empty.
            message = string.Empty;

            return true;
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the description, which the getter never returns as null.
            return this.StateDescription;
        }
    }
}
