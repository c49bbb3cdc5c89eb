/*
 * Defines the FirstCalibrate stage, which stores nothing beyond the common stage data; Deserialize
 * rebuilds it from one XML task node, and Save and Delete return false, so the stage is stored
 * inside its template's task list.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 首检
    /// </summary>
    [Serializable]
    public class MeterFirstCalibrate : ProductionLineStateBase
    {
        protected MeterFirstCalibrate()
            : base(ProductionLineType.FirstCalibrate)
        {
        }

        public static MeterFirstCalibrate New()
        {
            return new MeterFirstCalibrate();
        }
        
        public static MeterFirstCalibrate Deserialize(XmlNode node)
        {
            if (node == null) return null;
            MeterFirstCalibrate task = MeterFirstCalibrate.New();
            task.XMLAttToBeginTime(node);
            // Times come back to the second, because the writer drops fractions of a second.
            task.XMLAttToEndTime(node);
            // The order checks see no PreBrother or NextBrother here, so any stored state is
            // accepted.
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            task.XMLAttToXmlDocText(node);
            // Called last, after every setter has marked the stage dirty.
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
