/*
 * Loads and stores the online state of oven machines in the MeterERP_MachineOnline table, keeping
 * to rows whose MachineType is Oven. Instances come only from New, for a record not yet stored, or
 * from the Get overloads, which read rows, fill the properties and then call MakeClean and
 * MakeOld. Refresh reloads the current object through Get by its machine code. Save picks insert
 * or update from IsNew and IsDirty, and writes through a DataTable held by the Database under the
 * SQL text as its key, which it gets, updates and then releases in that order.
 */
using System.Collections.Generic;
using System.Data;
using System.Xml;

using CalneVia.CData.Common;
using CalneVia.CData.SQL;

using MeterERP.Core.DB;
using MeterERP.Core;

namespace MeterERP.Machine
{
    public class OvenMachineOnlineInfo : MachineOnlineInfo
    {
        /// <summary>
        /// Private, so callers can only create objects through New or Get.
        /// </summary>
        private OvenMachineOnlineInfo()
        {
        }

        public override MachineType MachineType
        {
            get { return MachineType.Oven; }
        }

        public static OvenMachineOnlineInfo New()
        {
            return new OvenMachineOnlineInfo();
        }

        public static OvenMachineOnlineInfo Get(string machineCode)
        {
            // The machine code is placed inside a quoted SQL literal, so its single quotes are
            // doubled first; for example O'1 becomes O''1.
            string sql = string.Format("SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' and MachineCode = '{1}' ", MachineType.Oven.ToString(), QuoteSqlText(machineCode));

            using (SqlClient client = SQLDB.NewDB())
            {
                using (DataTable dt = client.GetDataTable(sql))
                {
                    // No matching row gives null. If several rows match, only the first is read.
                    if (dt == null || dt.Rows.Count == 0) return null;

                    OvenMachineOnlineInfo info = new OvenMachineOnlineInfo();

                    info.MachineCode = (string)dt.Rows[0]["MachineCode"];
                    // The state goes first: its setter stamps the times, which are then restored.
                    info.OnlineState = (OnlineState)System.Enum.Parse(typeof(OnlineState), (string)dt.Rows[0]["OnlineState"]);
                    info.OnlineTime = System.Convert.ToDateTime(dt.Rows[0]["OnlineTime"]);
                    info.OfflineTime = System.Convert.ToDateTime(dt.Rows[0]["OfflineTime"]);
                    info.SetStateDetailData((string)dt.Rows[0]["StateDetailInfo"]);

                    // These are the same calls Save makes after a successful write, so a freshly
                    // loaded object matches what is stored.
                    info.MakeClean();
                    info.MakeOld();

                    return info;
                }
            }
        }

        public static OvenMachineOnlineInfo[] Get()
        {
            string sql = string.Format("SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' ", MachineType.Oven.ToString());

            using (SqlClient client = SQLDB.NewDB())
            {
                using (DataTable dt = client.GetDataTable(sql))
                {
                    // A null table gives null, but a table with no rows gives an empty array.
                    if (dt == null) return null;

                    List<OvenMachineOnlineInfo> list = new List<OvenMachineOnlineInfo>();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        OvenMachineOnlineInfo info = new OvenMachineOnlineInfo();

                        info.MachineCode = (string)dt.Rows[i]["MachineCode"];
                        info.OnlineState = (OnlineState)System.Enum.Parse(typeof(OnlineState), (string)dt.Rows[i]["OnlineState"]);
                        info.OnlineTime = System.Convert.ToDateTime(dt.Rows[i]["OnlineTime"]);
                        info.OfflineTime = System.Convert.ToDateTime(dt.Rows[i]["OfflineTime"]);
                        info.SetStateDetailData((string)dt.Rows[i]["StateDetailInfo"]);

                        info.MakeClean();
                        info.MakeOld();

                        list.Add(info);
                    }

                    return list.ToArray();
                }
            }
        }

        public override bool Refresh()
        {
            // Reloads by this object's MachineCode, so that code must already be set.
            OvenMachineOnlineInfo info = Get(this.MachineCode);

            // Returns false when the row is no longer in the table, and leaves this object as it
            // was.
            if (info == null) return false;

            // The state goes first, since its setter stamps the times and the total.
            this.OnlineState = info.OnlineState;
            this.OfflineTime = info.OfflineTime;
            this.OnlineTime = info.OnlineTime;
            // TotalWorkHour is taken from the reloaded object, whose own setters filled it while
            // Get ran.
            this.TotalWorkHour = info.TotalWorkHour;
            this.MakeOld();
            this.MakeClean();

            return true;
        }

        // Since we have some detail that cannot be handle by SQLDB base class helper, we have to handle it fully...
        public override bool Save(Database db)
        {
            string sql;
            DataTable dt;
            DataRow row;

            if (IsNew)
            {
                // The condition 1=2 matches no row, so the table comes back empty but keeps the
                // columns that the new row needs.
                sql = "SELECT * FROM MeterERP_MachineOnline where 1=2";

                try
                {
                    // The SQL text is also the key under which the Database holds this table;
                    // UpdateDataTable and DeleteDataTable must be given the same string.
                    using (dt = db.GetDataTable(sql, sql))
                    {
                        if (dt == null) return false;

                        row = dt.NewRow();
                        dt.Rows.Add(row);

                        row["MachineCode"] = MachineCode;
                        row["MachineType"] = this.MachineType.ToString();
                        // Times are stored as the text from DateTime.ToString, which Get reads
                        // back with Convert.ToDateTime.
                        row["OnlineTime"] = this.OnlineTime.ToString();
                        row["OfflineTime"] = this.OfflineTime.ToString();
                        row["OnlineState"] = this.OnlineState.ToString();

                        XmlDocument doc = GetStateDetailData();
                        // With no detail document the column is not set on the new row.
                        if (doc != null)
                            row["StateDetailInfo"] = doc.OuterXml;

                        if (!db.UpdateDataTable(sql))
                            return false;

                        this.MakeOld();
                        this.MakeClean();
                    }
                }
                finally
                {
                    // Runs on every exit, including the early false returns, so the keyed table is
                    // always released.
                    db.DeleteDataTable(sql);
                }

            }
            else if (this.IsDirty)
            {
                // MachineCode is the lookup key here and is not written back; only the other
                // columns change.
                sql = string.Format("SELECT * FROM MeterERP_MachineOnline where MachineType = '{0}' and MachineCode ='{1}' ", MachineType.ToString(), QuoteSqlText(MachineCode));

                try
                {
                    using (dt = db.GetDataTable(sql, sql))
                    {
                        // Fails if the row to update has vanished, rather than inserting it.
                        if (dt == null || dt.Rows.Count < 1) return false;

                        row = dt.Rows[0];

                        row["MachineType"] = this.MachineType.ToString();
                        row["OnlineTime"] = this.OnlineTime.ToString();
                        row["OfflineTime"] = this.OfflineTime.ToString();
                        row["OnlineState"] = this.OnlineState.ToString();

                        XmlDocument doc = GetStateDetailData();
                        // A null detail document leaves the stored StateDetailInfo unchanged.
                        if (doc != null)
                            row["StateDetailInfo"] = doc.OuterXml;

                        if (!db.UpdateDataTable(sql))
                            return false;

                        // Only MakeClean here, since the row already exists in the table.
                        this.MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(sql);
                }
            }

            // An object that is neither new nor dirty skips the database and still reports
            // success.
            return true;
        }

        public override bool Delete(Database db)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        private static string QuoteSqlText(string value)
        {
            // Null stays null; string.Format then puts an empty string in its place.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
