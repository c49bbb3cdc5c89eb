/*
 * Keeps, for each meter type, the list of component types that take part in the assembly release
 * check, each flagged as necessary or not. These are stored as one row per component in
 * MeterERP_MeterComponentBeAssemblyState. The static Get methods read those rows joined with
 * MeterERP_CodeRult_PartMark for each component's abbreviation and group them by MeterType. Each
 * group is wrapped in one object whose nested State items point back to it. Changing a State marks
 * the parent dirty, and Save then either inserts all rows or reconciles the stored rows with the
 * list by component type.
 */
using System;
using System.Data;
using System.Collections.Generic;
using CalneVia.CData.Common;

namespace MeterERP.Core.MeterComponent
{
    /// <summary>
    /// 组部件放行条件
    /// </summary>
    public class MeterComponentBeAssemblyState : Savable
    {
        #region Define
        /// <summary>
        /// 组部件放行状态
        /// </summary>
        public class State
        {
            /// <summary>
            /// Owner whose MakeDirty the setters call; the Get methods pass in the object they are
            /// building.
            /// </summary>
            private MeterComponentBeAssemblyState _parent;

            private string _elementName;

            private string _elementByname;

            /// <summary>
            /// Abbreviation from the joined PartMark column; it is only read for display and Save
            /// never writes it.
            /// </summary>
            private string _shortened;

            private Boolean _necessary;

            internal State(
                MeterComponentBeAssemblyState parent,
                string elementName, 
                string elementByName,
                Boolean necessary)
            {
                _parent = parent;
                _elementName = elementName;
                _elementByname = elementByName;
                _necessary = necessary;
            }

            /// <summary>
            /// 部件
            /// </summary>
            public string ElementName 
            {
                get { return _elementName; }
                set
                {
                    // Unlike ElementByname, no null mapping happens here; an unchanged value
                    // returns before the parent is marked dirty.
                    if (value == this.ElementName) return;

                    _elementName = value;
                    _parent.MakeDirty();
                }
            }

            /// <summary>
            /// 部件中文名称
            /// </summary>
            public string ElementByname
            {
                get
                {
                    if (_elementByname == null)
                        _elementByname = string.Empty;

                    return _elementByname;
                }
                set 
                { 
                    // Null is turned into an empty string before the comparison, so setting null
                    // on an empty name is no change and leaves the parent clean.
                    if (value == null)
                        value = string.Empty;

                    if (this.ElementByname == value) return;

                    _elementByname = value;
                    _parent.MakeDirty();
                }
            }

            /// <summary>
            /// 缩写
            /// </summary>
            public string Shortened 
            {
                get
                {
                    if (_shortened == null)
                        _shortened = string.Empty;

                    return _shortened;
                }
                // Internal and without MakeDirty, so filling it while loading keeps the freshly
                // built parent clean; there is no column for Save to write it to anyway.
                internal set
                {
                    if (value == null)
                        value = string.Empty;

                    if (this.Shortened == value) return;

                    _shortened = value;
                }
            }
            /// <summary>
            /// 必须
            /// </summary>
            public Boolean Necessary
            {
                get
                {
                    return _necessary;
                }
                set
                {
                    if (_necessary == value) return;

                    _necessary = value;
                    // The dirty flag lives on the parent, because Save always writes the State
                    // list as a whole.
                    _parent.MakeDirty();
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return ElementByname;
            }
        }
        #endregion

        #region Members

        /// <summary>
        /// Set once by the constructor and read through MeterType; it keys the update query in Save
        /// and the query in Delete.
        /// </summary>
        private string _moduleType;

        /// <summary>
        /// List order is what Save turns into OrderID on insert; Get(string) fills it in OrderID
        /// order.
        /// </summary>
        private List<State> _stateList
            = new List<State>();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="moduleType"></param>
        private MeterComponentBeAssemblyState(string moduleType)
        {
            _moduleType = moduleType;

            this.MakeNew();

        }
        /// <summary>
        /// 模块类型
        /// </summary>
        public string MeterType
        {
            get { return _moduleType; }
        }

