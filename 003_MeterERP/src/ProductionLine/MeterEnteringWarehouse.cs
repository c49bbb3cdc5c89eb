/*
 * Defines the EnteringWarehouse stage, a plain ProductionLineStateBase with a factory and an XML
 * reader; Save and Delete return false without a database call, so the stage is written as part of
 * its template's task XML.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 入库
    /// </summary>
    [Serializable]
    public class MeterEnteringWarehouse : ProductionLineStateBase
    {
        protected MeterEnteringWarehouse()
            : base(ProductionLineType.EnteringWarehouse)
        {
        }

        public static MeterEnteringWarehouse New()
        {
            return new MeterEnteringWarehouse();
        }
        
        public static MeterEnteringWarehouse Deserialize(XmlNode node)
        {
            if (node == null) return null;
            MeterEnteringWarehouse task = MeterEnteringWarehouse.New();
            // The reads run on a stage with no Parent, so the setters' MakeDirty calls reach no
            // template.
            task.XMLAttToBeginTime(node);
            task.XMLAttToEndTime(node);
            // The order checks in the State setter pass, as nothing is linked to this stage yet.
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            task.XMLAttToXmlDocText(node);
            // Resets the flags the setters above raised.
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
