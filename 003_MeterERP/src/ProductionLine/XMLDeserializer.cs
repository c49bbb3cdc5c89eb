/*
 * Rebuilds an array of production-line tasks from XML text or a loaded document. The string
 * overload parses the text and hands the document to the array overload. The array overload looks
 * for a root Tasks element and converts each child node with the node overload. The node overload
 * reads the TaskType attribute, compares it with ProductionLineType member names, and passes the
 * node to the matching task class's own Deserialize method.
 */
using System;
using System.Xml;
using MeterERP.Core;

namespace MeterERP.ProductionLine
{
    public static class XMLDeserializer
    {
        public static ProductionLineStateBase[] Deserialize(string xmlDoc)
        {
            XmlDocument doc = new System.Xml.XmlDocument( );
            // Clearing the resolver stops LoadXml from fetching external DTDs or entities that the
            // text refers to.
            doc.XmlResolver = null;
            doc.LoadXml( xmlDoc );
            return Deserialize( doc );
        }

        public static ProductionLineStateBase[] Deserialize(XmlDocument doc)
        {
            // An empty document gives null, not an empty array.
            if ( doc == null || !doc.HasChildNodes ) return null;

            // On a document, the path Tasks matches only a root element with that name, so any
            // other root yields null.
            XmlNode tasksNode = doc.SelectSingleNode( "Tasks" );
            if ( tasksNode == null || !tasksNode.HasChildNodes ) return null;

            // There is one slot per child node, comment nodes included. Such nodes have no
            // attributes and leave a null entry, so callers must expect null elements.
            ProductionLineStateBase[] tasks = new ProductionLineStateBase[tasksNode.ChildNodes.Count];
            for ( int i = 0; i < tasksNode.ChildNodes.Count; i++ )
                tasks[i] = Deserialize( tasksNode.ChildNodes[i] );

            return tasks;
       }

        public static ProductionLineStateBase Deserialize(XmlNode node)
        {
            if ( node == null || node.Attributes == null ) return null;

            // A node without TaskType yields null rather than throwing.
            XmlAttribute type = node.Attributes["TaskType"];
            if ( type == null ) return null;

            ProductionLineStateBase task = null;
            // Matching is exact and case-sensitive against the enum names. An unrecognised value
            // falls through every branch and returns null, while a few recognised types throw an
            // exception instead.
            if ( type.Value == ProductionLineType.AssemblyManufacturing.ToString( ) )
            {
                task = MeterAssemblyManufacturing.Deserialize( node );
            }
            else if ( type.Value == ProductionLineType.FirstCalibrate.ToString( ) )
            {
                task = MeterFirstCalibrate.Deserialize( node );
            }
            else if ( type.Value == ProductionLineType.LastlyCalibrate.ToString( ) )
            {
                task = MeterLastlyCalibrate.Deserialize( node );
            }
            else if ( type.Value == ProductionLineType.OvenAging.ToString( ) )
            {
                task = MeterOvenAging.Deserialize( node );
            }
            else if ( type.Value == ProductionLineType.MeasureZeroFull.ToString( ) )
            {
                throw new Exception( "未实现" );
            }
            else if ( type.Value == ProductionLineType.MiddleCalibrate.ToString( ) )
            {
                throw new Exception( "未实现" );
            }
            else if ( type.Value == ProductionLineType.Measure.ToString( ) )
            {
                throw new Exception( "未实现" );
            }
            else if ( type.Value == ProductionLineType.ElectricalCalibration.ToString( ) )
            {
                task = MeterElectricalCalibration.Deserialize( node );
            }
            else if ( type.Value == ProductionLineType.PRIRILIATempAging.ToString( ) )
            {
                throw new Exception( "未实现" );
            }
            else if ( type.Value == ProductionLineType.BackupCalibrationData.ToString( ) )
            {
                task = MeterBackupCalibrationData.Deserialize( node );
            }
            else if ( type.Value == ProductionLineType.EnteringWarehouse.ToString( ) )
            {
                task = MeterEnteringWarehouse.Deserialize( node );
            }

            return task;
        }
    }
}
