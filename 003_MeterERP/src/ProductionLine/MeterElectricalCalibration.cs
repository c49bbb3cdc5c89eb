/*
 * Defines the ElectricalCalibration stage, which keeps only the common stage data; Deserialize
 * restores it from the attributes of one XML task node, and Save and Delete return false, leaving
 * storage to the template that holds the stage.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 电气标定
    /// </summary>
    [Serializable]
    public class MeterElectricalCalibration : ProductionLineStateBase
    {
        protected MeterElectricalCalibration()
            : base(ProductionLineType.ElectricalCalibration)
        {
        }

        public static MeterElectricalCalibration New()
        {
            return new MeterElectricalCalibration();
        }
        
        public static MeterElectricalCalibration Deserialize(XmlNode node)
        {
            if (node == null) return null;
            MeterElectricalCalibration task = MeterElectricalCalibration.New();
            task.XMLAttToBeginTime(node);
            // A missing EndTime attribute leaves the default value; an unreadable one makes
            // DateTime.Parse throw out of this method.
            task.XMLAttToEndTime(node);
            // No brothers are linked yet, so any stored state passes the State setter's order
            // checks.
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            task.XMLAttToXmlDocText(node);
            // These calls must follow the setters, which each called MakeDirty.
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
