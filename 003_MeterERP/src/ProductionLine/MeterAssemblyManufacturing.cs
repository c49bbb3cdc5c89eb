/*
 * Defines the AssemblyManufacturing stage, which adds only a factory and an XML reader to
 * ProductionLineStateBase; Save and Delete return false without using the database, so the stage
 * is kept inside its template's task XML.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 组装下线
    /// </summary>
    [Serializable]
    public class MeterAssemblyManufacturing : ProductionLineStateBase
    {
        protected MeterAssemblyManufacturing()
            : base(ProductionLineType.AssemblyManufacturing)
        {
        }

        public static MeterAssemblyManufacturing New()
        {
            return new MeterAssemblyManufacturing();
        }
        
        public static MeterAssemblyManufacturing Deserialize(XmlNode node)
        {
            if (node == null) return null;
            MeterAssemblyManufacturing task = MeterAssemblyManufacturing.New();
            task.XMLAttToBeginTime(node);
            task.XMLAttToEndTime(node);
            // The State setter's order checks pass here because the new stage has no PreBrother or
            // NextBrother yet.
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            task.XMLAttToXmlDocText(node);
            // Flags are reset last because each setter above called MakeDirty; Parent is still
            // null, so only this stage is affected.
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
