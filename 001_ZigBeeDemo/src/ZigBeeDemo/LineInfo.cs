/*
 * Pairs a WPF Line shape with the MAC text of its parent node. The constructor sets both, and
 * either can be replaced through its property.
 */
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows;
using MeterERP;

namespace ZigBeeDemo
{
    /// <summary>
    /// 记录线的信息
    /// </summary>
    public class LineInfo
    {
        Line _line;
        /// <summary>
        /// 线对象
        /// </summary>
        public Line Line
        {
            get { return _line; }
            set { _line = value; }
        }

        /// <summary>
        /// Stored as given, with no format check.
        /// </summary>
        string _parentNodeMAC;
        /// <summary>
        /// 线的父Node的MAC
        /// </summary>
        public string ParentNodeMAC
        {
            get { return _parentNodeMAC; }
            set { _parentNodeMAC = value; }
        }

        public LineInfo(Line line, string parentNodeMAC)
        {
            Line = line;
            ParentNodeMAC = parentNodeMAC;
        }
    }
}
