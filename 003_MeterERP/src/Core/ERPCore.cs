/*
 * Maps production line states and production line types to Chinese display texts and back.
 * StateDescription keeps the four state texts as public constants and converts in both directions.
 * ProductionLineTypeDescription gives one text per line type. TaskTypeDescription holds a second,
 * partly different set of texts for the same enum, and it finds a member from its text by trying
 * every member in turn. No state is shared, so the methods can be called in any order.
 */
using System;
using CalneVia.CData.SQL;
using MeterERP.Core.DB;
using CalneVia.CData.Common;
using PRIRILIA.Base.Machine;

namespace MeterERP.Core
{
    /// <summary>
    /// 流水线状态描述类
    /// </summary>
    public static class StateDescription
    {
        /// <summary>
        /// These four texts are both what GetText outputs and the only inputs GetEnum recognises,
        /// so changing one of them also changes what GetEnum accepts.
        /// </summary>
        public const string WaitFor_TEXT = "等待";
        public const string Processing_TEXT = "进行中";
        public const string Complete_TEXT = "完成";
        public const string Abort_TEXT = "中止";
        /// <summary>
        /// 获取状态描述
        /// </summary>
        /// <param name="state">流水线状态</param>
        /// <returns>状态描述</returns>
        public static string GetText(ProductionLineState state)
        {
            // A state outside the four cases yields an empty string rather than throwing.
            switch (state)
            {
                case ProductionLineState.WaitFor: return WaitFor_TEXT;
                case ProductionLineState.Processing: return Processing_TEXT;
                case ProductionLineState.Complete: return Complete_TEXT;
                case ProductionLineState.Abort: return Abort_TEXT;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Reverses GetText by exact, case-sensitive string match. Any other text, null included,
        /// falls through to WaitFor, so an unrecognised text cannot be told apart from a genuine
        /// WaitFor text.
        /// </summary>
        public static ProductionLineState GetEnum(string text)
        {
            switch (text)
            {
                case WaitFor_TEXT: return ProductionLineState.WaitFor;
                case Processing_TEXT: return ProductionLineState.Processing;
                case Complete_TEXT: return ProductionLineState.Complete;
                case Abort_TEXT: return ProductionLineState.Abort;
            }
            return ProductionLineState.WaitFor;
        }
    }

    /// <summary>
    /// 流水线类型描述
    /// </summary>
    public sealed class ProductionLineTypeDescription
    {
        /// <summary>
        /// 获取流水线类型描述
        /// </summary>
        /// <param name="type">流水线类型</param>
        /// <returns>流水线类型描述</returns>
        public static string GetText(ProductionLineType type)
        {
            // Covers more members than TaskTypeDescription.GetText, including the four
            // correction-data types. Several of its texts differ from that class, for example for
            // FirstCalibrate, so the two classes do not give interchangeable results.
            switch (type)
            {
                case ProductionLineType.AssemblyManufacturing: return "组装";
                case ProductionLineType.FirstCalibrate: return "标定后出数据";
                case ProductionLineType.MiddleCalibrate: return "中间标定";
                case ProductionLineType.LastlyCalibrate: return "最终标定";
                case ProductionLineType.Measure: return "测量";
                case ProductionLineType.MeasureZeroFull: return "零点满度测量";
                case ProductionLineType.OvenAging: return "烘箱老化";
                case ProductionLineType.PRIRILIATempAging: return "PRIRILIA温度老化";
                case ProductionLineType.ElectricalCalibration: return "电标定";
                case ProductionLineType.BackupCalibrationData: return "备份标定数据";
                case ProductionLineType.EnteringWarehouse: return "入库";
                case ProductionLineType.Warehouse: return "库房";
                case ProductionLineType.AfterLinearCorrect: return "线性验证数据";
                case ProductionLineType.AfterTemperatureCorrect: return "温补验证数据";
                case ProductionLineType.BeforeLinearCorrect: return "线性标定数据";
                case ProductionLineType.BeforeTemperatureCorrect: return "温补标定数据";

                // Unmapped members fall back to the enum's own string form, so this method never
                // returns an empty string.
                default: return type.ToString();
            }
        }
    }


    /// <summary>
    /// 任务类型描述类
    /// </summary>
    public static class TaskTypeDescription
    {
        #region 描述内容

        /// <summary>
        /// 生产组装
        /// </summary>
        private const string AssemblyManufacturing_TEXT = "生产组装";
        /// <summary>
        /// 备份仪表校准数据
        /// </summary>
        private const string BackupCalibrationData_TEXT = "备份仪表校准数据";
        /// <summary>
        /// PRIRILIA温度老化
        /// </summary>
        private const string PRIRILIATempAging_TEXT = "PRIRILIA温度老化";
        /// <summary>
        /// 记录电标定数据
        /// </summary>
        private const string ElectricalCalibration_TEXT = "记录电标定数据";
        /// <summary>
        /// 入库
        /// </summary>
        private const string EnteringWarehouse_TEXT = "入库";
        /// <summary>
        /// 初次标定
        /// </summary>
        private const string FirstCalibrate_TEXT = "初次标定";
        /// <summary>
        /// 最终标定
        /// </summary>
        private const string LastlyCalibrate_TEXT = "最终标定";
        /// <summary>
        /// 测量数据
        /// </summary>
        private const string Measure_TEXT = "测量数据";
        /// <summary>
        /// 测量零点、满度漂移数据
        /// </summary>
        private const string MeasureZeroFull_TEXT = "测量零点、满度漂移数据";
        /// <summary>
        /// 进程标定
        /// </summary>
        private const string MiddleCalibrate_TEXT = "进程标定";
        /// <summary>
        /// 烘箱老化
        /// </summary>
        private const string OvenAging_TEXT = "烘箱老化";

        private const string Warehouse = "库房";
        #endregion

        /// <summary>
        /// 获取任务类型描述
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <returns>任务类型描述</returns>
        public static string GetText(ProductionLineType taskType)
        {
            // Only twelve members have a text here. The four correction-data types and any member
            // not listed return an empty string.
            switch (taskType)
            {
                case ProductionLineType.AssemblyManufacturing: return AssemblyManufacturing_TEXT;
                case ProductionLineType.FirstCalibrate: return FirstCalibrate_TEXT;
                case ProductionLineType.MiddleCalibrate: return MiddleCalibrate_TEXT;
                case ProductionLineType.LastlyCalibrate: return LastlyCalibrate_TEXT;
                case ProductionLineType.Measure: return Measure_TEXT;
                case ProductionLineType.MeasureZeroFull: return MeasureZeroFull_TEXT;
                case ProductionLineType.OvenAging: return OvenAging_TEXT;
                case ProductionLineType.PRIRILIATempAging: return PRIRILIATempAging_TEXT;
                case ProductionLineType.ElectricalCalibration: return ElectricalCalibration_TEXT;
                case ProductionLineType.BackupCalibrationData: return BackupCalibrationData_TEXT;
                case ProductionLineType.EnteringWarehouse: return EnteringWarehouse_TEXT;
                case ProductionLineType.Warehouse: return Warehouse;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Finds the member by running every enum name through GetText and returning the first
        /// whose text equals txt, in the order Enum.GetNames gives (by value). Text that matches no
        /// member yields EnteringWarehouse.
        /// </summary>
        public static ProductionLineType GetEnum(string txt)
        {
            string[] names = Enum.GetNames(typeof(ProductionLineType));
            for (int i = 0; i < names.Length; i++)
            {
                // Parsing a name taken from Enum.GetNames of the same type always succeeds.
                ProductionLineType type = (ProductionLineType)Enum.Parse(typeof(ProductionLineType), names[i], true);
                if (TaskTypeDescription.GetText(type) == txt) return type;
            }
            return ProductionLineType.EnteringWarehouse;
        }
    }
}
