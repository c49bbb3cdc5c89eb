/*
 * Records the history of operations on components. Each Trace row in MeterERP_Trace holds a
 * component code, the worker's name, a time, a NoteType and a free-text note. The static Save
 * overloads build a new Trace stamped with the current time and persist it, either on their own or
 * through a connection the caller passes in. The Save(Database) override inserts new records and
 * updates changed ones. The GetCode and Get queries build SQL text from escaped values. GetTraces
 * turns the result rows back into Trace objects marked as existing and unchanged, so they are not
 * written again until edited.
 */
using System;
using System.Collections.Generic;
using MeterERP.Core.DB;
using MeterERP.Authorization;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using CalneVia.CData.SQL;
using CalneVia.CData.Common;

namespace MeterERP.Core
{
    /// <summary>
    /// 表示元件的流程类。
    /// </summary>
    public class Trace : Savable
    {
        /// <summary>
        /// Database identity. It stays 0 on a new record until the insert in Save(Database) assigns
        /// it.
        /// </summary>
        int _id;
        string _code;
        string _worker;
        DateTime _traceDateTime;
        /// <summary>
        /// New records default to Normal unless the caller sets another type.
        /// </summary>
        NoteType _noteType = NoteType.Normal;
        string _traceNote;

        /// <summary>
        /// 新建一个Trace对象
        /// </summary>
        Trace()
        {
            // Every new Trace is stamped with the current time and marked new, so the next Save
            // inserts it. The constructor is private, so instances come only from the static Save
            // overloads and GetTraces.
            _traceDateTime = DateTime.Now;
            MakeNew();
        }

        #region 属性

