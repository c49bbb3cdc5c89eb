/*
 * Stores a pressure range (lower and upper limits, unit and point type) together with a list of
 * point texts as one row of MeterERP_PressurePoints, keyed by a GUID string. New builds an unsaved
 * point. The Get overloads find one point by its range and type, or list the points of one type or
 * of every type; each loader fills the fields directly and then calls MakeOld and MakeClean. The
 * point list is exposed as a mutable List and saved as comma-joined text, so the class overrides
 * IsDirty and MakeClean to compare the joined list with a snapshot. Save inserts or updates the
 * row by the GUID, and Delete removes the row and marks the object new again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalneVia.CData.SQL;
using MeterERP.Core.DB;
using CalneVia.CData.Common;
using PRIRILIA.Base.Machine;
namespace MeterERP.Core.Setting
{
    /// <summary>
    /// 压力点
    /// </summary>
    [Serializable]
    public class PressurePoint : Core.Savable
    {
        /// <summary>
        /// Row key, generated at construction and replaced by the stored PointGuid on load. Save
        /// updates and Delete removes rows by this value, and no setter changes it.
        /// </summary>
        string _guid;
        /// <summary>
        /// 量程下限
        /// </summary>
        double _lrv;
        /// <summary>
        /// 量程上限
        /// </summary>
        double _urv;
        /// <summary>
        /// 单位
        /// </summary>
        PressureUnit _unit;

        /// <summary>
        /// Written as the enum name and read back with Enum.Parse.
        /// </summary>
        PointType _pointType;

        /// <summary>
        /// Stored as one comma-joined string in the Points column. For example, the entries 0, 0.5
        /// and 1 become "0,0.5,1" and are split back into three entries on load.
        /// </summary>
        List<string> _points = new List<string>();
        /// <summary>
        /// The Points text as last loaded or saved, so that IsDirty also sees edits to the list.
        /// </summary>
        string _savedPoints;

        /// <summary>
        /// Used by the loaders, which overwrite the fields directly after construction. The guid
        /// made here is replaced when the stored one is read.
        /// </summary>
        PressurePoint()
        {
            _guid = Guid.NewGuid().ToString();
            MakeNew();
        }
        /// <summary>
        /// The property setters below mark the point dirty; edits to PressurePoints count as dirty
        /// through IsDirty.
        /// </summary>
        PressurePoint(double lrv, double urv, PressureUnit unit, PointType pointType)
        {
            // Fields are assigned directly so that construction does not mark the object dirty;
            // MakeNew then flags it for insertion.
            _lrv = lrv;
            _urv = urv;
            _unit = unit;
            this._pointType = pointType;

            _guid = Guid.NewGuid().ToString();
            MakeNew();
        }
        /// <summary>
        /// 量程下限
        /// </summary>
        public double LRV
        {
            get { return _lrv; }
            set
            {
                if (_lrv == value) return;
                _lrv = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 量程上限
        /// </summary>
        public double URV
        {
            get { return _urv; }
            set
            {
                if (_urv == value) return;
                _urv = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public PressureUnit Unit
        {
            get { return _unit; }
            set
            {
                if (_unit == value) return;
                _unit = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 点位类型
        /// </summary>
        public PointType PointType
        {
            get { return _pointType; }
            set
            {
                if (_pointType == value) return;
                _pointType = value;
                MakeDirty();
            }
        }


        /// <summary>
        /// 压力点位
        /// </summary>
        public List<string> PressurePoints
        {
            get { return _points; }
        }

        public override bool IsDirty
        {
            // A new object has _savedPoints null, and joining even an empty list gives an empty
            // string, so it counts as dirty until MakeClean records a snapshot. Because the check
            // compares the joined text, adding, removing or changing an entry is detected without
            // any setter.
            get { return base.IsDirty || string.Join(",", _points.ToArray()) != _savedPoints; }
        }

        public override void MakeClean()
        {
            // Every path that calls MakeClean (the loaders and Save) therefore also resets the
            // list snapshot.
            _savedPoints = string.Join(",", _points.ToArray());
            base.MakeClean();
        }

        /// <summary>
        /// 新建压力点
        /// </summary>
        /// <param name="lrv">量程下限</param>
        /// <param name="urv">量程上限</param>
        /// <param name="unit">单位</param>
        /// <returns>压力点</returns>
        public static PressurePoint New(double lrv, double urv, PressureUnit unit, PointType pointType)
        {
            return new PressurePoint(lrv, urv, unit, pointType);
        }

        /// <summary>
        /// 获取压力点
        /// </summary>
        /// <param name="lrv">量程下限</param>
        /// <param name="urv">量程上限</param>
        /// <param name="unit">单位</param>
        /// <returns>压力点</returns>
        public static PressurePoint Get(double lrv, double urv, PressureUnit unit, PointType pointType)
        {
            // Looks for a row with exactly this LRV, URV, Unit and PointType. The numbers go into
            // the SQL in their string.Format form, and the unit and type go in as their ToString
            // text.
            string sql = "SELECT * FROM MeterERP_PressurePoints WHERE LRV = {0} and URV = {1} and Unit = '{2}' and PointType = '{3}' ";
            sql = string.Format(sql, lrv, urv, unit.ToString(), pointType.ToString());
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    // No match returns null, and only the first row is used if several rows match.
                    if (dt == null || dt.Rows.Count == 0) return null;
                    PressurePoint pressurePoint = new PressurePoint();
                    pressurePoint._guid = Convert.ToString(dt.Rows[0]["PointGuid"]);
                    pressurePoint._lrv = Convert.ToDouble(dt.Rows[0]["LRV"]);
                    pressurePoint._urv = Convert.ToDouble(dt.Rows[0]["URV"]);
                    // PointType is read back from its enum name and Unit through
                    // PressureUnit.Parse, mirroring how Save writes them.
                    pressurePoint._pointType = (PointType)Enum.Parse(typeof(PointType), Convert.ToString(dt.Rows[0]["PointType"]));
                    pressurePoint._unit = PressureUnit.Parse(Convert.ToString(dt.Rows[0]["Unit"]));
                    string points = Convert.ToString(dt.Rows[0]["Points"]);
                    // A row with an empty Points column is treated as not found, so null is
                    // returned rather than an object with an empty list.
                    if (string.IsNullOrEmpty(points)) return null;
                    pressurePoint.PressurePoints.AddRange(points.Split(','));
                    // Because the fields were set without setters, MakeClean only has to take the
                    // points snapshot. MakeOld routes later saves to the update branch.
                    pressurePoint.MakeOld();
                    pressurePoint.MakeClean();
                    return pressurePoint;
                }
            }
        }


        /// <summary>
        /// 获取指定类型的全部压力点
        /// </summary>
        /// <returns>压力点</returns>
        public static PressurePoint[] Get(PointType pointType)
        {
            // Rows come back ordered by Unit and then URV, so the array is grouped by unit with
            // ascending upper limits. Rows with empty Points text are skipped, so the array can be
            // shorter than the row count.
            string sql = string.Format("SELECT * FROM MeterERP_PressurePoints WHERE (1 = 1)  and  PointType = '{0}' ORDER BY Unit, URV", pointType.ToString());
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (dt == null) return null;
                    List<PressurePoint> PressurePointList = new List<PressurePoint>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PressurePoint pressurePoint = new PressurePoint();
                        pressurePoint._guid = Convert.ToString(dt.Rows[i]["PointGuid"]);
                        pressurePoint._lrv = Convert.ToDouble(dt.Rows[i]["LRV"]);
                        pressurePoint._urv = Convert.ToDouble(dt.Rows[i]["URV"]);
                        pressurePoint._pointType = (PointType)Enum.Parse(typeof(PointType), (string)dt.Rows[i]["PointType"]);
                        pressurePoint._unit = PressureUnit.Parse((string)dt.Rows[i]["Unit"]);
                        string ps = (string)dt.Rows[i]["Points"];
                        if (string.IsNullOrEmpty(ps)) continue;
                        pressurePoint.PressurePoints.AddRange(ps.Split(','));
                        pressurePoint.MakeOld();
                        pressurePoint.MakeClean();
                        PressurePointList.Add(pressurePoint);
                    }
                    return PressurePointList.ToArray();
                }
            }
        }


        /// <summary>
        /// 获取全部压力点
        /// </summary>
        /// <returns>压力点</returns>
        public static PressurePoint[] Get()
        {
            // Loads and skips rows the same way as Get(PointType), but over every point type.
            string sql = "SELECT * FROM MeterERP_PressurePoints WHERE (1 = 1) ORDER BY Unit, URV";
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    if (dt == null) return null;
                    List<PressurePoint> PressurePointList = new List<PressurePoint>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PressurePoint pressurePoint = new PressurePoint();
                        pressurePoint._guid = Convert.ToString(dt.Rows[i]["PointGuid"]);
                        pressurePoint._lrv = Convert.ToDouble(dt.Rows[i]["LRV"]);
                        pressurePoint._urv = Convert.ToDouble(dt.Rows[i]["URV"]);
                        pressurePoint._pointType = (PointType)Enum.Parse(typeof(PointType), (string)dt.Rows[i]["PointType"]);
                        pressurePoint._unit = PressureUnit.Parse((string)dt.Rows[i]["Unit"]);
                        string ps = (string)dt.Rows[i]["Points"];
                        if (string.IsNullOrEmpty(ps)) continue;
                        pressurePoint.PressurePoints.AddRange(ps.Split(','));
                        pressurePoint.MakeOld();
                        pressurePoint.MakeClean();
                        PressurePointList.Add(pressurePoint);
                    }
                    return PressurePointList.ToArray();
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
            // No field is checked, so any combination of values is accepted for saving.
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <returns>为False,表示未执行</returns>
        public override bool Save(Database db)
        {
            // Inserts the row with the object's own guid, so the row keeps the key the object
            // already has. An existing object is updated only when IsDirty reports a change, and
            // list edits count as a change.
            if (IsNew)
            {
                string sql = "SELECT * FROM MeterERP_PressurePoints where 1=2";
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        if (dt == null) return false;

                        DataRow dr = dt.NewRow();
                        dt.Rows.Add(dr);
                        dr["PointGuid"] = _guid;
                        dr["LRV"] = this.LRV;
                        dr["URV"] = this.URV;
                        dr["Unit"] = Unit;
                        dr["PointType"] = this.PointType.ToString();
                        // Joined with commas, the same separator the loaders split on, so an entry
                        // must not contain a comma to come back unchanged.
                        dr["Points"] = string.Join(",", PressurePoints.ToArray());
                        if (!db.UpdateDataTable(sql)) return false;
                        MakeOld();
                        MakeClean();
                    }
                }
                finally { db.DeleteDataTable(sql); }
            }
            else if (IsDirty)
            {
                // The update finds the row by PointGuid, so LRV, URV, Unit and PointType can all
                // be changed here.
                string sql = string.Format("SELECT * FROM MeterERP_PressurePoints where PointGuid = '{0}' ", _guid);
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        // A row that no longer exists makes Save return false and leaves the
                        // object dirty.
                        if (dt == null || dt.Rows.Count < 1) return false;

                        DataRow dr = dt.Rows[0];
                        dr["LRV"] = this.LRV;
                        dr["URV"] = this.URV;
                        dr["Unit"] = Unit;
                        dr["PointType"] = this.PointType.ToString();
                        dr["Points"] = string.Join(",", PressurePoints.ToArray());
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
            string sql = string.Format("SELECT * FROM MeterERP_PressurePoints where PointGuid ='{0}' ", _guid);
            try
            {
                using (DataTable dt = db.GetDataTable(sql, sql))
                {
                    // No matching row counts as success, since there is nothing left to remove.
                    if (dt == null || dt.Rows.Count < 1) return true;

                    for (int i = 0; i < dt.Rows.Count; i++)
                        dt.Rows[i].Delete();

                    if (!db.UpdateDataTable(sql)) return false;
                    // After deletion the object is marked new, so a later Save inserts it again
                    // under the same guid.
                    MakeNew();
                    return true;
                }
            }
            finally { db.DeleteDataTable(sql); }
        }

        public override string ToString()
        {
            // Shows the range followed by the unit. For example, LRV 0 and URV 1.6 give "(0～1.6)"
            // followed by the unit's text.
            return string.Format("({0}～{1}){2}", LRV, URV, Unit);
        }
    }
}