        /// <summary>
        /// 组件状态
        /// </summary>
        public State[] StateArray
        {
            get
            {
                // Returns a new array on each call, so adding to or removing from it leaves the
                // list unchanged. The State objects inside are shared, and editing them still
                // marks this object dirty.
                return _stateList.ToArray();
            }
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public State this[int index]
        {
            // Positional access that throws for an index outside 0 to Count - 1, as List<T> does.
            get { return _stateList[index]; }
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        public State this[string elementType]
        {
            get
            {
                // Returns the first State whose ElementName equals elementType exactly (ordinal,
                // case-sensitive), or null when none matches.
                if (this.StateArray.Length == 0) return null;

                for (int i = 0; i < _stateList.Count; i++)
                {
                    if (_stateList[i].ElementName == elementType)
                        return _stateList[i];
                }
                return null;
            }
        }
        /// <summary>
        /// 包含
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        public Boolean Contain(ModuleClass elementType)
        {
            // Same search as the string indexer, but keyed by the ModuleClass's Name and returning
            // only whether a match exists.
            if (this.StateArray.Length == 0) return false;

            for (int i = 0; i < _stateList.Count; i++)
            {
                if (_stateList[i].ElementName == elementType.Name)
                    return true;
            }
            return false;
        }
        #endregion


        #region 静态方法
        /// <summary>
        /// 转义字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote lets the value sit inside a quoted literal, both in SQL
            // text and in DataTable.Select filters. Example: a'b becomes a''b. Null stays null,
            // which string.Format then renders as empty.
            if (value == null) return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 检索 放行条件集
        /// </summary>
        /// <returns></returns>
        public static MeterComponentBeAssemblyState[] Get()
        {
            // One query covers all meter types. The left join keeps components with no PartMark
            // entry, and their Shortened then reads as an empty string.
            string queryString = "select A.*,B.PartMark "
                + "from MeterERP_MeterComponentBeAssemblyState as A "
                + "left join MeterERP_CodeRult_PartMark as B "
                + "on A.ComponentType = B.PartType "
                + "order by A.OrderID";

            using (var db = MeterERP.Core.DB.SQLDB.NewDB())
            {
                using (DataTable table = db.GetDataTable(queryString))
                {
                    // Returns null, not an empty array, when the table is missing or has no rows.
                    if (table == null || table.Rows.Count == 0)
                        return null;
                    List<string> meterTypes = new List<string>();

                    // Collects distinct MeterType values in the order they first appear in the
                    // OrderID-sorted result. Example: rows with types X, Y, X give [X, Y] and so
                    // two objects.
                    for (int j = 0; j < table.Rows.Count; j++)
                    {
                        string meterType = Convert.ToString(table.Rows[j]["MeterType"]);
                        if (!meterTypes.Contains(meterType)) 
                            meterTypes.Add(meterType);
                    }
                    List<MeterComponentBeAssemblyState> collection = new List<MeterComponentBeAssemblyState>();

                    for (int j = 0; j < meterTypes.Count; j++)
                    {
                        // Picks this type's rows out of the table already loaded instead of
                        // querying again.
                        DataRow[] typeRows = table.Select(string.Format("MeterType = '{0}' ", EscapeSql(meterTypes[j])));


                        MeterComponentBeAssemblyState result = new MeterComponentBeAssemblyState(meterTypes[j]);

                        for (int i = 0; i < typeRows.Length; i++)
                        {
                            State item = new State(
                                result,
                                Convert.ToString(typeRows[i]["ComponentType"]),
                                Convert.ToString(typeRows[i]["ComponentByName"]),
                                Convert.ToBoolean(typeRows[i]["Necessary"]));
                            // Set through the internal setter, which does not dirty the parent.
                            item.Shortened = Convert.ToString(typeRows[i]["PartMark"]);

                            result._stateList.Add(item);
                        }

                        // The constructor called MakeNew. MakeOld and MakeClean mark the loaded
                        // object as matching the database, so Save skips it until a State changes.
                        result.MakeOld();
                        result.MakeClean();
                        collection.Add(result);
                    }

                    return collection.ToArray();
                }
            }
        }
        /// <summary>
        /// 检索 放行条件
        /// </summary>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        public static MeterComponentBeAssemblyState Get(string moduleType)
        {
            // moduleType must be non-null because ToString is called on it. A type with no rows
            // gives null rather than an empty object.
            string queryString = string.Format(
                  "select A.*,B.PartMark "
                + "from MeterERP_MeterComponentBeAssemblyState as A "
                + "left join MeterERP_CodeRult_PartMark as B "
                + "on A.ComponentType = B.PartType "
                + "where A.MeterType = '{0}'  "
                + "order by OrderID", EscapeSql(moduleType.ToString()));


            using (var db = MeterERP.Core.DB.SQLDB.NewDB())
            {
                using (DataTable table = db.GetDataTable(queryString))
                {
                    if (table == null || table.Rows.Count == 0)
                        return null;

                    MeterComponentBeAssemblyState result = new MeterComponentBeAssemblyState(moduleType);

                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        State item = new State(
                            result,
                            Convert.ToString(table.Rows[i]["ComponentType"]),
                            Convert.ToString(table.Rows[i]["ComponentByName"]),
                            Convert.ToBoolean(table.Rows[i]["Necessary"]));
                        item.Shortened = Convert.ToString(table.Rows[i]["PartMark"]);

                        result._stateList.Add(item);
                    }

                    result.MakeOld();
                    result.MakeClean();

                    return result;
                }
            }
        }

        #endregion

        #region 动作

        /// <summary>
        /// 表保存状态
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override Boolean IsFull(out string message)
        {
            message = string.Empty;
            // Only the meter type is required; an empty State list is accepted.
            if (string.IsNullOrEmpty(this.MeterType))
            {
                message = "仪表类型不能为空！";
                return false;
            }
            else
                return true;
        }


        /// <summary>
       /// 具体保存程序
       /// </summary>
       /// <returns></returns>
        public override Boolean Save(Database db)
        {
            string queryString;
            System.Data.DataTable dataTable;

            // IsNew inserts and IsDirty reconciles; otherwise nothing is written and the method
            // returns true.
            if (this.IsNew) //判断是否需要保存
            {
                // The false condition returns no rows but supplies the column layout for NewRow.
                queryString = "SELECT * FROM MeterERP_MeterComponentBeAssemblyState where 1=2";
                try
                {
                    using (dataTable = db.GetDataTable(queryString, queryString)) //开始添加
                    {
                        if (dataTable == null)
                            return false;

                        for (int i = 0; i < this._stateList.Count; i++)
                        {
                            DataRow dataRow = dataTable.NewRow();
                            dataTable.Rows.Add(dataRow);

                            // OrderID is the 1-based list position: a list of three States gets 1,
                            // 2 and 3. Shortened is not stored.
                            dataRow["OrderID"] = i + 1;
                            dataRow["MeterType"] = MeterType.ToString();
                            dataRow["ComponentType"] = _stateList[i].ElementName;
                            dataRow["ComponentByName"] = _stateList[i].ElementByname;
                            dataRow["Necessary"] = _stateList[i].Necessary;
                        }

                        // A failed write returns false before MakeOld, so the object stays new;
                        // the finally block releases the keyed table either way.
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
                queryString = string.Format(
                        "SELECT * FROM MeterERP_MeterComponentBeAssemblyState where MeterType ='{0}' "
                        , EscapeSql(MeterType.ToString()));

                try
                {
                    using (dataTable = db.GetDataTable(queryString, queryString))
                    {
                        if (dataTable == null)
                            return false;

                        // A dirty object whose type has no stored rows returns false here, so this
                        // branch adds rows only when at least one already exists.
                        if (dataTable.Rows.Count < 1)
                            return false;

                        // First pass over the stored rows. Each row takes ComponentByName and
                        // Necessary from the first State with the same component type. A row whose
                        // type the list no longer has is marked deleted. OrderID of kept rows is
                        // not changed.
                        for (int i = dataTable.Rows.Count - 1; i >= 0; i--)
                        {

                            bool got = false;
                            for (int j = 0; j < _stateList.Count; j++)
                            {
                                if (Convert.ToString(dataTable.Rows[i]["ComponentType"]) ==
                                    _stateList[j].ElementName.ToString())
                                {
                                    dataTable.Rows[i]["ComponentByName"] = _stateList[j].ElementByname;
                                    dataTable.Rows[i]["Necessary"] = _stateList[j].Necessary;
                                    got = true;
                                    break;
                                }
                            }

                            // Delete only marks a loaded row; it stays in Rows until the update,
                            // so the second pass has to skip it.
                            if (!got)
                                dataTable.Rows[i].Delete();
                        }

                        for (int i = 0; i < _stateList.Count; i++)
                        {
                            bool got =false;
                            // Second pass: each State with no live row of its type gets a new row.
                            // Duplicate ElementName entries match the row added for the first one,
                            // so only one row results.
                            for (int j = dataTable.Rows.Count - 1; j >= 0; j--)
                            {
                                // Reading a field of a deleted row throws, so the RowState test
                                // must come before the ComponentType comparison.
                                if (dataTable.Rows[j].RowState == DataRowState.Deleted)
                                    continue;
                                if (_stateList[i].ElementName == Convert.ToString(dataTable.Rows[j]["ComponentType"]))
                                {
                                    got = true;
                                    break;
                                }
                            }

                            if (!got)
                            {
                                DataRow dataRow = dataTable.NewRow();
                                dataTable.Rows.Add(dataRow);
                                // A new row's OrderID follows the highest one kept (deleted rows
                                // do not count). This places added parts after the existing ones.
                                object maxOrderID = dataTable.Compute("MAX(OrderID)", null);
                                // Example: kept rows with OrderID 1 and 3 give the first added row
                                // 4 and the next one 5, since the earlier added row then counts
                                // too. If the first pass deleted every row, MAX is DBNull and
                                // numbering starts at 1.
                                dataRow["OrderID"] = (maxOrderID == DBNull.Value ? 0 : Convert.ToInt32(maxOrderID)) + 1;
                                dataRow["MeterType"] = this.MeterType.ToString();
                                dataRow["ComponentType"] = _stateList[i].ElementName;
                                dataRow["ComponentByName"] = _stateList[i].ElementByname;
                                dataRow["Necessary"] = _stateList[i].Necessary;
                            }
                        }

                        // MakeClean runs only after a successful write; the object is already old,
                        // so no MakeOld is needed.
                        if (!db.UpdateDataTable(queryString)) 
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
        /// 删除当前放行条件
        /// </summary>
        /// <returns></returns>
        public override Boolean Delete(Database db)
        {
            // Removes every row of this meter type, whatever the State list holds and without
            // checking IsNew; with no stored rows it returns false.
            string queryString = string.Format(
                "SELECT * FROM MeterERP_MeterComponentBeAssemblyState where MeterType ='{0}' "
                , EscapeSql(MeterType));
            try
            {
                using (DataTable dataTable = db.GetDataTable(queryString, queryString))
                {
                    if (dataTable == null)
                        return false;

                    if (dataTable.Rows.Count < 1)
                        return false;

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                        dataTable.Rows[i].Delete();

                    if (db.UpdateDataTable(queryString))
                    {
                        // After a successful delete the object is new, so a later Save inserts its
                        // whole list again.
                        this.MakeNew();
                        return true;
                    }
                    return false;
                }
            }
            finally
            {
                db.DeleteDataTable(queryString);
            }
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString(){
            return MeterType.ToString();
        }
    }
}
