/*
 * Defines the BackupCalibrationData stage, a ProductionLineStateBase with no fields of its own,
 * built either by New or from one XML task node; its Save and Delete return false, and it is
 * stored through its template's serialized task list.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 备份控制器标定数据
    /// </summary>
    [Serializable]
    public class MeterBackupCalibrationData : ProductionLineStateBase
    {
        protected MeterBackupCalibrationData()
            : base(ProductionLineType.BackupCalibrationData)
        {
        }

        public static MeterBackupCalibrationData New()
        {
            return new MeterBackupCalibrationData();
        }
        
        public static MeterBackupCalibrationData Deserialize(XmlNode node)
        {
            // A null node gives null, which ProductionLineTemplate.AddTask skips.
            if (node == null) return null;
            MeterBackupCalibrationData task = MeterBackupCalibrationData.New();
            // An attribute that is missing leaves the matching value at its default, for example
            // DateTime's minimum for BeginTime.
            task.XMLAttToBeginTime(node);
            task.XMLAttToEndTime(node);
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            task.XMLAttToXmlDocText(node);
            // Reset after all setters, since each of them marked the stage dirty.
            task.MakeClean();
            task.MakeOld();
            return task;
        }

        public override bool Save(Database db)
        {
            return false;
        }

        public override bool Delete(Database db)
        {
            return false;
        }

        public override bool Delete()
        {
            return false;
        }
    }
}
