/*
 * Defines the LastlyCalibrate stage, a ProductionLineStateBase with only a factory and an XML
 * reader; Save and Delete return false, and the stage is kept through the serialized task list of
 * its template.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 终检
    /// </summary>
    [Serializable]
    public class MeterLastlyCalibrate : ProductionLineStateBase
    {
        protected MeterLastlyCalibrate()
            : base(ProductionLineType.LastlyCalibrate)
        {
        }
        public static MeterLastlyCalibrate New()
        {
            return new MeterLastlyCalibrate();
        }
        
        public static MeterLastlyCalibrate Deserialize(XmlNode node)
        {
            if (node == null) return null;
            MeterLastlyCalibrate task = MeterLastlyCalibrate.New();
            task.XMLAttToBeginTime(node);
            // A stored state that is not a ProductionLineState name makes Enum.Parse throw out of
            // this method.
            task.XMLAttToEndTime(node);
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            // XmlDoc holds the free XML text as one attribute value.
            task.XMLAttToXmlDocText(node);
            // Resets the flags after the setters, which each called MakeDirty.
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
