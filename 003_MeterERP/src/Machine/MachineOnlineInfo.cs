/*
 * Abstract base for a machine's online/offline record in MeterERP_MachineOnline. Subclasses supply
 * MachineType. Changing OnlineState drives the rest: going online stamps both times, and going
 * offline stamps OfflineTime and adds the session span to TotalWorkHour. TotalWorkHour carries the
 * Save attribute, so GetStateDetailData serializes it, with any other flagged properties, into the
 * StateDetailInfo XML column, and SetStateDetailData restores them. Save uses a DataTable held by
 * the database object, keyed by the query text. The table is filled, pushed with UpdateDataTable
 * and always released with DeleteDataTable.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using CalneVia.CData.SQL;
using System.Xml;
using MeterERP.Core.DB;
using CalneVia.CData.Common;
using MeterERP.ErrorLog;
using MeterERP.Core;

namespace MeterERP.Machine
{
    /// <summary>
    /// 设备上线信息
    /// </summary>
    public abstract class MachineOnlineInfo : Savable
    {
        string _machineCode;
        DateTime _onlineTime;
        DateTime _offlineTime;
        OnlineState _OnlineState;
        /// <summary>
        /// Accumulated hours as text in F2 format. It stays null until first set.
        /// </summary>
        string _totalWorkHour;

        /// <summary>
        /// Only subclasses construct it, and each starts as a new record for Save to insert.
        /// </summary>
        protected MachineOnlineInfo()
        {
            // A new machine is offline until it goes online.
            _OnlineState = OnlineState.Offline;
            MakeNew();
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public abstract MachineType MachineType
        {
            get;
        }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string MachineCode
        {
            get
            {
                if (null == _machineCode) _machineCode = string.Empty;
                return _machineCode;
            }
            set
            {
                // Compares the raw field, so setting an empty string on an unset code still counts
                // as a change.
                if (_machineCode == value) return;
                _machineCode = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 上线时间
        /// </summary>
        public DateTime OnlineTime
        {
            get { return _onlineTime; }
            set
            {
                if (_onlineTime == value) return;
                _onlineTime = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 下线时间
        /// </summary>
        public DateTime OfflineTime
        {
            get { return _offlineTime; }
            set
            {
                if (_offlineTime == value) return;
                _offlineTime = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 上下线状态
        /// </summary>
        public OnlineState OnlineState
        {
            get
            {
                return _OnlineState;
            }

            set
            {
                // Setting the current state again does nothing, so no times are restamped and no
                // hours are added twice.
                if (_OnlineState == value) return;
                _OnlineState = value;

                // Going online stamps both times with now, so today's hours start at zero. Going
                // offline stamps OfflineTime with now.
                if (_OnlineState == OnlineState.Online)
                {
                    OnlineTime = DateTime.Now;
                    OfflineTime = DateTime.Now;
                }
                else
                {
                    // OfflineTime is stamped first, so the span below ends at this moment.
                    OfflineTime = DateTime.Now;
                    double dHour = 0;
                    // A null or unparsable total counts as 0.
                    if (!double.TryParse(TotalWorkHour, out dHour))
                        dHour = 0;
                    // Adds the span from OnlineTime to OfflineTime. For example, a total of "3.50"
                    // with a 1.25 hour span gives "4.75".
                    dHour += (OfflineTime - OnlineTime).TotalHours;
                    // Stored rounded to two decimals.
                    TotalWorkHour = dHour.ToString("F2");
                }

                // Marks the record dirty even when the property setters above changed nothing.
                MakeDirty();
            }
        }

        /// <summary>
        /// 累计工作时间
        /// </summary>
        [Save("TotalWorkHour")]
        public string TotalWorkHour
        {
            // May return null, unlike MachineCode.
            get
            {
                return _totalWorkHour;
            }
            set
            {
                if (_totalWorkHour == value) return;
                _totalWorkHour = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 今日累计工作时间
        /// </summary>
        public double TodayTotalWorkHour
        {
            get
            {                
                // Length of the last session. Going online sets both times to now, so the value
                // stays near 0 until the machine goes offline. For example, online at 08:00 and
                // offline at 11:30 gives 3.5.
                return (OfflineTime - OnlineTime).TotalHours;                
            }
        }

        /// <summary>
        /// 用于反射参数值的存储和恢复
        /// </summary>
        /// <returns></returns>
        protected XmlDocument GetStateDetailData()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // The declaration names gb2312 and goes in before any element exists, so it
                // precedes the root.
                XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "gb2312", "yes");
                doc.InsertBefore(declaration, doc.DocumentElement);

                // Collects a node for each property flagged with the Save attribute. A null result
                // makes the method return null, and Save then leaves StateDetailInfo unset.
                XmlNode[] nodes = GetPropertyValueFotFlaggedSaveAttribute(doc, this);
                if (null == nodes) return null;

                // The root is appended after the declaration, and each collected node becomes its
                // child.
                XmlNode root = doc.AppendChild(doc.CreateElement("StateDetailInfo"));

                for (int i = 0; i < nodes.Length; i++) root.AppendChild(nodes[i]);

                return doc;
            }
            catch (Exception ex)
            {
                // Errors are logged and passed on, so the save fails rather than report success
                // without the XML state.
                MeterERP.ErrorLog.Error.Save(ex.Message, ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// 用于反射参数值的存储和恢复
        /// </summary>
        /// <param name="xmlData"></param>
        /// <returns></returns>
        protected void SetStateDetailData(string xmlData)
        {
            // Restores the flagged properties, such as TotalWorkHour, from the XML text.
            SetPropertyValueFotFlaggedSaveAttribute(xmlData, this);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        protected static string EscapeSql(string value)
        {
            // Doubles single quotes for SQL text built with string.Format; for example a'b becomes
            // a''b. Null passes through.
            return null == value ? null : value.Replace("'", "''");
        }

        #region Savable

        /// <summary>
        /// 检测需要保存的信息是否已经录入完整。
        /// </summary>
        /// <param name="message">导致录入不完的信息描述。</param>
        /// <returns>是否完整</returns>
        public override bool IsFull(out string message)
        {
            message = string.Empty;

            // MachineCode is the only required field.
            if (string.IsNullOrEmpty(MachineCode))
            {
                message = "设备编号不能为空！";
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
            // New records add one row, and changed existing records rewrite the first matching
            // row. A clean existing record writes nothing and returns true.
            if (IsNew)
            {
                // The condition 1=2 returns an empty table that carries the schema, so a new row
                // can be added to it. The same string is passed to UpdateDataTable and
                // DeleteDataTable, so it identifies this table to db.
                string sql = "SELECT * FROM MeterERP_MachineOnline where 1=2";

                try
                {
                    using (DataTable dataTable = db.GetDataTable(sql, sql))
                    {
                        if (null == dataTable) return false;

                        DataRow dataRow = dataTable.NewRow();
                        // The row is added to the table before its fields are filled.
                        dataTable.Rows.Add(dataRow);

                        dataRow["MachineCode"] = MachineCode;
                        dataRow["MachineType"] = MachineType.ToString();
                        // Times are written as ToString text, in the current culture's format.
                        dataRow["OnlineTime"] = OnlineTime.ToString();
                        dataRow["OfflineTime"] = OfflineTime.ToString();
                        dataRow["OnlineState"] = OnlineState.ToString();

                        XmlDocument xmldoc = GetStateDetailData();
                        if (null != xmldoc)
                            dataRow["StateDetailInfo"] = xmldoc.OuterXml;

                        // On failure the record stays new and dirty, so a later Save tries the
                        // insert again. The finally block still runs.
                        if (!db.UpdateDataTable(sql)) return false;

                        MakeOld();
                        MakeClean();
                    }
                }
                finally
                {
                    // Releases the held table on every path, including early returns and
                    // exceptions.
                    db.DeleteDataTable(sql);
                }
            }
            else if (IsDirty)
            {
                // The row is found by type and code, and the first match is the one updated.
                string sql = string.Format(

                    "SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' and MachineCode ='{1}' ", MachineType.ToString(), EscapeSql(MachineCode));

                try
                {
                    using (DataTable dataTable = db.GetDataTable(sql, sql))
                    {
                        // With no matching row, the record stays dirty and Save returns false.
                        if (null == dataTable || dataTable.Rows.Count < 1) return false;

                        DataRow dataRow = dataTable.Rows[0];

                        // MachineCode is not rewritten, because it is part of the lookup.
                        dataRow["MachineType"] = MachineType.ToString();
                        dataRow["OnlineTime"] = OnlineTime.ToString();
                        dataRow["OfflineTime"] = OfflineTime.ToString();
                        dataRow["OnlineState"] = OnlineState.ToString();

                        XmlDocument xmldoc = GetStateDetailData();
                        if (null != xmldoc)
                            dataRow["StateDetailInfo"] = xmldoc.OuterXml;

                        if (!db.UpdateDataTable(sql)) return false;

                        // MakeOld is not needed here, because this branch only runs for records
                        // that are already old.
                        MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(sql);
                }

            }

            return true;
        }

        #endregion

        public override string ToString()
        {
            // Returns the raw field, which may be null, unlike the MachineCode property.
            return _machineCode;
        }
    }
}
