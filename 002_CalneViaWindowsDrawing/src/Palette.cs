/*
 * Holds the geometry and styling of a 2D chart surface and draws its background: grid, tick marks
 * with value labels, axis lines, caption arrows and, when the origin lies off the surface,
 * substitute axes along the nearest edge. Pixel and logical coordinates are linked by three
 * things: OriginLocation (the pixel of the logical origin), XOriginValue/YOriginValue (the logical
 * value at that pixel) and XScaleValue/YScaleValue (logical units per grid cell). The conversions,
 * visibility tests and drawing loops all read these fields. The zoom methods change the scales
 * through their setters, which clamp the value and raise ScaleChanged. The clipping helpers cut
 * polylines to the visible logical window, and the reset and recompute methods move the view or
 * origin toward the points of the lines passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 纸张
    /// </summary>
    public class Palette
    {
        /// <summary>
        /// Handlers receive both current scales together, so a listener can refresh both axes from
        /// one notification.
        /// </summary>
        public delegate void ScaleChangedHandle(double xScale,double yScale);
        /// <summary>
        /// Raised only from the XScaleValue and YScaleValue setters. Each zoom method assigns its
        /// scale twice, so one zoom step can raise this more than once.
        /// </summary>
        public event ScaleChangedHandle ScaleChanged;
        /// <summary>
        /// One StringFormat is shared by vertical X tick labels in DrawCoordinates and
        /// DrawXOverstepCoordinates. Each use sets Alignment first because the two callers want
        /// different alignments on the same object.
        /// </summary>
        StringFormat _StringFomratDirectionVertical = new StringFormat(StringFormatFlags.DirectionVertical);
        /// <summary>
        /// Pixel point where substitute axes are placed. DrawOverstepAxis writes it just before
        /// each overstep drawing call, and those methods read it instead of OriginLocation.
        /// </summary>
        Point _VisualOriginPoint = new Point(0, 0);
        #region Field
        /// <summary>
        /// 宽度
        /// </summary>
        private int _Width = 1000;
        /// <summary>
        /// 高度
        /// </summary>
        private int _Height = 1000;
        /// <summary>
        /// 坐标系可见性
        /// </summary>
        private bool _CoordinateAxisVisible = true;
        /// <summary>
        /// 网格可见性
        /// </summary>
        private bool _GridLineVisible = true;

        /// <summary>
        /// 网格宽度
        /// </summary>
        private int _GridCellWidth = 30;
        /// <summary>
        /// 网格高度
        /// </summary>
        private int _GridCellHeight = 30;
        /// <summary>
        /// 坐标轴文字字体
        /// </summary>
        private Font _AxisFont = new Font("宋体", 9);
        /// <summary>
        /// 缩放比例
        /// </summary>
        private bool _scalechanged_flag = false;
        /// <summary>
        /// Logical units covered by one grid cell along X. With the default 1 and 30-pixel cells,
        /// 30 pixels equal one unit.
        /// </summary>
        private double _XScaleValue = 1;
        /// <summary>
        /// Upper bound applied by both scale setters when a value is assigned.
        /// </summary>
        private double _MaxiScaleValue = 999999;
        /// <summary>
        /// Lower bound applied by both scale setters. It keeps the scale above zero, which
        /// UPoint2PPoint divides by.
        /// </summary>
        private double _MiniScaleValue = 0.000001;
        /// <summary>
        /// Logical units per grid cell along Y, clamped the same way as the X scale.
        /// </summary>
        private double _YScaleValue = 1;
        /// <summary>
        /// X轴原点
        /// </summary>
        private double _XOriginValue = 0.0;
        /// <summary>
        /// Y轴原点
        /// </summary>
        private double _YOriginValue = 0.0;
        /// <summary>
        /// X轴标题
        /// </summary>
        private string _XCaption = "X轴标题";
        /// <summary>
        ///  Y轴标题
        /// </summary>
        private string _YCaption = "Y轴标题";
        /// <summary>
        /// 标题字体
        /// </summary>
        private Font _CaptionFont = new Font("宋体", 9);
        /// <summary>
        /// 坐标系线条颜色
        /// </summary>
        private Pen _AxisPen = new Pen(Color.Blue, 1);
        /// <summary>
        /// 表格颜色
        /// </summary>
        private Pen _GridPen = new Pen(Color.Gainsboro, 1);
        /// <summary>
        /// 坐标系原点位置
        /// </summary>
        private Point _OriginLocation = new Point(90, 120);
        /// <summary>
        /// X轴小数位数
        /// </summary>
        private int _XDecimalPalces = 2;
        /// <summary>
        /// Y轴小数位数 xx.xx
        /// </summary>
        private int _YDecimalPalces = 2;
        /// <summary>
        /// X轴缩放比例
        /// </summary>
        private double _XZoomScale = 0.10000000149011612;
        /// <summary>
        /// Y轴缩放比例
        /// </summary>
        private double _YZoomScale = 0.10000000149011612;
        /// <summary>
        /// x轴坐标文字方向垂直
        /// </summary>
        private bool _XCoordinateDirectionVertical = false;
        /// <summary>
        /// 鼠标坐标文字颜色
        /// </summary>
        private Color _MouseCoordiateColor = Color.Red;
        /// <summary>
        /// 显示越界坐标系
        /// </summary>
        private bool _ShowOverstepAxis = true;
        /// <summary>
        /// 显示鼠标位置指示线
        /// </summary>
        private bool _ShowMouseCrossLine=true;
        /// <summary>
        /// Pen for the pointer cross lines: red at alpha 100 of 255, dashed 20 on and 10 off, in
        /// multiples of the pen width.
        /// </summary>
        private Pen _MouseCrossLinePen = new Pen(Color.FromArgb(100, Color.Red), 1) { DashPattern = new float[] { 20, 10 } };

        #endregion Field
        #region property
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            // Pixel width of the surface. The grid and tick loops stop at it, and MaxiX and MiniY
            // convert the corner built from it.
            set { _Width = value; }
            get { return _Width; }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public int Height
        {
            // Pixel height of the surface, used the same way as Width for the vertical direction
            // and for the caption arrow placement.
            set { _Height = value; }
            get { return _Height; }
        }
        /// <summary>
        /// 显示坐标轴
        /// </summary>
        public bool CoorinateAxisVisible
        {
            set { _CoordinateAxisVisible = value; }
            get { return _CoordinateAxisVisible; }
        }
        /// <summary>
        /// 网格可见性
        /// </summary>
        public bool GirdLineVisible
        {
            set { _GridLineVisible = value; }
            get { return _GridLineVisible; }
        }

        /// <summary>
        /// 网格宽度
        /// </summary>
        public int GridCellWidth
        {
            // Pixel spacing between grid lines and ticks. PPoint2UPoint divides by it, and every
            // drawing loop steps by it.
            set { _GridCellWidth = value; }
            get { return _GridCellWidth; }
        }
        /// <summary>
        /// 网格高度
        /// </summary>
        public int GridCellHeight
        {
            set { _GridCellHeight = value; }
            get { return _GridCellHeight; }
        }
        /// <summary>
        /// 坐标轴文字字体
        /// </summary>
        public Font AxisFont
        {
            // Font for tick labels and for the pointer coordinate text. The palette keeps whatever
            // instance it is given.
            set { _AxisFont = value; }
            get { return _AxisFont; }
        }
        
        /// <summary>
        /// X轴缩放比例
        /// </summary>
        public double XScaleValue
        {
            set
            {
                // The flag compares the requested value, before clamping, with the stored one.
                // Asking for 5,000,000 when the scale already sits at the 999999 cap still raises
                // ScaleChanged, though the stored value does not change.
                _scalechanged_flag = (value != this._XScaleValue);
                // Clamping reads MaxiScaleValue and MiniScaleValue as they are now. Changing those
                // bounds later does not re-clamp a stored scale.
                if (value > this.MaxiScaleValue)
                {
                    _XScaleValue = this.MaxiScaleValue;
                }
                else if (value < this.MiniScaleValue)
                {
                    _XScaleValue = this.MiniScaleValue;
                }
                else { _XScaleValue = value; }
                // The event is raised after the new value is stored and reads both getters, so a
                // handler sees the clamped values of both axes.
                if (ScaleChanged!=null&&_scalechanged_flag)
                    this.ScaleChanged(this.XScaleValue, this.YScaleValue);
            }
            get { return _XScaleValue; }
        }
        /// <summary>
        /// Changing this bound leaves stored scales untouched and affects only later assignments.
        /// </summary>
        public double MaxiScaleValue
        {
            set { _MaxiScaleValue = value; }
            get { return _MaxiScaleValue; }
        }
        public double MiniScaleValue
        {
            set { _MiniScaleValue = value; }
            get { return _MiniScaleValue; }
        }
        /// <summary>
        /// Y轴缩放比例
        /// </summary>
        public double YScaleValue
        {
            set
            {
                // Same rule as the X setter: the requested value is compared with the stored one
                // before clamping.
                _scalechanged_flag = (value != this._YScaleValue);
                if (value > this.MaxiScaleValue)
                {
                    _YScaleValue = this.MaxiScaleValue;
                }
                else if (value < this.MiniScaleValue)
                {
                    _YScaleValue = this.MiniScaleValue;
                }
                else { _YScaleValue = value; }
                if (ScaleChanged != null && _scalechanged_flag)
                    this.ScaleChanged(this.XScaleValue, this.YScaleValue);
            }
            get { return _YScaleValue; }
        }
        /// <summary>
        /// X轴原点
        /// </summary>
        public double XOriginValue
        {
            // Logical X value placed at OriginLocation. Axis labels count outward from it, and
            // Recompute_OriginPosition may overwrite it.
            set { _XOriginValue = value; }
            get { return _XOriginValue; }
        }
        /// <summary>
        /// Y轴原点
        /// </summary>
        public double YOriginValue
        {
            set { _YOriginValue = value; }
            get { return _YOriginValue; }
        }

        /// <summary>
        /// X轴标题
        /// </summary>
        public string XCaption
        {
            set { _XCaption = value; }
            get { return _XCaption; }
        }
        /// <summary>
        ///  Y轴标题
        /// </summary>
        public string YCaption
        {
            set { _YCaption = value; }
            get { return _YCaption; }
        }
        /// <summary>
        /// 标题字体
        /// </summary>
        public Font CaptionFont
        {
            set { _CaptionFont = value; }
            get { return _CaptionFont; }
        }

        /// <summary>
        /// 坐标系线条颜色
        /// </summary>
        public Pen AxisPen
        {
            // Pen for axis lines and ticks. Its colour also feeds the label brushes and the
            // caption arrows' gradient, so replacing it restyles all of them.
            set { _AxisPen = value; }
            get { return _AxisPen; }
        }
        /// <summary>
        /// 表格颜色
        /// </summary>
        public Pen GridPen
        {
            // Pen for the background grid lines drawn by DrawGrid.
            set { _GridPen = value; }
            get { return _GridPen; }
        }
        /// <summary>
        /// 坐标系原点位置
        /// </summary>
        public Point OriginLocation
        {
            // Pixel position of the logical origin. It may lie outside 0..Width or 0..Height,
            // which DrawOverstepAxis checks for.
            set { _OriginLocation = value; }
            get { return _OriginLocation; }
        }
        /// <summary>
        /// X轴小数位数
        /// </summary>
        public int XDecimalPalces
        {
            // Negative values are ignored and the old count stays. The zoom methods write back
            // through this setter whatever count MyMath hands them.
            set { if (value >= 0)_XDecimalPalces = value; }
            get { return _XDecimalPalces; }
        }
        /// <summary>
        ///  Y轴小数位数
        /// </summary>
        public int YDecimalPalces
        {
            set { if (value >= 0)_YDecimalPalces = value; }
            get { return _YDecimalPalces; }
        }
        /// <summary>
        /// X轴缩放比例
        /// </summary>
        public double XZoomScale
        {
            set
            {
                // Only values with 0 ≤ value < 1 are stored; anything else is dropped silently. A
                // value of 0 passes here but makes ZoomInX and ZoomOutX do nothing, since they
                // require a value above 0.
                if (value >= 0 && value < 1)
                    _XZoomScale = value;
            }
            get { return _XZoomScale; }
        }
        /// <summary>
        ///  Y轴缩放比例
        /// </summary>
        public double YZoomScale
        {
            set
            {
                if (value >= 0 && value < 1) _YZoomScale = value;
            }
            get { return _YZoomScale; }
        }
        /// <summary>
        /// x轴坐标文字方向垂直
        /// </summary>
        public bool XCoordinateDirectionVertical
        {
            // When true, X tick labels are drawn vertically using the shared vertical
            // StringFormat.
            set { _XCoordinateDirectionVertical = value; }
            get { return _XCoordinateDirectionVertical; }
        }

        /// <summary>
        /// 鼠标坐标文字颜色
        /// </summary>
        public Color MouseCoordiateColor
        {
            // Colour for the pointer coordinate text. DrawCrossLines builds a new brush from it on
            // each call.
            set { _MouseCoordiateColor = value; }
            get { return _MouseCoordiateColor; }
        }
        /// <summary>
        /// 显示越界坐标系
        /// </summary>
        public bool ShowOverstepAxis
        {
            // When true, Draw also paints substitute axes along an edge once the origin leaves the
            // surface.
            set { _ShowOverstepAxis = value; }
            get { return _ShowOverstepAxis; }
        }
        /// <summary>
        /// 显示鼠标位置指示线
        /// </summary>
        public bool ShowMouseCrossLine
        {
            set
            {
                _ShowMouseCrossLine = value;
            }
            get
            {
                return _ShowMouseCrossLine;
            }
        }
        /// <summary>
        /// Pen used by DrawCrossLines for both pointer lines when ShowMouseCrossLine is on.
        /// </summary>
        public Pen MouseCrossLinePen
        {
            set { _MouseCrossLinePen = value; }
            get { return _MouseCrossLinePen; }
        }
        /// <summary>
        /// 最小x轴像素值对应的逻辑值
        /// </summary>
        public double MiniX
        {
            get
            {
                // Logical X at the top-left pixel. With origin (90,120), cells of 30, scale 1 and
                // origin value 0: (0 − 90) / 30 = −3.
                return (this.PPoint2UPoint(new PointF(0, 0)).X);
            }
        }
        /// <summary>
        /// 最大x轴像素值对应的逻辑值
        /// </summary>
        public double MaxiX
        {
            get
            {
                // Uses the bottom-right corner. With Width 1000 and the defaults: (1000 − 90) / 30
                // ≈ 30.33.
                return this.PPoint2UPoint(new PointF(this._Width, this._Height)).X;
            }
        }
        /// <summary>
        /// 最小y轴像素值对应的逻辑值
        /// </summary>
        public double MiniY
        {
            get
            {
                // Bottom-right corner again, because pixel Y grows downward while logical Y grows
                // upward. With Height 1000: (120 − 1000) / 30 ≈ −29.33.
                return this.PPoint2UPoint(new PointF(this._Width, this._Height)).Y;
            }
        }
        /// <summary>
        /// 最大y轴像素值对应的逻辑值
        /// </summary>
        public double MaxiY
        {
            get
            {
                // Top-left corner gives the largest logical Y. With the defaults: (120 − 0) / 30 =
                // 4.
                return this.PPoint2UPoint(new PointF(0, 0)).Y;
            }
        }
        /// <summary>
        /// Holds any object a caller wants to attach. The palette itself never reads it.
        /// </summary>
        private object _Tag = null;
        public object Tag
        {
            set { _Tag = value; }
            get{return _Tag;}
        }
        /// <summary>
        /// Pixel distance beyond the surface edges that DisposeOverstepPoints allows before it
        /// moves a point. The default is 2000.
        /// </summary>
        private int _Margin=2000;
        public int Margin
        {
            get { return _Margin; }
            set { _Margin = value; }
        }
        #endregion property
        #region method
        /// <summary>
        /// Tests a logical point against MiniX..MaxiX and MiniY..MaxiY using strict comparisons, so
        /// a point exactly on an edge counts as outside. Each bound is recomputed through
        /// PPoint2UPoint on every access.
        /// </summary>
        internal bool IsInVisualWindow(PointF point)
        {
            if (point.X > MiniX && point.X < MaxiX && point.Y > MiniY && point.Y < MaxiY)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Clips one segment, given in logical coordinates, to the visible logical window. The line
        /// through p1 and p2 is written y = k·x + b and tested against the edges in a fixed order:
        /// bottom (MiniY), left (MiniX), top (MaxiY), right (MaxiX). A crossing counts only if it
        /// lies on that window edge and inside the segment's bounding box.
        /// </summary>
        internal List<PointF> IsInVisualWindow(PointF p1, PointF p2)
        {
            double k, b;
            double crossing;
            List<PointF> clipped = new List<PointF>();
             // Slope and intercept of the line carrying the segment. Every crossing below is
             // solved from these two values.
             k = (p1.Y - p2.Y) / (p1.X - p2.X);
            b = p1.Y - k * p1.X;

            // Both ends inside: the segment is kept whole. None of the later branches match, so
            // these two points are what the method returns.
            if (IsInVisualWindow(p1) && IsInVisualWindow(p2))
            {
                clipped.Add(p1); clipped.Add(p2);
            }
            // Only p2 inside: the first edge crossing that passes the checks takes p1's place,
            // staying first so the segment keeps its direction. If no crossing passes, nothing is
            // added and the list comes back empty.
            if (!IsInVisualWindow(p1) && IsInVisualWindow(p2))//p1越界
            {
                // Crossing with the bottom edge is the x where k·x + b equals MiniY. For example,
                // k = 1, b = 0 and MiniY = −2 give x = −2.
                crossing = (MiniY - b) / k;
                if (crossing >= MiniX && crossing <= MaxiX)
                {
                    if (crossing<=Math.Max(p1.X,p2.X)&&crossing>=Math.Min(p1.X,p2.X)
                        && MiniY<=Math.Max(p1.Y,p2.Y)&&MiniY>=Math.Min(p1.Y,p2.Y))
                    {
                        clipped.Add(new PointF((float)crossing, (float)MiniY)); clipped.Add(p2);
                        return clipped;
                    }
                   
                }
                // Crossing with the left edge is the y on the line at x = MiniX. It must also fall
                // within the segment's Y span.
                crossing = k * MiniX + b;
                if (crossing >= MiniY && crossing <= MaxiY)
                {
                    if(crossing<=Math.Max(p1.Y,p2.Y)&&crossing>=Math.Min(p1.Y,p2.Y)
                        &&MiniX>=Math.Min(p1.X,p2.X)&&MiniX<=Math.Max(p1.X,p2.X))
                    {
                clipped.Add(new PointF((float)MiniX, (float)crossing)); clipped.Add(p2);
                        return clipped;
                    }
                   
                }
                // Crossing with the top edge is the x where the line reaches MaxiY.
                crossing = (MaxiY - b) / k;
                if (crossing >= MiniX && crossing <= MaxiX)
                {
                    if (crossing<=Math.Max(p1.X,p2.X)&&crossing>=Math.Min(p1.X,p2.X)
                        &&MaxiY<=Math.Max(p1.Y,p2.Y)&&MaxiY>=Math.Min(p1.Y,p2.Y))
                    {
                        clipped.Add(new PointF((float)crossing, (float)MaxiY)); clipped.Add(p2);
                        return clipped;
                    }
                    
                }
                // Crossing with the right edge is the y on the line at x = MaxiX.
                crossing = k * MaxiX + b;
                if (crossing >= MiniY && crossing <= MaxiY)
                {
                    if(crossing<=Math.Max(p1.Y,p2.Y)&&crossing>=Math.Min(p1.Y,p2.Y)
                        &&MaxiX>=Math.Min(p1.X,p2.X)&&MaxiX<=Math.Max(p1.X,p2.X))
                    {
                        clipped.Add(new PointF((float)MaxiX, (float)crossing)); clipped.Add(p2);
                        return clipped;
                    }
                   
                }
            }
            // Only p1 inside: the mirror of the case above. p1 is kept first and the crossing is
            // put second.
            if (IsInVisualWindow(p1) && !IsInVisualWindow(p2))//p2越界
            {
                crossing = (MiniY - b) / k;
                if (crossing >= MiniX && crossing <= MaxiX)
                {
                    if (crossing<=Math.Max(p1.X,p2.X)&&crossing>=Math.Min(p1.X,p2.X)
                        && MiniY<=Math.Max(p1.Y,p2.Y)&&MiniY>=Math.Min(p1.Y,p2.Y))
                    {
                        clipped.Add(p1); clipped.Add(new PointF((float)crossing, (float)MiniY));
                        return clipped;
                    }
                    
                }
                crossing = k * MiniX + b;
                if (crossing >= MiniY && crossing <= MaxiY)
                {
                    if(crossing<=Math.Max(p1.Y,p2.Y)&&crossing>=Math.Min(p1.Y,p2.Y)
                        &&MiniX>=Math.Min(p1.X,p2.X)&&MiniX<=Math.Max(p1.X,p2.X))
                    {
                        clipped.Add(p1); clipped.Add(new PointF((float)MiniX, (float)crossing));
                        return clipped;
                    }
                   
                }
                crossing = (MaxiY - b) / k;
                if (crossing >= MiniX && crossing <= MaxiX)
                {
                    if (crossing<=Math.Max(p1.X,p2.X)&&crossing>=Math.Min(p1.X,p2.X)
                        &&MaxiY<=Math.Max(p1.Y,p2.Y)&&MaxiY>=Math.Min(p1.Y,p2.Y))
                    {
                        clipped.Add(p1); clipped.Add(new PointF((float)crossing, (float)MaxiY));
                        return clipped;
                    }
                  
                }
                crossing = k * MaxiX + b;
                if (crossing >= MiniY && crossing <= MaxiY)
                {
                    if(crossing<=Math.Max(p1.Y,p2.Y)&&crossing>=Math.Min(p1.Y,p2.Y)
                        &&MaxiX>=Math.Min(p1.X,p2.X)&&MaxiX<=Math.Max(p1.X,p2.X))
                    {
                        clipped.Add(p1); clipped.Add(new PointF((float)MaxiX, (float)crossing));
                        return clipped;
                    }
                   
                }
            }
            // Both ends outside: every crossing that passes the checks is added, in edge order
            // rather than p1-to-p2 order. A segment that misses the window adds nothing; one
            // through a corner can match two edges at the same point and add it twice.
            if (!IsInVisualWindow(p1) && !IsInVisualWindow(p2))//全部越界
            {
                crossing = (MiniY - b) / k;
                if (crossing >= MiniX && crossing <= MaxiX)
                {
                    if (crossing<=Math.Max(p1.X,p2.X)&&crossing>=Math.Min(p1.X,p2.X)
                        && MiniY<=Math.Max(p1.Y,p2.Y)&&MiniY>=Math.Min(p1.Y,p2.Y))
                    {
                        clipped.Add(new PointF((float)crossing, (float)MiniY));
                    }
                }
                crossing = k * MiniX + b;
                if (crossing >= MiniY && crossing <= MaxiY)
                {
                    if(crossing<=Math.Max(p1.Y,p2.Y)&&crossing>=Math.Min(p1.Y,p2.Y)
                        &&MiniX>=Math.Min(p1.X,p2.X)&&MiniX<=Math.Max(p1.X,p2.X))
                    {
                        clipped.Add(new PointF((float)MiniX, (float)crossing));
                    }
                   
                }
                crossing = (MaxiY - b) / k;
                if (crossing >= MiniX && crossing <= MaxiX)
                {
                    if (crossing<=Math.Max(p1.X,p2.X)&&crossing>=Math.Min(p1.X,p2.X)
                        &&MaxiY<=Math.Max(p1.Y,p2.Y)&&MaxiY>=Math.Min(p1.Y,p2.Y))
                    {
                        clipped.Add(new PointF((float)crossing, (float)MaxiY));
                    }
                }
                crossing = k * MaxiX + b;
                if (crossing >= MiniY && crossing <= MaxiY)
                {
                    if(crossing<=Math.Max(p1.Y,p2.Y)&&crossing>=Math.Min(p1.Y,p2.Y)
                        &&MaxiX>=Math.Min(p1.X,p2.X)&&MaxiX<=Math.Max(p1.X,p2.X))
                    {
                        clipped.Add(new PointF((float)MaxiX, (float)crossing));
                    }
                    
                }

            }
            return clipped;
        }
        /// <summary>
        /// Clips a polyline segment by segment and joins the pieces. Each inner point goes to two
        /// segments, so a fully visible polyline of n points yields 2(n−1) points (for three
        /// points: p0,p1,p1,p2), and segments wholly outside add nothing. With fewer than two
        /// points the input array itself is returned.
        /// </summary>
        internal PointF[] GetVisualWindowPoints(PointF[] points)
        {
            if (points.Length < 2)
                return points;
            List<PointF> visiblePoints = new List<PointF>();
            for (int i = 0; i < points.Length - 1; i++)
            {
                PointF pp1 = points[i];
                PointF pp2 = points[i + 1];

                List<PointF> result = this.IsInVisualWindow(pp1, pp2);
                visiblePoints.AddRange(result.ToArray());
            }
            return visiblePoints.ToArray();
        }
        /// <summary>
        /// Moves pixel points that lie far outside the surface to fixed spots at Margin distance,
        /// changing the array in place. Cases are tried in order and the first match wins. A point
        /// that matches none keeps its coordinates, for example X &lt; −Margin with Y between
        /// −Margin and 0.
        /// </summary>
        internal void DisposeOverstepPoints(ref PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].X < -Margin && points[i].Y < -Margin)
                {
                    points[i].X = -Margin;
                    points[i].Y = -Margin;
                }
                else if (points[i].X < -Margin && points[i].Y > 0 && points[i].Y < this.Height)
                {
                    // Example with Margin 2000 and Height 1000: (−5000, 400) becomes (−2000, 500).
                    // Height / 2 is integer division, so a Height of 1001 would also give 500.
                    points[i].X = -Margin;
                    points[i].Y = Height / 2;
                }
                else if (points[i].X < -Margin && points[i].Y > this.Height)
                {
                    points[i].X = -Margin;
                    points[i].Y = Height;
                }
                else if (points[i].X > 0 && points[i].X <= this.Width && points[i].Y < -Margin)
                {
                    // A point far above but horizontally within the surface is pulled to the
                    // middle column at −Margin height.
                    points[i].X = this.Width / 2;
                    points[i].Y = -Margin;
                }
                else if (points[i].Y < -Margin && points[i].X > this.Width)
                {
                    points[i].X = this.Width;
                    points[i].Y = -Margin;
                }
                else if (points[i].X > this.Width + Margin && points[i].Y > 0 && points[i].Y < this.Height)
                {
                    // Far right and vertically within the surface: moved to Width + Margin at
                    // mid-height.
                    points[i].X = this.Width + Margin;
                    points[i].Y = this.Height / 2;
                }
                else if (points[i].X > this.Width + Margin && points[i].Y > this.Height + Margin)
                {
                    points[i].X = this.Width + Margin;
                    points[i].Y = this.Height + Margin;
                }
                else if (points[i].X > 0 && points[i].X < this.Width && points[i].Y > this.Height + Margin)
                {
                    points[i].X = this.Width / 2;
                    points[i].Y = this.Height + Margin;
                }

            }
        }
        /// <summary>
        /// 是否是可视区域的点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool IsVisualPoint(PointF point)
        {
            // Pixel-space test with inclusive bounds, unlike the strict logical test in
            // IsInVisualWindow.
            if (point.X >= 0 && point.X <= _Width && point.Y >= 0 && point.Y <= _Height)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 重置地图位置
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="map"></param>
        public void Reset_SetMapPosition(Dictionary<string, Line> lines,Map map)
        {
            // Passes −1 as the key, which is used for the fallback when no point is visible.
            this.Reset_SetMapPosition(lines, map, -1);
        }
        ///<summary>
        /// 重置地图位置
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="map"></param>
        public void Reset_SetMapPosition(Dictionary<string, Line> lines, Map map,int key)
        {
            // Collects the logical points of all lines. With exactly one line, the list is that
            // line's own Points object, which is only read below.
            List<PointF> points = new List<PointF>();
            PointF viewpoint = new PointF(0, 0);
            foreach (KeyValuePair<string, Line> line in lines)
            {
                if (lines.Count == 1)
                {
                    points = line.Value.Points;
                    break;
                }
                points.AddRange(line.Value.Points.ToArray());
            }
            bool found = false;
            // Picks the first collected point whose pixel position lies on the surface. Which
            // point is first follows the dictionary's enumeration order.
            foreach (PointF p in points)
            {
                if (this.IsVisualPoint(this.UPoint2PPoint(p)))
                {
                    found = true; viewpoint = p; break;
                }
            }
            // A visible point moves the view through the mouse-down path using that point.
            // Otherwise, including when lines is empty, the key is passed to the out-of-view path.
            if (found)
                map.OnChartMouseDown_SetMapViewPosition(viewpoint);
            else
                map.OnKeyDownOutViewArea_SetMapViewPosition(key);
           
        }
        /// <summary>
        /// 重新计算原点坐标的位置
        /// </summary>
        /// <param name="lines"></param>
        public void Recompute_OriginPosition(Dictionary<string,Line> lines, PointF ltPoint, PointF rbPoint)
        {
            // Gathers every point from every line before any filtering.
            List<PointF> points = new List<PointF>();
            foreach (KeyValuePair<string, Line> line in lines)
            {
                points.AddRange(line.Value.Points);
            }
            PointF ltp = this.UPoint2PPoint(ltPoint);

            PointF rbp = this.UPoint2PPoint(rbPoint);
           
            // Rectangle in pixel space spanned by the two logical corners. If rbPoint maps left of
            // or above ltPoint, the width or height is negative and IsInRectangle accepts no
            // point.
            RectangleF rect = new RectangleF(ltp.X, ltp.Y, rbp.X - ltp.X, rbp.Y - ltp.Y);

            List<PointF> pointsInRect = new List<PointF>();
            foreach (PointF p in points)
            {
                if (IsInRectangle(this.UPoint2PPoint(p),rect))
                {
                    pointsInRect.Add(p);
                }
            }
            //根据x排序
            pointsInRect.Sort(new Comparison<PointF>((pp1,pp2)=>
                {
                    // Sorts ascending by X only. Points with equal X have no guaranteed order,
                    // because List.Sort is not stable.
                    if (pp1.X > pp2.X) return 1;
                    else if (pp1.X < pp2.X) return -1;
                    else return 0;
                }));
            // A single point in the rectangle becomes the new origin value only when it is off the
            // surface. If it is already visible, nothing changes.
            if (pointsInRect.Count == 1)
            {
                if (!this.IsVisualPoint(this.UPoint2PPoint(pointsInRect[0])))
                {
                    XOriginValue = pointsInRect[0].X;
                    YOriginValue = pointsInRect[0].Y;
                }
            }
            else
            {
                // Walks neighbouring points in X order, looking for where they reach XOriginValue.
                // With no point in the rectangle the loop body never runs, and the last point is
                // only ever read as next.
                for (int i = 0; i < pointsInRect.Count - 1; i++)
                {
                    PointF p= pointsInRect[i];
                    PointF next = pointsInRect[i + 1];

                    if (p.X < this.XOriginValue)
                    {
                        // Both points lie left of the origin value, so scanning continues.
                        if (next.X < this.XOriginValue) continue;//两个阶段都是负的
                        else//本阶段负数，下阶段正数
                        {
                            // The pair straddles the origin value. The left point becomes the new
                            // origin only if neither point of the pair is visible, and scanning
                            // stops either way.
                            if (!this.IsVisualPoint(this.UPoint2PPoint(p)) && !this.IsVisualPoint(this.UPoint2PPoint(next)))
                            {
                                XOriginValue = p.X;
                                YOriginValue = p.Y;
                            }
                            break;
                        }
                    }
                    else//本阶段正数，下阶段正数
                    {
                        // Reached only on the first pair, when the smallest X in the rectangle is
                        // already at or right of XOriginValue. Earlier pairs either continue with
                        // a next point that is still left, or break. That smallest point becomes
                        // the origin if it is off the surface.
                        if (!this.IsVisualPoint(this.UPoint2PPoint(p)))
                        {
                            XOriginValue = p.X;
                            YOriginValue = p.Y;
                        }
                        break;
                    }
                }
            }
     
        }
        /// <summary>
        /// Inclusive on all four sides. Left and Top are taken from the rectangle as given, so a
        /// negative width or height leaves no point inside.
        /// </summary>
        public static bool IsInRectangle(PointF point,RectangleF rectangle)
        {
            if (point.X >= rectangle.Left && point.Y >= rectangle.Top
                && point.X <= rectangle.Left + rectangle.Width
                && point.Y <= rectangle.Y + rectangle.Height)
                return true;
            else
                return false;
            
        }
        /// <summary>
        /// Sums the point counts of all lines; an empty dictionary gives 0.
        /// </summary>
        public int GetPalettePointCount(Dictionary<string, Line> lines)
        {
            int count = 0;
            foreach (KeyValuePair<string, Line> line in lines)
            {
                count += line.Value.Points.Count;
            }
            return count;
        }
        /// <summary>
        /// 物理坐标点转换为逻辑点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public PointF PPoint2UPoint(PointF point)
        {
            // Pixel to logical. The pixel Y is subtracted from the origin's Y because screen Y
            // points down. With origin (90,120), cells of 30, scale 1 and origin value 0, pixel
            // (150,60) gives (60/30, 60/30) = (2,2).
            return new PointF(0, 0)
            {
                X = (float)(this.XOriginValue + (point.X - this.OriginLocation.X) / this.GridCellWidth * this.XScaleValue),
                Y = (float)(this.YOriginValue + (this.OriginLocation.Y - point.Y) / this.GridCellHeight * this.YScaleValue)
            };
        }
        /// <summary>
        /// 物理坐标点转换为逻辑点
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public PointF[] PPoint2UPoint(PointF[] points)
        {
            // Converts each point in turn, giving a new array of the same length and order.
            PointF[] retPoints = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                retPoints[i] = this.PPoint2UPoint(points[i]);
            }
            return retPoints;
        }
        /// <summary>
        /// 逻辑坐标点转换为物理点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public PointF UPoint2PPoint(PointF point)
        {
            // Logical to pixel, the inverse of PPoint2UPoint. With the same settings, (2,2) gives
            // (2·30 + 90, 120 − 2·30) = (150,60).
            return new PointF(0,0)
            {
                X = (float)((point.X - this.XOriginValue) * this.GridCellWidth / this.XScaleValue + this.OriginLocation.X),
                Y = (float)(this.OriginLocation.Y - (point.Y - this.YOriginValue) * this.GridCellHeight / this.YScaleValue)
            };
        }
        /// <summary>
        /// 逻辑坐标点转换为物理点
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public PointF[] UPoint2PPoint(PointF[] points)
        {
            // Converts each point in turn, giving a new array of the same length and order.
            PointF[] retPoints = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                retPoints[i] = this.UPoint2PPoint(points[i]);
            }
            return retPoints;
        }
        /// <summary>
        /// 绘制x与y的辅助线
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void DrawCrossLines(System.Drawing.Graphics g,int x, int y)
        {
            // Converts the pointer pixel to logical values and prints them one decimal finer than
            // the axis labels, e.g. 3 decimals when XDecimalPalces is 2.
            PointF p = new PointF(x, y);
            PointF logical = this.PPoint2UPoint(p);
            string xText = MyMath.Round45(logical.X, this.XDecimalPalces + 1);
            string yText = MyMath.Round45(logical.Y, this.YDecimalPalces + 1);
            // The text is placed 5 px right of and 20 px above the pointer, and the brush is
            // disposed after this single draw.
            using(Brush  brush=new SolidBrush(this.MouseCoordiateColor))
 g.DrawString("(" + xText + " , " + yText + ")", this._AxisFont,brush, x + 5, y - 20);
            // The dashed lines span the whole surface through the pointer, not just the distance
            // to the axes.
            if (this._ShowMouseCrossLine)
            {
                g.DrawLine(this._MouseCrossLinePen, x, 0, x, this._Height);
                g.DrawLine(this._MouseCrossLinePen, 0, y, this._Width, y);
            }
 
        }
        /// <summary>
        /// Zooms both axes in one step, X first and then Y. Each axis can raise ScaleChanged on its
        /// own.
        /// </summary>
        internal void ZoomIn()
        {
            this.ZoomInX();
            this.ZoomInY();
        }
         internal void ZoomInX()
        {
            // Shrinks the units per cell, so the same data spreads over more pixels. With zoom 0.1
            // and scale 1 the scale becomes about 0.9. It is then rounded through
            // MyMath.FormatRound4 and parsed back, and the decimal count returned through dp
            // becomes the new label precision.
            if (this.XZoomScale > 0 && this.XZoomScale < 1)
            {
                int dp=this.XDecimalPalces;
                this.XScaleValue *= (1 - this.XZoomScale);
                // Both assignments go through the clamping setter, so each can raise ScaleChanged.
                this.XScaleValue = double.Parse(MyMath.FormatRound4(this.XScaleValue,ref dp));
                this.XDecimalPalces =dp;
            }
        }
         internal void ZoomInY()
         {
             // Y counterpart of ZoomInX, using YZoomScale and YDecimalPalces.
             if (this.YZoomScale > 0 && this.YZoomScale < 1)
             {
                 int dp = this.YDecimalPalces;
                 this.YScaleValue *= (1 - this.YZoomScale);
                 this.YScaleValue = double.Parse(MyMath.FormatRound4(this.YScaleValue, ref dp));
               this.YDecimalPalces =dp;
             }
         }
        /// <summary>
        /// Zooms both axes out in one step, X first and then Y.
        /// </summary>
        internal void ZoomOut()
        {
            this.ZoomOutX();
            this.ZoomOutY();
        }
        internal void ZoomOutX()
        {
            if (this.XZoomScale > 0 && this.XZoomScale < 1)
            {
                // Grows the units per cell by the zoom fraction, e.g. 1 becomes about 1.1. The
                // result is rounded through MyMath.FormatRound5 instead of FormatRound4.
                this.XScaleValue *= (1 + this.XZoomScale);
                int dp = this.XDecimalPalces;
                this.XScaleValue = double.Parse(MyMath.FormatRound5(this.XScaleValue, ref dp));
                 this.XDecimalPalces =dp;
            }
         }
        internal void ZoomOutY()
        {
            // Reads the field directly where ZoomOutX reads the property; both give the same
            // value.
            if (this._YZoomScale > 0 && this._YZoomScale < 1)
            {
                this.YScaleValue *= (1 + this.YZoomScale);
                int dp = this.YDecimalPalces;
                this.YScaleValue = double.Parse(MyMath.FormatRound5(this.YScaleValue, ref dp));
                     this.YDecimalPalces=dp;

            }
        }
        /// <summary>
        /// Paints the background in order: pixel units, grid, ticks and labels, axis lines, caption
        /// arrows, then substitute edge axes. The grid goes first so the axis lines draw over it.
        /// Data lines are drawn separately by DrawLines.
        /// </summary>
        internal void Draw(Graphics g)
        {
            InitializeGraphics(g);
            DrawGrid(g);
            DrawCoordinates(g);
            DrawAxis(g);
            DrawMemo(g);
            if (this._ShowOverstepAxis)
            {
                DrawOverstepAxis(g);
            }
        } 
        /// <summary>
        /// Each line draws itself with this palette, so it can use the palette's conversions.
        /// Drawing order follows the dictionary's key enumeration.
        /// </summary>
        internal void DrawLines(Graphics g, Dictionary<string, Line> lines)
        {
            foreach (string key in lines.Keys)
            {
                lines[key].Draw(g, this);
            }          
        }
      
        private void InitializeGraphics(Graphics g)
        {
            // Pixel units make the integer and float coordinates used below count as pixels.
            g.PageUnit = GraphicsUnit.Pixel;
        }

        private void DrawGrid(Graphics g)
        {
            if (_GridLineVisible)
            {
                //x轴  
                //左边
                int y1, y2, x1, x2;
                // Vertical grid lines start at the origin column and step outward one cell at a
                // time in each direction. The origin column itself is left for DrawAxis.
                x1 = x2 = _OriginLocation.X;
                y1 = 0;
                y2 = _Height;
                while (true)
                {
                    x1 -= _GridCellWidth;
                    x2 -= _GridCellWidth;
                    // A line at x ≤ 0 ends the left walk. Example: origin X 90 and cell 30 draw
                    // lines at 60 and 30, then stop at 0.
                    if (x1 > 0)
                    {
                        g.DrawLine(_GridPen, x1, y1, x2, y2);
                    }
                    else { break; }
                }
                //右边
                x1 = x2 = _OriginLocation.X;
                while (true)
                {
                    x1 += _GridCellWidth;
                    x2 += _GridCellWidth;
                    // The right walk stops at Width. With Width 1000 the last line is at 990, and
                    // 1020 ends the loop.
                    if (x1 < _Width)
                    {
                        g.DrawLine(_GridPen, x1, y1, x2, y2);
                    }
                    else { break; }
                }

                //y轴
                //上边
                x1 = 0;
                // Horizontal grid lines use the same outward walk from the origin row, bounded by
                // 0 and Height.
                y1 = _OriginLocation.Y;
                x2 = _Width;
                y2 = _OriginLocation.Y;
                while (true)
                {
                    y1 -= _GridCellHeight;
                    y2 -= _GridCellHeight;
                    if (y1 > 0)
                    {
                        g.DrawLine(_GridPen, x1, y1, x2, y2);
                    }
                    else { break; }
                }
                //下边
                y1 = y2 = _OriginLocation.Y;
                while (true)
                {
                    y1 += _GridCellHeight;
                    y2 += _GridCellHeight;
                    if (y1 < _Height)
                    {
                        g.DrawLine(_GridPen, x1, y1, x2, y2);
                    }
                    else { break; }
                }
            }
        }

        private void DrawCoordinates(Graphics g)
        {
            // Draws ticks and value labels along both axes through OriginLocation, walking outward
            // from the origin in the same pattern as DrawGrid.
            if (_CoordinateAxisVisible)
            {
                //坐标轴标尺值
                double x0 = 0;
                double y0 = 0;
                int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                bool longTick = true;
                //x轴
                //左
                StringFormat drawFormat = new StringFormat();
                // Right alignment lets the Y labels end in a line just left of the axis.
                drawFormat.Alignment = StringAlignment.Far;   

                x1 = x2 = _OriginLocation.X;
                y1 = 0;
                y2 = _Height;
                x0 = _XOriginValue;
                // longTick starts true and flips before each tick. So the first tick out from the
                // origin is short (3 px), the second is long (6 px) and labelled, and so on. With
                // origin value 0 and scale 1, labels fall at ±2, ±4 and so on.
                while (true)
                {
                    longTick = !longTick;
                    x1 -= _GridCellWidth;
                    x2 -= _GridCellWidth;
                    // Left of the origin, each cell lowers the label value by one scale step.
                    x0 -= this.XScaleValue;
                    // The bound test comes before the label, so no label is drawn for the tick
                    // that ended the walk.
                    if (x1 > 0)
                    {
                        if (longTick)
                        {
                            g.DrawLine(_AxisPen, x1, _OriginLocation.Y, x2, _OriginLocation.Y + 6);
                        }
                        else
                        {
                            g.DrawLine(_AxisPen, x1, _OriginLocation.Y, x2, _OriginLocation.Y + 3);
                        }
                    }
                    else { break; }
                    if (longTick)
                    {
                        string s;
                        using (Brush _Brush = new SolidBrush(this._AxisPen.Color))
                        {
                            s = (MyMath.Round45(x0, this.XDecimalPalces));
                            if (this._XCoordinateDirectionVertical)
                            {
                                // Vertical labels set the shared format's alignment to Near before
                                // use, because DrawXOverstepCoordinates sets the same object to
                                // Far.
                                this._StringFomratDirectionVertical.Alignment = StringAlignment.Near;
                                g.DrawString(s, this._AxisFont, _Brush, x1 - 4, this._OriginLocation.Y + 10, this._StringFomratDirectionVertical);
                            }
                            else
                                g.DrawString(s, this._AxisFont, _Brush, x1 - 4, this._OriginLocation.Y + 10);
                        }
                    }
                }
                //右
                x1 = x2 = _OriginLocation.X;
                x0 = _XOriginValue;
                // Reset before the right walk so its tick pattern starts the same way as the left
                // one.
                longTick = true;
                while (true)
                {
                    longTick = !longTick;
                    x1 += _GridCellWidth;
                    x2 += _GridCellWidth;
                    x0 += XScaleValue;
                    if (x1 < _Width)
                    {
                        if (longTick)
                        {
                            g.DrawLine(_AxisPen, x1, _OriginLocation.Y, x2, _OriginLocation.Y + 6);
                        }
                        else
                        {
                            g.DrawLine(_AxisPen, x1, _OriginLocation.Y, x2, _OriginLocation.Y + 3);
                        }
                    }
                    else { break; }
                    if (longTick)
                    {
                        string s;
                        using (Brush _Brush = new SolidBrush(this._AxisPen.Color))
                        {
                            s = (MyMath.Round45(x0, this.XDecimalPalces))  ;
                            if (this._XCoordinateDirectionVertical)
                            {
                                this._StringFomratDirectionVertical.Alignment = StringAlignment.Near;
                                g.DrawString(s, this._AxisFont, _Brush, x1 - 4, this._OriginLocation.Y + 10, this._StringFomratDirectionVertical);
                            }
                            else
                                g.DrawString(s, this._AxisFont, _Brush, x1 - 4, this._OriginLocation.Y + 10);
                        }
                    }
                }

                //y轴
                //上边
                x1 = 0;
                y1 = _OriginLocation.Y;
                x2 = _Width;
                y2 = _OriginLocation.Y;
                y0 = this._YOriginValue;
                longTick = true;
                while (true)
                {
                    longTick = !longTick;
                    y1 -= _GridCellHeight;
                    y2 -= _GridCellHeight;
                    // Moving up in pixels raises the Y value, because screen Y points down.
                    y0 += YScaleValue;
                    if (y1 > 0)
                    {
                        if (_CoordinateAxisVisible)
                        {
                            if (longTick)
                            {
                                g.DrawLine(_AxisPen, _OriginLocation.X, y1, _OriginLocation.X - 6, y2);
                            }
                            else
                            {
                                g.DrawLine(_AxisPen, _OriginLocation.X, y1, _OriginLocation.X - 3, y2);
                            }
                        }
                        if (longTick)
                        {
                            using (Brush _Brush = new SolidBrush(this._AxisPen.Color))
                            {
                                string s = (MyMath.Round45(y0, this.YDecimalPalces));
                                // The label box is 115 px wide and ends 5 px left of the axis, so
                                // right-aligned text ends there. It starts 5 px above the tick so
                                // the text sits roughly level with it.
                                RectangleF rect = new RectangleF(_OriginLocation.X - 120, y1 - 5, 115, _AxisFont.GetHeight());

                                g.DrawString(s, this._AxisFont, _Brush, rect, drawFormat);
                            }
                        }
                    }
                    else { break; }
                }
                //下边
                y1 = y2 = _OriginLocation.Y;
                y0 = this._YOriginValue;
                longTick = true;
                while (true)
                {
                    longTick = !longTick;
                    y1 += _GridCellHeight;
                    y2 += _GridCellHeight;
                    // Moving down in pixels lowers the Y value by one scale step per cell.
                    y0 -= YScaleValue;
                    if (y1 < _Height)
                    {
                        if (_CoordinateAxisVisible)
                        {
                            if (longTick)
                            {
                                g.DrawLine(_AxisPen, _OriginLocation.X, y1, _OriginLocation.X - 6, y2);
                            }
                            else
                            {
                                g.DrawLine(_AxisPen, _OriginLocation.X, y1, _OriginLocation.X - 3, y2);
                            }
                        }
                        if (longTick)
                        {
                            using (Brush _Brush = new SolidBrush(this._AxisPen.Color))
                            {
                                string s = (MyMath.Round45(y0, this.YDecimalPalces));
                                RectangleF rect = new RectangleF(_OriginLocation.X - 120, y1 - 5, 115, _AxisFont.GetHeight());

                                g.DrawString(s, this._AxisFont, _Brush, rect, drawFormat);
                            }
                        }
                    }
                    else { break; }
                }

                // Frees the local format. The shared vertical format is kept for later draws.
                drawFormat.Dispose();

            }
        }
        private void DrawAxis(Graphics g)
        {
            if (_CoordinateAxisVisible)
            {
                // Both axis lines run the full surface through OriginLocation. When the origin is
                // off the surface the matching line falls outside it, and DrawOverstepAxis draws a
                // substitute.
                g.DrawLine(_AxisPen, 0, _OriginLocation.Y, _Width, this.OriginLocation.Y);
                g.DrawLine(_AxisPen, this.OriginLocation.X, 0, this.OriginLocation.X, _Height);
            }
        }

        private void DrawMemo(Graphics g)
        {
            // The arrows are built from these sizes: w is the shaft thickness, bw how far the
            // head's barbs stick out past the shaft, l the shaft length and bl the head length.
            float w = 3;
            float bw = 2.5f;
            float l = 60;
            float bl = 12;
            // With Height 1000, the X arrow starts at (10, 985) and its tip is at (82, 986.5).
            PointF p1 = new PointF(10, _Height - 15);
            // The gradient runs along the arrow from alpha 20 to alpha 120 of the axis colour, so
            // the arrow grows stronger toward its tip.
            using (LinearGradientBrush bx = new LinearGradientBrush(new PointF(p1.X, p1.Y + w / 2), new PointF(p1.X + l + bl, p1.Y + w / 2), Color.FromArgb(20, _AxisPen.Color), Color.FromArgb(120, _AxisPen.Color)))
            {
                using (GraphicsPath pathX = new GraphicsPath())
                {
                    // Outline order: shaft top edge, barb up by bw, tip, barb down, shaft bottom
                    // edge, then back to the start to close the shape.
                    PointF[] thepointsX = { p1, new PointF(p1.X + l, p1.Y), new PointF(p1.X + l, p1.Y - bw), new PointF(p1.X + l + bl, p1.Y + w / 2), new PointF(p1.X + l, p1.Y + w + bw), new PointF(p1.X + l, p1.Y + w), new PointF(p1.X, p1.Y + w), p1 };
                    pathX.AddLines(thepointsX);


                    g.FillPath(bx, pathX);

                    g.DrawPath(Pens.LightBlue, pathX);
                }
            }


            // The Y arrow starts 4 px left of the X arrow at the same height and points up. With
            // Height 1000 its tip is at (7.5, 913).
            PointF p2 = new PointF(6, _Height - 15);
            using (LinearGradientBrush by = new LinearGradientBrush(new PointF(p2.X + w / 2, p2.Y), new PointF(p2.X + w / 2, p2.Y - l - bl), Color.FromArgb(20, _AxisPen.Color), Color.FromArgb(120, _AxisPen.Color)))
            {
                using (GraphicsPath pathY = new GraphicsPath())
                {
                    PointF[] thepointsY = { p2, new PointF(p2.X, p2.Y - l), new PointF(p2.X - bw, p2.Y - l), new PointF(p2.X + w / 2, p2.Y - l - bl), new PointF(p2.X + w + bw, p2.Y - l), new PointF(p2.X + w, p2.Y - l), new PointF(p2.X + w, p2.Y), p2 };

                    pathY.AddLines(thepointsY);

                    g.FillPath(by, pathY);

                    g.DrawPath(Pens.LightBlue, pathY);
                }
            }
            using (Brush _Brush = new SolidBrush(Color.FromArgb(100, this._AxisPen.Color)))
            {
                // The X caption sits one caption-font height above the arrow and starts one font
                // height right of the arrow's start.
                RectangleF rectX = new RectangleF(p1.X + this._CaptionFont.GetHeight(), p1.Y - this._CaptionFont.GetHeight(), this._Width, this._CaptionFont.GetHeight());
                g.DrawString(this._XCaption, this._CaptionFont, _Brush, rectX);
            }
            // The vertical flag turns the Y caption to run alongside the Y arrow, and Far
            // alignment places it at the far end of its box.
            StringFormat _Vertical = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical);
            using (Brush _Brush = new SolidBrush(Color.FromArgb(100, this._AxisPen.Color)))
            {
                // The caption box sits just right of the Y arrow's barbs (x = 6 + 3 + 2.5). It
                // runs from the top of the surface down to one font height above the arrow's base.
                RectangleF rectY = new RectangleF(p2.X + w + bw, 0, this._CaptionFont.GetHeight(), p2.Y - this._CaptionFont.GetHeight());
                _Vertical.Alignment = StringAlignment.Far;
                g.DrawString(this._YCaption, this._CaptionFont, _Brush, rectY, _Vertical);
            }
            _Vertical.Dispose();
        }
        /// <summary>
        /// Draws a substitute axis for each direction in which the origin lies off the surface. The
        /// horizontal and vertical checks are independent, so an origin off a corner gets both
        /// axes.
        /// </summary>
        private void DrawOverstepAxis(Graphics g)
        {

            if (this._OriginLocation.X < 0)
            {
                // Origin left of the surface: the substitute Y axis goes 2 px from the left edge.
                // It keeps the origin's pixel Y so its labels match the main scale.
                this._VisualOriginPoint = new Point(2, this._OriginLocation.Y);
                DrawYOverstepCoordinates(g, false);
            }
            if (this._OriginLocation.X > this._Width)
            {
                // Origin right of the surface: the axis goes 6 px in from the right edge, with
                // ticks and labels facing inward.
                this._VisualOriginPoint = new Point(this._Width - 6, this._OriginLocation.Y);
                DrawYOverstepCoordinates(g, true);
            }
            if (this._OriginLocation.Y < 0)
            {
                // Origin above the surface: the substitute X axis goes at y = 2. It keeps the
                // origin's pixel X so its ticks line up with the grid.
                this._VisualOriginPoint = new Point(this._OriginLocation.X, 2);
                DrawXOverstepCoordinates(g, false);
            }
            if (this._OriginLocation.Y > this._Height)
            {
                // Origin below the surface: the substitute X axis goes 6 px above the bottom edge.
                this._VisualOriginPoint = new Point(this._OriginLocation.X, this._Height - 6);
                DrawXOverstepCoordinates(g, true);
            }
        }
        /// <summary>
        /// 坐标轴越界时，X轴坐标
        /// </summary>
        /// <param name="g"></param>
        /// <param name="coordinatesDirection">true 向上 false 向下</param>
        private void DrawXOverstepCoordinates(Graphics g, bool coordinatesDirection)
        {
            // Tick lengths are signed. Positive values draw ticks up from an axis near the bottom
            // edge, negative values draw them down from an axis at the top. labelOffset likewise
            // places text above (−20) or below (+10) the axis.
            int tickLength = 6;
            int shortTickLength = 3;
            int labelOffset;
            double value = 0;
            int cx1 = 0;
            int cx2 = 0;
            // Ticks start at the origin's own pixel X, so they line up with the grid even though
            // the axis line itself has moved.
            cx1 = cx2 = this._VisualOriginPoint.X;
            value = _XOriginValue;
            bool longTick = true;
            if (coordinatesDirection)
            {
                tickLength = 6;
                shortTickLength = 3;
                labelOffset = -20;
            }
            else
            {
                tickLength = -6;
                shortTickLength = -3;
                labelOffset = 10;
            }
            //左
            while (true)
            {
                // Uses the same alternating short and long ticks as DrawCoordinates, with labels
                // only on long ticks.
                longTick = !longTick;
                cx1 -= _GridCellWidth;
                cx2 -= _GridCellWidth;
                value -= this.XScaleValue;
                if (cx1 > 0)
                {
                    if (longTick)
                    {
                        g.DrawLine(_AxisPen, cx1, this._VisualOriginPoint.Y, cx2, this._VisualOriginPoint.Y - tickLength);
                    }
                    else
                    {
                        g.DrawLine(_AxisPen, cx1, this._VisualOriginPoint.Y, cx2, this._VisualOriginPoint.Y - shortTickLength);
                    }
                }
                else { break; }
                 
                if (longTick)
                {
                    using (Brush brush = new SolidBrush(this._AxisPen.Color))
                    {
                        string label = MyMath.Round45(value, this.XDecimalPalces);

                        if (this._XCoordinateDirectionVertical)
                        {
                            this._StringFomratDirectionVertical.Alignment = (StringAlignment.Far);
                            // Vertical labels go in a 55×55 box that starts two cell widths above
                            // the axis, with Far alignment set on the shared format.
                            RectangleF rect = new RectangleF(cx1 - 4, this._VisualOriginPoint.Y - _GridCellWidth * 2, 55f, 55f);
                            g.DrawString(label, this._AxisFont, brush, rect, this._StringFomratDirectionVertical);
                        }
                        else
                            g.DrawString(label, this._AxisFont, brush, cx1 - 4, this._VisualOriginPoint.Y + labelOffset);
                    }
                }
            }
            //右
            cx1 = cx2 = this._VisualOriginPoint.X;
            value = _XOriginValue;
            longTick = true;
            while (true)
            {
                longTick = !longTick;
                cx1 += _GridCellWidth;
                cx2 += _GridCellWidth;
                value += XScaleValue;
                if (cx1 < _Width)
                {
                    if (longTick)
                    {
                        g.DrawLine(_AxisPen, cx1, this._VisualOriginPoint.Y, cx2, this._VisualOriginPoint.Y - tickLength);
                    }
                    else
                    {
                        g.DrawLine(_AxisPen, cx1, this._VisualOriginPoint.Y, cx2, this._VisualOriginPoint.Y - shortTickLength);
                    }
                }
                else { break; }

                if (longTick)
                {
                    using (Brush brush = new SolidBrush(this._AxisPen.Color))
                    {
                        string label = MyMath.Round45(value, this.XDecimalPalces);

                        if (this._XCoordinateDirectionVertical)
                        {
                            this._StringFomratDirectionVertical.Alignment = (StringAlignment.Far);
                            RectangleF rect = new RectangleF(cx1 - 4, this._VisualOriginPoint.Y - _GridCellWidth * 2, 55f, 55f);
                            g.DrawString(label, this._AxisFont, brush, rect, this._StringFomratDirectionVertical);
                        }
                        else
                            g.DrawString(label, this._AxisFont, brush, cx1 - 4, this._VisualOriginPoint.Y + labelOffset);
                    }
                }
            }
            // The substitute axis line is drawn last, across the full width.
            g.DrawLine(_AxisPen, 0, this._VisualOriginPoint.Y, this._Width, this._VisualOriginPoint.Y);
        }
        /// <summary>
        /// 坐标轴越界时，y轴坐标
        /// </summary>
        /// <param name="g"></param>
        /// <param name="coordinatesDirection">true 向右 false 向左</param>
        private void DrawYOverstepCoordinates(Graphics g, bool coordinatesDirection)
        {
            int tickLength;
            int shortTickLength;
            int labelOffset;
            double value = 0;
            int cy1 = 0;
            int cy2 = 0;
            // Local format whose alignment depends on which edge the axis sits on. It is freed at
            // the end of the method.
            StringFormat sf = new StringFormat();
            cy1 = this._VisualOriginPoint.Y;
            cy2 = this._VisualOriginPoint.Y;
            value = _YOriginValue;
            bool longTick = true;

            // For the right-edge axis (true), ticks point left and labels fill a 55 px box
            // starting 60 px left of the axis, right-aligned. For the left-edge axis, ticks point
            // right and labels start 10 px right of the axis, left-aligned.
            if (coordinatesDirection)
            {
                tickLength = 6;
                shortTickLength = 3;
                labelOffset = 60;
                sf.Alignment = StringAlignment.Far;
            }
            else
            {
                tickLength = -6;
                shortTickLength = -3;
                labelOffset = -10;
                sf.Alignment = StringAlignment.Near;
            }
                while (true)
                {
                    longTick = !longTick;
                    cy1 -= _GridCellHeight;
                    cy2 -= _GridCellHeight;
                    // The upward walk raises the label value, as in DrawCoordinates.
                    value += YScaleValue;
                    if (cy1 > 0)
                    {
                        if (longTick)
                        {
                            g.DrawLine(_AxisPen, this._VisualOriginPoint.X, cy1, this._VisualOriginPoint.X - tickLength, cy2);
                        }
                        else
                        {
                            g.DrawLine(_AxisPen, this._VisualOriginPoint.X, cy1, this._VisualOriginPoint.X - shortTickLength, cy2);
                        }
                    }
                    else { break; }
                    if (longTick)
                    {
                        using (Brush brush = new SolidBrush(this._AxisPen.Color))
                        {
                            string label = MyMath.Round45(value, this.YDecimalPalces);
                            RectangleF rect = new RectangleF(this._VisualOriginPoint.X - labelOffset, cy1 - 5, 55f, this._AxisFont.GetHeight());
                            g.DrawString(label, this._AxisFont, brush, rect, sf);
                        }
                    }
                }
                //返回  
            cy1 =cy2 =this._VisualOriginPoint.Y;
            value = _YOriginValue;
            longTick = true;
            while (true)
            {
                longTick = !longTick;
                cy1 += _GridCellHeight;
                cy2 += _GridCellHeight;
                // The downward walk lowers the label value by one scale step per cell.
                value -= YScaleValue;
                if (cy1 < _Height)
                {
                    if (longTick)
                    {
                        
                            g.DrawLine(_AxisPen, this._VisualOriginPoint.X, cy1, this._VisualOriginPoint.X - tickLength, cy2);
                        
                    }
                    else
                    {
                        g.DrawLine(_AxisPen, this._VisualOriginPoint.X, cy1, this._VisualOriginPoint.X - shortTickLength, cy2);
                    }
                }
                else { break; }
                if (longTick)
                {
                    using (Brush brush = new SolidBrush(this._AxisPen.Color))
                    {
                        string label = MyMath.Round45(value, this.YDecimalPalces);
                        RectangleF rect = new RectangleF(this._VisualOriginPoint.X - labelOffset, cy1 - 5, 55f, this._AxisFont.GetHeight());
                        g.DrawString(label, this._AxisFont, brush, rect, sf);
                    }
                }
            }
            // The vertical substitute axis is drawn over the full height before the local format
            // is freed.
            g.DrawLine(_AxisPen, this._VisualOriginPoint.X, 0, this._VisualOriginPoint.X, this._Height);
            sf.Dispose();
        }

   



        #endregion method

      
    }
}
