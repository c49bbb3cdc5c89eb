/*
 * Turns an array of production-line tasks into an XML document, and optionally into a string. The
 * document has a gb2312 declaration and a Tasks root that holds each task's own element. Any
 * failure is logged and reported as null, which the string form turns into an empty string.
 */
using System;
using System.Xml;

namespace MeterERP.ProductionLine
{
    public static class XMLSerializer
    {
        public static XmlDocument Serialize(ProductionLineStateBase[] tasks)
        {
            try
            {
                if ( tasks == null ) return null;

                XmlDocument xmlDoc = new System.Xml.XmlDocument( );
                XmlDeclaration decl = xmlDoc.CreateXmlDeclaration( "1.0", "gb2312", "yes" );
                xmlDoc.InsertBefore( decl, xmlDoc.DocumentElement );

                XmlNode root = xmlDoc.AppendChild( xmlDoc.CreateElement( "Tasks" ) );

                // A null array element throws here, and the whole result is then discarded.
                for ( int i = 0; i < tasks.Length; i++ )
                    root.AppendChild( tasks[i].GetSerializableData( xmlDoc ) );

                return xmlDoc;
            }
            catch ( Exception fex )
            {
                ErrorLog.Error.Save( fex.Message, fex.StackTrace );
                return null;
            }
         }

        public static string SerializeToXML(ProductionLineStateBase[] tasks)
        {
            XmlDocument doc = Serialize( tasks );
            return ( doc == null ) ? string.Empty : doc.OuterXml;
        }
    }
}
