/*
 * Holds a named, ordered list of production stages and stores it as one row of
 * MeterERP_ProductionLineTemplate, with the stages serialized to XML in TaskDetailedInfo. AddTask
 * and Remove keep each stage's Parent and brother links in step with the list, and stage changes
 * reach this object's flags through Parent. Get loads every row through SQLDB. Save and Delete
 * work on a Database passed in, and Save picks insert or update from IsNew and IsDirty.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using MeterERP.Core.DB;
using CalneVia.CData.SQL;
using System.Collections.Generic;
using System.Data;
using MeterERP.ProductionLine;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 产线模板
    /// </summary>
    [Serializable]
    public class ProductionLineTemplate : Savable, IProductionLine
    {
        private int _id;
        private string _productionLineName;
        /// <summary>
        /// List order is the stage order, and the index of each stage becomes its element name
        /// Task0, Task1 and so on.
        /// </summary>
        private List<ProductionLineStateBase> _taskArray = new List<ProductionLineStateBase>();
        private string _taskNote;

        private ProductionLineTemplate()
        {
            // Every instance starts new; Get reverses this with MakeOld after loading a row.
            MakeNew();
        }

        /// <summary>
        /// Id
        /// </summary>
        public int Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        /// <summary>
        /// 产线名称
        /// </summary>
        public string ProductionLineName
        {
            get
            {
                if (_productionLineName == null) _productionLineName = string.Empty;
                return _productionLineName;
            }
            set
            {
                if (_productionLineName == value) return;
                _productionLineName = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string TaskNote
        {
            get
            {
                if (_taskNote == null) _taskNote = string.Empty;
                return _taskNote;
            }
            set
            {
                if (_taskNote == value) return;
                _taskNote = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 添加任务
        /// </summary>
        public void AddTask(ProductionLineStateBase task)
        {
            if (task == null) return;
            // Setting Parent makes the stage's flag changes reach this template; linking the
            // brothers puts the stage under the order rules.
            task.Parent = this;
            if (_taskArray.Count > 0)
            {
                // Adding C to A, B sets C.PreBrother to B and B.NextBrother to C.
                task.PreBrother = _taskArray[_taskArray.Count - 1];
                task.PreBrother.NextBrother = task;
            }
            _taskArray.Add(task);
            MakeDirty();
        }
        public void AddRangeTask(ProductionLineStateBase[] tasks)
        {
            if (tasks == null || tasks.Length == 0) return;
            for (int i = 0; i < tasks.Length; i++)
                AddTask(tasks[i]);
        }
        /// <summary>
        /// 获取任务所在产线序号
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public int Contain(ProductionLineStateBase task)
        {
            // Returns -1 when the stage is not in this template.
            return _taskArray.IndexOf(task);
        }
        public void Clear()
        {
            // Only the list is emptied; the stages keep their Parent and brother links.
            _taskArray.Clear();
            MakeDirty();
        }
        public void Remove(ProductionLineStateBase task)
        {
            if (_taskArray.Contains(task))
            {
                // The neighbours are joined before unlinking, so removing B from A, B, C leaves
                // A.NextBrother as C and C.PreBrother as A.
                if (task.PreBrother != null) task.PreBrother.NextBrother = task.NextBrother;
                if (task.NextBrother != null) task.NextBrother.PreBrother = task.PreBrother;
                task.PreBrother = task.NextBrother = null;
                _taskArray.Remove(task);
                MakeDirty();
            }
        }
        /// <summary>
        /// 产线转换成任务数组
        /// </summary>
        public ProductionLineStateBase[] ToArray()
        {
            return _taskArray.ToArray();
        }

        public static ProductionLineTemplate New()
        {
            return new ProductionLineTemplate();
        }

        /// <summary>
        /// Returns null, not an empty array, when the table has no rows; each built template is
        /// marked old and clean, since its setters and AddRangeTask marked it dirty.
        /// </summary>
        public static ProductionLineTemplate[] Get()
        {
            string sql = "SELECT * FROM MeterERP_ProductionLineTemplate order by TaskName";
            // Both the connection and the table are disposed when the block ends, including on the
            // early return.
            using (SqlClient db = SQLDB.NewDB())
            using (DataTable dtb = db.GetDataTable(sql))
            {
                if (dtb == null || dtb.Rows.Count == 0) return null;
                List<ProductionLineTemplate> pipelines = new List<ProductionLineTemplate>();
                List<string> pipelineNames = new List<string>();
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    // 目前不支持重名产线读取
                    ProductionLineTemplate pipeline = new ProductionLineTemplate();
                    pipeline.Id = Convert.ToInt32(dtb.Rows[i]["ID"]);
                    pipeline.ProductionLineName = Convert.ToString(dtb.Rows[i]["TaskName"]);
                    pipeline.TaskNote = Convert.ToString(dtb.Rows[i]["TaskNote"]);
                    pipeline.AddRangeTask(XMLDeserializer.Deserialize(Convert.ToString(dtb.Rows[i]["TaskDetailedInfo"])));
                    pipeline.MakeOld(); pipeline.MakeClean();
                    // When names repeat, only the first row the query returns for a name is kept
                    // and later ones are dropped.
                    if (pipelineNames.IndexOf(pipeline.ProductionLineName) < 0)
                    {
                        pipelineNames.Add(pipeline.ProductionLineName);
                        pipelines.Add(pipeline);
                    }
                }
                return pipelines.ToArray();
            }
        }

        public override bool Save(Database db)
        {
            // 新增
            if (IsNew)
            {
                // 1=2 matches no row, so the query yields only the table's columns, to which a new
                // row is added.
                string sql = "SELECT * FROM MeterERP_ProductionLineTemplate where 1=2";
                try
                {
                    // The query text doubles as the table name, and the same text is passed to
                    // UpdateDataTable and DeleteDataTable below.
                    using (DataTable dtb = db.GetDataTable(sql, sql))
                    {
                        if (dtb == null) return false;
                        DataRow row = dtb.NewRow(); dtb.Rows.Add(row);
                        row["TaskName"] = ProductionLineName;
                        row["TaskNote"] = TaskNote;
                        row["TaskDetailedInfo"] = XMLSerializer.SerializeToXML(ToArray());
                        if (!db.UpdateDataTable(sql)) return false;
                        // Reads the identity value of the insert so later edits and Delete can
                        // find the row by ID.
                        Id = Convert.ToInt32(db.ExecuteScalar("select @@IDENTITY"));
                        MakeOld();
                        MakeClean();
                    }
                }
                finally
                {
                    // Runs on every exit, including the early returns.
                    db.DeleteDataTable(sql);
                }
                return true;
            }

            // 编辑
            else if (IsDirty)
            {
                // Id is an int, so the text holds a plain number, as in ID = 42.
                string sql = string.Format("SELECT * FROM MeterERP_ProductionLineTemplate where ID = {0} ", Id);
                try
                {
                    using (DataTable dtb = db.GetDataTable(sql, sql))
                    {
                        if (dtb == null || dtb.Rows.Count < 1) return false;
                        DataRow row = dtb.Rows[0];
                        row["TaskName"] = ProductionLineName;
                        row["TaskNote"] = TaskNote;
                        row["TaskDetailedInfo"] = XMLSerializer.SerializeToXML(ToArray());
                        if (!db.UpdateDataTable(sql)) return false;
                        MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(sql);
                }
                return true;
            }

            // Neither new nor dirty means nothing to write, which still counts as success.
            return true;
        }

        public override bool Delete(Database db)
        {
            string tableName = "DeleteProductionLineTemplate";
            try
            {
                string sql = string.Format("SELECT * FROM MeterERP_ProductionLineTemplate where [id] = {0}", Id);
                using (DataTable dtb = db.GetDataTable(sql, tableName))
                {
                    if (dtb == null) return false;
                    // Every row with this Id is marked deleted; with no match the empty table
                    // still goes to UpdateDataTable.
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    { dtb.Rows[i].Delete(); }
                    if (!db.UpdateDataTable(tableName)) return false;
                    MakeNew();
                    return true;
                }
            }
            finally
            {
                db.DeleteDataTable(tableName);
            }
        }

        /// <summary>
        /// 产线需有名称和至少一个任务
        /// </summary>
        public override bool IsFull(out string message)
        {
            message = string.Empty;
            // The name is checked first, so a template with no name and no stages gets only the
            // name message.
            if (string.IsNullOrEmpty(ProductionLineName))
                message = "产线名称不能为空！";
            else if (_taskArray.Count == 0)
                message = "产线至少需要一个任务！";
            return message.Length == 0;
        }

        public override string ToString()
        {
            return ProductionLineName;
        }
    }
}
