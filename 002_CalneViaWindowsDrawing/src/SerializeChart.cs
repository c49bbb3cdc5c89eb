/*
 * Holds a serializable snapshot of a chart's scales, captions, pens and lines, and moves it to and
 * from a live Chart. FromChart first copies the Palette properties that share a name and type with
 * this class. It then assigns by hand the values whose names differ or that live inside pens.
 * ToChart does the same in reverse, rebuilds each line's pen from the stored colour and width, and
 * hands the lines back to the chart. SerializeChartBinder limits which types a chart file may name
 * when it is read back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace CalneVia.Windows.Drawing
{
    [Serializable]
    class SerializeChart
    {
        #region 属性
        double _XScale = 1.0f;
        public double XScale
        {
            get { return _XScale; }
            // Values are clamped into MinScale..MaxScale rather than rejected: with the defaults,
            // 5000000 stores 999999 and 0 stores 0.000001. The bounds are read at the time of the
            // set, so changing MaxScale later does not re-clamp a stored scale.
            set
            {
                if (value > MaxScale)
                {
                    _XScale = MaxScale;
                }
                else if (value < MinScale)
                {
                    _XScale = MinScale;
                }
                else
                {
                    _XScale = value;
                }
            }
        }
        double _YScale = 1.0f;
        public double YScale
        {
            get { return _YScale; }
            set
            {
                // Same clamp as XScale, against the same shared bounds.
                if (value > MaxScale)
                {
                    _YScale = MaxScale;
                }
                else if (value < MinScale)
                {
                    _YScale = MinScale;
                }
                else
                {
                    _YScale = value;
                }
            }
        }
        double _MaxScale = 999999f;
        public double MaxScale
        {
            get { return _MaxScale; }
            set { _MaxScale = value; }
        }
        double _MinScale = 0.000001;
        public double MinScale
        {
            get { return _MinScale; }
            set { _MinScale = value; }
        }
        double _XOriginValue = 0f;
        public double XOriginValue
        {
            get { return _XOriginValue; }
            set { _XOriginValue = value; }
        }
        double _YOriginValue = 0f;
        public double YOriginValue
        {
            get { return _YOriginValue; }
            set { _YOriginValue = value; }
        }
        string _XCaption = "X轴标题";
        public string XCaption
        {
            get { return _XCaption; }
            set { _XCaption = value; }
        }
        string _YCaption = "Y轴标题";
        public string YCaption
        {
            get { return _YCaption; }
            set { _YCaption = value; }
        }
        string _XUnit = string.Empty;
        public string XUnit
        {
            get { return _XUnit; }
            set { _XUnit = value; }
        }
        string _YUnit = string.Empty;
        public string YUnit
        {
            get { return _YUnit; }
            set { _YUnit = value; }
        }
        Color _CaptionColor = Color.Blue;
        public Color CaptionColor
        {
            get { return _CaptionColor; }
            set { _CaptionColor = value; }
        }
        Color _AxisPenColor = Color.Blue;
        public Color AxisPenColor
        {
            get { return _AxisPenColor; }
            set { _AxisPenColor = value; }
        }
        float _AxisPenWidth = 2.0f;
        public float AxisPenWidth
        {
            get { return _AxisPenWidth; }
            set { _AxisPenWidth = value; }
        }
        Color _GridPenColor = Color.Gainsboro;
        public Color GridPenColor
        {
            get { return _GridPenColor; }
            set { _GridPenColor = value; }
        }
        float _GridPenWidth = 1.0f;
        public float GridPenWidth
        {
            get { return _GridPenWidth; }
            set { _GridPenWidth = value; }
        }
        Point _OriginPoint = new Point(100, 200);
        public Point OriginPoint
        {
            get { return _OriginPoint; }
            set { _OriginPoint = value; }
        }
        int _XDecimalPalces = 2;
        public int XDecimalPalces
        {
            get { return _XDecimalPalces; }
            // A negative count is ignored and the old value kept; 0 and up are accepted.
            set { if (!(value < 0)) {_XDecimalPalces=value;} }
        }
        int _YDecimalPalces = 2;
        public int YDecimalPalces
        {
            get { return _YDecimalPalces; }
            set { if (!(value < 0)){_YDecimalPalces=value;} }
        }
        Double _XZoomScale = 0.1f;
        public Double XZoomScale
        {
            get { return _XZoomScale; }
            // Only 0 up to but not including 1 is accepted, so 1.0 or -0.2 leaves the old value.
            // The 0.1f default widens to a double slightly above 0.1.
            set { if (value >= 0 && value < 1) { _XZoomScale = value; } }
        }
        Double _YZoomScale = 0.1f;
        public Double YZoomScale
        {
            get { return _YZoomScale; }
            set { if (value >= 0 && value < 1) { _YZoomScale = value; } }
        }
        Dictionary<string, Line> _LineCollection = new Dictionary<string, Line>();
        public Dictionary<string, Line> LineCollection
        {
            get { return _LineCollection; }
            set { _LineCollection = value; }
        }
        /// <summary>
        /// Pen colour and width for each line are kept here, keyed by the same names as
        /// LineCollection, and ToChart rebuilds each line's Pen from them.
        /// </summary>
        Dictionary<string, Color> _LineColors = new Dictionary<string, Color>();
        public Dictionary<string, Color> LineColors
        {
            get { return _LineColors; }
            set { _LineColors = value; }
        }
        Dictionary<string, float> _LineWidths = new Dictionary<string, float>();
        public Dictionary<string, float> LineWidths
        {
            get { return _LineWidths; }
            set { _LineWidths = value; }
        } 
        #endregion

        public void FromChart(Chart chart)
        {
            // The reflective copy runs first so the explicit assignments below override anything
            // it set; its bool result is not checked.
            Serialize.CopyPropertyValue(chart.Palette, this, false);
            // XScale is set after the copy, so its clamp uses whatever MaxScale and MinScale hold
            // once the copy is done.
            this.XScale = chart.Palette.XScaleValue;
            this.YScale = chart.Palette.YScaleValue;
            this.OriginPoint = chart.Palette.OriginLocation;
            this.AxisPenColor = chart.Palette.AxisPen.Color;
            this.AxisPenWidth = chart.Palette.AxisPen.Width;
            this.GridPenColor = chart.Palette.GridPen.Color;
            this.GridPenWidth = chart.Palette.GridPen.Width;
            this.LineCollection = chart.Lines;
            // Add throws on a key already present, so each instance expects one FromChart call
            // with empty colour and width dictionaries.
            foreach (string name in LineCollection.Keys)
            {
                this._LineColors.Add(name, LineCollection[name].Pen.Color);
                this._LineWidths.Add(name, LineCollection[name].Pen.Width);
            }
        }

        public void ToChart(Chart chart)
        {
            // Same order as FromChart: the name-matched copy first, then the explicit values that
            // override it.
            Serialize.CopyPropertyValue(this, chart.Palette, false);
            chart.Palette.XScaleValue = this.XScale;
            chart.Palette.YScaleValue = this.YScale;
            chart.Palette.OriginLocation = this.OriginPoint;
            chart.Palette.AxisPen.Color = this.AxisPenColor;
            chart.Palette.AxisPen.Width = this.AxisPenWidth;
            chart.Palette.GridPen.Color = this.GridPenColor;
            chart.Palette.GridPen.Width = this.GridPenWidth;
            chart.DeleteLine();
            foreach (string name in this.LineCollection.Keys)
            {
                // Each line gets a new Pen from the stored colour and width; a name missing from
                // either dictionary throws KeyNotFoundException.
                LineCollection[name].Pen = new Pen(this._LineColors[name], this._LineWidths[name]);
                // Either cross-line type gets the repeating dash pattern {20, 10}, 20 drawn and 10
                // skipped.
                if (LineCollection[name] is CrossLineNS || LineCollection[name] is CrossLineWE)
                {
                    LineCollection[name].Pen.DashPattern = new float[] { 20f,10f};
                }
                chart.AddLine(LineCollection[name]);
            }
        }

        
        
    }
    /// <summary>
    /// Lets a chart file name only the types a chart file holds: the snapshot and its lines, and the
    /// framework types in them (colours, points, fonts, generic collections, primitives). Any other
    /// type the file names is refused and never created.
    /// </summary>
    class SerializeChartBinder : SerializationBinder
    {
        /// <summary>
        /// Type.GetType with throwOnError false returns null for a name it cannot resolve, so an
        /// unresolved name and a disallowed type fail the same way.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsChartType(type))
            {
                throw new SerializationException("Type not allowed in a chart file: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Decides recursively: arrays by their element type, generic types by their definition and
        /// then every type argument, and all others against a fixed list. For example,
        /// Dictionary&lt;string, Line&gt; passes because Dictionary&lt;,&gt;, string and Line are
        /// all allowed, while List&lt;Pen&gt; fails on Pen.
        /// </summary>
        static bool IsChartType(Type type)
        {
            if (type.IsArray)
            {
                return IsChartType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                // A dictionary also writes its comparer, GenericEqualityComparer<string>.
                Type def = type.GetGenericTypeDefinition();
                if (def != typeof(List<>) && def != typeof(Dictionary<,>) && def != typeof(KeyValuePair<,>)
                    && def != EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition())
                {
                    return false;
                }
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsChartType(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            // Enums are not primitive, so FontStyle and GraphicsUnit must be listed by name;
            // decimal and DateTime are not primitive either and are refused.
            return type.IsPrimitive || type == typeof(string) || type == typeof(SerializeChart) || type == typeof(Line)
                || type == typeof(CrossLineNS) || type == typeof(CrossLineWE) || type == typeof(LineMarkingStyle)
                || type == typeof(Color) || type == typeof(PointF) || type == typeof(Point)
                || type == typeof(Font) || type == typeof(FontStyle) || type == typeof(GraphicsUnit);
        }
    }
}