        /// <summary>
        /// 流水号
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                // Only a real change marks the record dirty, so assigning the same value never
                // triggers an update.
                if (_id == value) return;
                _id = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 元件编号
        /// </summary>
        public string Code
        {
            get
            {
                // A null field is replaced by an empty string and stored, so Code never returns
                // null.
                if (null == _code) _code = string.Empty;
                return _code;
            }
            set
            {
                // The comparison goes through the getter, so assigning an empty string to an unset
                // code counts as no change.
                if (Code == value) return;
                _code = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Worker
        {
            get
            {
                if (null == _worker) _worker = string.Empty;
                return _worker;
            }
            set
            {
                if (Worker == value) return;
                _worker = value;
                MakeDirty();
            }
        }        

        /// <summary>
        /// 流程时间
        /// </summary>
        public DateTime TraceDateTime
        {
            get
            {
                return _traceDateTime;
            }
            set
            {
                if (_traceDateTime == value) return;
                _traceDateTime = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 流程类型
        /// </summary>
        public NoteType NoteType
        {
            get
            {
                return _noteType;
            }
            set
            {
                if (_noteType == value) return;
                _noteType = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 注释
        /// </summary>
        public string TraceNote
        {
            get
            {
                if (null == _traceNote) _traceNote = string.Empty;
                return _traceNote;
            }
            set
            {
                if (TraceNote == value) return;
                _traceNote = value;
                MakeDirty();
            }
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// 保存 Trace 对象
        /// </summary>
        /// <param name="module">被操作的模块</param>
        /// <param name="worker">操作者</param>
        /// <param name="noteType">操作记录的类型</param>
        /// <param name="note">记录文字描述</param>
        /// <returns></returns>
        public static bool Save(Module module, PersonInfo worker, NoteType noteType, string note)
        {
            // Reads module.Code and delegates, so module must not be null.
            return Save(module.Code, worker, noteType, note);
        }

        /// <summary>
        /// 保存 Trace 对象
        /// </summary>
        /// <param name="code">被操作的模块的编号</param>
        /// <param name="worker">操作者</param>
        /// <param name="noteType">操作记录的类型</param>
        /// <param name="note">记录文字描述</param>
        /// <returns></returns>
        public static bool Save(string code, PersonInfo worker, NoteType noteType, string note)
        {
            // Builds a fresh record stamped with the current time. worker must not be null,
            // because its Name is read.
            Trace trace = new Trace();
            trace.Code = code;
            trace.Worker = worker.Name;
            trace.NoteType = noteType;
            trace.TraceNote = note;
            // The parameterless Save is inherited from Savable and reports whether the record was
            // stored.
            return trace.Save();
        }

        /// <summary>
        /// 保存 Trace 对象
        /// </summary>
        /// <param name="module">被操作的模块</param>
        /// <param name="worker">操作者</param>
        /// <param name="noteType">操作记录的类型</param>
        /// <param name="note">记录文字描述</param>
        /// <param name="db">数据连接</param>
        /// <returns></returns>
        public static bool Save(Module module, PersonInfo worker, NoteType noteType, string note, SqlClient db)
        {            
            // Reads module.Code and delegates to the overload that takes a code and a connection.
            return Save(module.Code, worker, noteType, note, db);
        }

        /// <summary>
        /// 保存 Trace 对象
        /// </summary>
        /// <param name="code">被操作的模块的编号</param>
        /// <param name="worker">操作者</param>
        /// <param name="noteType">操作记录的类型</param>
        /// <param name="note">记录文字描述</param>
        /// <param name="db">数据连接</param>
        /// <returns></returns>
        public static bool Save(string code, PersonInfo worker, NoteType noteType, string note, SqlClient db)
        {
            Trace trace = new Trace();
            trace.Code = code;
            trace.Worker = worker.Name;
            trace.NoteType = noteType;
            trace.TraceNote = note;
            // Writes through the connection the caller supplies instead of opening its own.
            return trace.Save(db);
        }

        /// <summary>
        /// 根据操作者、编号范围、时间范围和操作记录类型，获取编号信息。
        /// </summary>
        /// <param name="person">操作者</param>
        /// <param name="code">编号</param>
        /// <param name="begin">日期范围（起始日期）</param>
        /// <param name="end">日期范围（结束日期）</param>
        /// <param name="noteType">记录类型</param>
        /// <returns>条码列表</returns>
        public static string[] GetCode(PersonInfo person, string code, DateTime begin, DateTime end, NoteType noteType)
        {
            // Matches the code as a substring (an empty code matches all codes) and the type by
            // enum name, which is how Save stores it. The date range covers whole days: begin and
            // end on the same day give 00:00:00 to 23:59:59 of that day. The times of begin and
            // end are ignored.
            string sql = string.Format("SELECT distinct(Code) FROM MeterERP_Trace where Worker = '{0}' and Code like '%{1}%' and  NoteType = '{2}' and TraceDateTime >= '{3} 00:00:00' and TraceDateTime <= '{4} 23:59:59'  order by Code",
                EscapeSql(person.Name), EscapeSql(code), noteType, begin.ToString("yyyy-MM-dd"), end.ToString("yyyy-MM-dd"));

            return _GetCode(sql);
        }

        /// <summary>
        /// 根据操作者、编号范围、时间范围和操作记录类型，获取编号信息。
        /// </summary>
        /// <param name="person">操作者</param>
        /// <param name="code">编号</param>
        /// <param name="begin">日期范围（起始日期）</param>
        /// <param name="end">日期范围（结束日期）</param>
        /// <param name="note">记录文本关键字</param>
        /// <returns>条码列表</returns>
        public static string[] GetCode(PersonInfo person, string code, DateTime begin, DateTime end, string note)
        {
            // Same filters as the NoteType overload, except that the note is matched as a
            // substring of TraceNote instead of matching the type.
            string sql = string.Format("SELECT distinct(Code) FROM MeterERP_Trace where Worker = '{0}' and Code like '%{1}%' and  TraceNote like '%{2}%' and TraceDateTime >= '{3} 00:00:00' and TraceDateTime <= '{4} 23:59:59' order by Code",
                EscapeSql(person.Name), EscapeSql(code), EscapeSql(note), begin.ToString("yyyy-MM-dd"), end.ToString("yyyy-MM-dd"));

            return _GetCode(sql);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its SQL string literal, for
            // example a'b becomes a''b. Null passes through and formats as an empty string.
            return null == value ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Opens and disposes its own connection on each call. It returns null when no table comes
        /// back, and an empty array when no rows match.
        /// </summary>
        static string[] _GetCode(string sql)
        {
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (null == dt) return null;

                    List<string> codes = new List<string>();
                    // Convert.ToString turns a DBNull code into an empty string.
                    for (int i = 0; i < dt.Rows.Count; i++) codes.Add(Convert.ToString(dt.Rows[i]["Code"]));

                    return codes.ToArray();
                }
            }
        }

        /// <summary>
        /// 获取关于指定操作者录入的元件的流程信息
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        public static Trace[] Get(PersonInfo person)
        {
            // Returns every record of that worker, newest first by ID.
            string sql = String.Format(
                "SELECT * FROM MeterERP_Trace where Worker = '{0}'  order by ID DESC ", EscapeSql(person.Name));

            return GetTraces(sql);
        }

        /// <summary>
        /// 获取关于指定元件的流程信息
        /// </summary>
        /// <param name="code">元件编号</param>
        /// <returns></returns>
        public static Trace[] Get(string code)
        {
            // Returns every record of that component, newest first by ID.
            string sql = String.Format(
                "SELECT * FROM MeterERP_Trace where Code = '{0}'  order by ID DESC ", EscapeSql(code));

            return GetTraces(sql);
        }

        /// <summary>
        /// 根据元件编号、流程类型，获取关于指定元件的流程信息
        /// </summary>
        /// <param name="code">元件编号</param>
        /// <param name="noteType">流程类型</param>
        /// <returns></returns>
        public static Trace[] Get(string code, NoteType noteType)
        {
            // The type is compared by its enum name, the same text Save writes.
            string sql = String.Format(
                "SELECT * FROM MeterERP_Trace where Code = '{0}' and NoteType = '{1}' order by ID DESC ",
                EscapeSql(code), noteType.ToString());

            return GetTraces(sql);
        }

        /// <summary>
        /// Shared loader for the Get overloads. It opens its own connection and returns null when
        /// no table comes back.
        /// </summary>
        static Trace[] GetTraces(string sql)
        {
            using(SqlClient db = SQLDB.NewDB() )
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (null == dt) return null;

                    List<Trace> traces = new List<Trace>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Trace trace = new Trace();
                        trace.Id = Convert.ToInt32(dt.Rows[i]["ID"]);
                        trace.Code = Convert.ToString(dt.Rows[i]["Code"]);
                        trace.TraceDateTime = Convert.ToDateTime(dt.Rows[i]["TraceDateTime"]);
                        trace.Worker = Convert.ToString(dt.Rows[i]["Worker"]);
                        // Enum.Parse throws when the stored text is not a NoteType name.
                        trace.NoteType = (NoteType)Enum.Parse(typeof(NoteType), Convert.ToString(dt.Rows[i]["NoteType"]));
                        trace.TraceNote = Convert.ToString(dt.Rows[i]["TraceNote"]);
                        // The setters above marked the object dirty and the constructor marked it
                        // new. Clearing both makes the loaded record count as existing and
                        // unchanged, so a later Save does not insert it again.
                        trace.MakeOld();
                        trace.MakeClean();
                        traces.Add(trace);
                    }

                    return traces.ToArray();
                }
            }
        }

        #endregion

        /// <summary>
        /// 检测需要保存的信息是否已经录入完整。
        /// </summary>
        /// <param name="message">导致录入不完的信息描述。</param>
        /// <returns>是否完整</returns>
        public override bool IsFull(out string message)
        {
            // Code is the only required field. Worker, note and time may be empty or default.
            message = string.Empty;

            if (string.IsNullOrEmpty(Code))
            {
                message = "元件编号不能为空！";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 保存。
        /// </summary>
        /// <param name="db">数据库连接，该连接在调用前应该已经被初始化过，且保持打开状态。</param>
        /// <returns>是否保存成功</returns>
        public override bool Save(Database db)
        {
            // New records are inserted, changed existing records are updated, and a clean existing
            // record writes nothing but still returns true.
            if (IsNew)
            {
                
                // The trailing select @@IDENTITY returns the new row's ID in the same batch.
                string sql = @"Insert into MeterERP_Trace(Code, TraceDateTime, NoteType, TraceNote, Worker) 
                Values(@Code, @TraceDateTime, @NoteType, @TraceNote, @Worker) select @@IDENTITY";

                // The casts require db to wrap a SqlConnection and SqlTransaction. The command
                // joins the caller's transaction, so the insert commits or rolls back with it.
                SqlCommand command = new SqlCommand(sql, (SqlConnection)db.Connection);
                command.Transaction = (SqlTransaction)db.Transaction;

                command.Parameters.Add(new SqlParameter("@Code", SqlDbType.NVarChar, 20)).Value = Code;
                // SmallDateTime keeps only minute precision, so seconds are rounded away in
                // storage.
                command.Parameters.Add(new SqlParameter("@TraceDateTime", SqlDbType.SmallDateTime)).Value = TraceDateTime;
                // The type is stored by name, which GetTraces parses back with Enum.Parse.
                command.Parameters.Add(new SqlParameter("@NoteType", SqlDbType.NVarChar, 20)).Value = NoteType.ToString();
                command.Parameters.Add(new SqlParameter("@TraceNote", SqlDbType.NVarChar, 1000)).Value = TraceNote;
                command.Parameters.Add(new SqlParameter("@Worker", SqlDbType.NVarChar, 20)).Value = Worker;

                // Setting Id marks the object dirty, so MakeClean must follow. MakeOld switches
                // later saves to the update branch.
                Id = Convert.ToInt32(command.ExecuteScalar());
                MakeOld();
                MakeClean();
            }
            else if (IsDirty)
            {
                
                // Rewrites every column of the row with this ID, not only the changed ones.
                string sql = "Update MeterERP_Trace set Code = @Code, TraceDateTime = @TraceDateTime, NoteType = @NoteType, TraceNote = @TraceNote, Worker = @Worker where ID = @ID";
                
                SqlCommand command = new SqlCommand(sql, (SqlConnection)db.Connection);
                command.Transaction = (SqlTransaction)db.Transaction;

                // The parameters match the insert branch, plus the ID that selects the row.
                command.Parameters.Add(new SqlParameter("@Code", SqlDbType.NVarChar, 20)).Value = Code;
                command.Parameters.Add(new SqlParameter("@TraceDateTime", SqlDbType.SmallDateTime)).Value = TraceDateTime;
                command.Parameters.Add(new SqlParameter("@NoteType", SqlDbType.NVarChar, 20)).Value = NoteType.ToString();
                command.Parameters.Add(new SqlParameter("@TraceNote", SqlDbType.NVarChar, 1000)).Value = TraceNote;
                command.Parameters.Add(new SqlParameter("@Worker", SqlDbType.NVarChar, 20)).Value = Worker;
                command.Parameters.Add(new SqlParameter("@ID", SqlDbType.Int)).Value = Id;
                command.ExecuteNonQuery();
                
                MakeClean();
            }

            // Failures surface as exceptions from the commands, so the return value is true on
            // every path that finishes.
            return true;
        }

        /// <summary>
        /// 删除（标记为不可用）。
        /// </summary>
        /// <param name="db">数据库连接，该连接在调用前应该已经被初始化过，且保持打开状态。</param>
        /// <returns></returns>
        public override bool Delete(Database db)
        {
            throw new Exception("The method or operation is not implemented.");
        }

    }
}
