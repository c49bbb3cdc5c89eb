/*
 * Online record for machines of the PRIRILIA type, stored in MeterERP_MachineOnline. New creates
 * an unsaved record from StateDetailInfo XML. The Get overloads and Refresh load rows and replay
 * their values through the property setters in a set order. Loading sets OnlineState before the
 * times, so the stored times override those stamped by its setter, and then marks the object
 * existing and clean. Save repeats the base class's insert-or-update flow against the same table,
 * keyed by MachineType and MachineCode.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using CalneVia.CData.SQL;
using System.Xml;
using MeterERP.Core.DB;
using CalneVia.CData.Common;

namespace MeterERP.Machine
{
    /// <summary>
    /// 9000设备上线信息
    /// </summary>
    public class PRIRILIAMachineOnlineInfo : MachineOnlineInfo
    {
        /// <summary>
        /// Private, so instances come only from New and Get. The base constructor marks each new
        /// instance as new and offline.
        /// </summary>
        PRIRILIAMachineOnlineInfo()
        { 
         
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public override MachineType MachineType
        {
            // Used both to filter queries and as the value stored in the MachineType column.
            get { return MachineType.PRIRILIA; }
        }

        /// <summary>
        /// 新建一个设备实体
        /// </summary>
        /// <returns></returns>
        public static PRIRILIAMachineOnlineInfo New(string stateDetailInfo)
        {
            // The record stays new, so its first Save inserts a row.
            PRIRILIAMachineOnlineInfo onlineInfo = new PRIRILIAMachineOnlineInfo();
            onlineInfo.SetStateDetailData(stateDetailInfo);

            return onlineInfo;
        }

        /// <summary>
        /// 获取指定的设备实体
        /// </summary>
        /// <param name="machineCode">设备编号</param>
        /// <returns></returns>
        public static PRIRILIAMachineOnlineInfo Get(string machineCode)
        {
            // Matches one machine by type and escaped code. It returns null when no table comes
            // back or no row matches.
            string sql = string.Format(
                "SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' and MachineCode = '{1}' ",
                MachineType.PRIRILIA.ToString(), EscapeSql(machineCode));

            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (null == dt || dt.Rows.Count == 0) return null;

                    PRIRILIAMachineOnlineInfo onlineInfo = new PRIRILIAMachineOnlineInfo();
                    // The direct string casts need non-null columns, because a DBNull value throws
                    // InvalidCastException.
                    onlineInfo.MachineCode = (string)dt.Rows[0]["MachineCode"];
                    // The state goes first: its setter stamps the times, which are then restored.
                    onlineInfo.OnlineState = (OnlineState)Enum.Parse(typeof(OnlineState), (string)dt.Rows[0]["OnlineState"]);
                    // A new object starts offline, so loading an Online state stamps both times
                    // with now. These two lines then put the stored times back.
                    onlineInfo.OnlineTime = Convert.ToDateTime(dt.Rows[0]["OnlineTime"]);
                    onlineInfo.OfflineTime = Convert.ToDateTime(dt.Rows[0]["OfflineTime"]);
                    // Restores the flagged properties, including TotalWorkHour, from the stored
                    // XML.
                    onlineInfo.SetStateDetailData((string)dt.Rows[0]["StateDetailInfo"]);
                    // The loaded record counts as existing and unchanged, so Save writes only
                    // after a later change.
                    onlineInfo.MakeClean();
                    onlineInfo.MakeOld();
                    return onlineInfo;
                }
            }
        }

        /// <summary>
        /// 获取所有已安装的设备实体
        /// </summary>
        /// <returns></returns>
        public static PRIRILIAMachineOnlineInfo[] Get()
        {            
            // Returns every machine of this type. The result is an empty array when there are no
            // rows and null when no table comes back.
            string sql = string.Format(
                "SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' ",
                MachineType.PRIRILIA.ToString());

            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (null == dt) return null;

                    List<PRIRILIAMachineOnlineInfo> infos = new List<PRIRILIAMachineOnlineInfo>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PRIRILIAMachineOnlineInfo onlineInfo = new PRIRILIAMachineOnlineInfo();
                        onlineInfo.MachineCode = (string)dt.Rows[i]["MachineCode"];
                        // Setting OnlineState runs its side effects, so it goes before the times.
                        onlineInfo.OnlineState = (OnlineState)Enum.Parse(typeof(OnlineState), (string)dt.Rows[i]["OnlineState"]);
                        onlineInfo.OnlineTime = Convert.ToDateTime(dt.Rows[i]["OnlineTime"]);
                        onlineInfo.OfflineTime = Convert.ToDateTime(dt.Rows[i]["OfflineTime"]);
                        // This runs last, so the saved TotalWorkHour replaces the one changed by
                        // the OnlineState setter.
                        onlineInfo.SetStateDetailData((string)dt.Rows[i]["StateDetailInfo"]);
                        onlineInfo.MakeClean();
                        onlineInfo.MakeOld();

                        infos.Add(onlineInfo);
                    }
                    return infos.ToArray();
                }
            }
        }

        /// <summary>
        /// Reloads this machine by its code. It returns false and leaves the object unchanged when
        /// no row is found.
        /// </summary>
        public override bool Refresh()
        {
            PRIRILIAMachineOnlineInfo dbOnlineInfo = Get(this.MachineCode);
            if (null == dbOnlineInfo) return false;

            // The order matters. OnlineState's setter stamps the times and the total, so it goes
            // first and the stored values override whatever it computed.
            this.OnlineState = dbOnlineInfo.OnlineState;
            // If the change above took the machine from Online to Offline, the setter added a span
            // to TotalWorkHour. The stored times and total below replace those values.
            this.OfflineTime = dbOnlineInfo.OfflineTime;
            this.OnlineTime = dbOnlineInfo.OnlineTime;
            this.TotalWorkHour = dbOnlineInfo.TotalWorkHour;
            // After the reload the object matches the database, so it is marked existing and
            // clean.
            this.MakeOld();
            this.MakeClean();

            return true;
        }

        /// <summary>
        /// 保存。
        /// </summary>
        /// <param name="db">数据库连接，该连接在调用前应该已经被初始化过，且保持打开状态。</param>
        /// <returns>是否保存成功</returns>
        public override bool Save(Database db)
        {
            // Same insert-or-update flow as the base Save: insert when new, rewrite the first
            // matching row when dirty, and return true when nothing needs writing.
            if (IsNew)
            {
                // The 1=2 condition yields an empty table with the schema. The query string also
                // names this table to db for the update and release calls.
                string sql = "SELECT * FROM MeterERP_MachineOnline where 1=2";

                try
                {
                    using (DataTable dataTable = db.GetDataTable(sql, sql))
                    {
                        if (null == dataTable) return false;

                        DataRow dataRow = dataTable.NewRow();
                        dataTable.Rows.Add(dataRow);

                        dataRow["MachineCode"] = MachineCode;
                        dataRow["MachineType"] = MachineType.ToString();
                        dataRow["OnlineTime"] = OnlineTime.ToString();
                        dataRow["OfflineTime"] = OfflineTime.ToString();
                        dataRow["OnlineState"] = OnlineState.ToString();

                        XmlDocument xmldoc = GetStateDetailData();
                        if (null != xmldoc)
                            dataRow["StateDetailInfo"] = xmldoc.OuterXml;

                        // On failure the record stays new, so a later Save retries the insert.
                        if (!db.UpdateDataTable(sql)) return false;

                        MakeOld();
                        MakeClean();
                    }
                }
                finally
                {
                    // Releases the held table whether the insert succeeds, returns early or
                    // throws.
                    db.DeleteDataTable(sql);
                }
            }
            else if (IsDirty)
            {
                // Finds the row by this class's type and the escaped machine code.
                string sql = string.Format(

                    "SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' and MachineCode ='{1}' ", MachineType.ToString(), EscapeSql(MachineCode));

                try
                {
                    using (DataTable dataTable = db.GetDataTable(sql, sql))
                    {
                        // With no matching row the record stays dirty and Save returns false.
                        if (null == dataTable || dataTable.Rows.Count < 1) return false;

                        DataRow dataRow = dataTable.Rows[0];

                        dataRow["MachineType"] = MachineType.ToString();
                        dataRow["OnlineTime"] = OnlineTime.ToString();
                        dataRow["OfflineTime"] = OfflineTime.ToString();
                        dataRow["OnlineState"] = OnlineState.ToString();

                        XmlDocument xmldoc = GetStateDetailData();
                        if (null != xmldoc)
                            dataRow["StateDetailInfo"] = xmldoc.OuterXml;

                        if (!db.UpdateDataTable(sql)) return false;

                        MakeClean();
                    }
                }
                finally
                {
                    // Releases the held table on every path out of the update.
                    db.DeleteDataTable(sql);
                }

            }

            return true;
        }

        public override bool Delete(Database db)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
