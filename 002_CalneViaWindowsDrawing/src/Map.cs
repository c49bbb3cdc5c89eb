/*
 * Map draws an inset overview in the palette's lower-right corner and lets the mouse move the
 * palette through it. OnPaint stores the palette and places the inset. It recomputes the world
 * rectangle when flagged or when the view has left it, then scales every visible line and the
 * current view into the inset. Mouse handlers convert an inset pixel back to logical coordinates
 * and shift the palette's origin values so that point becomes the view centre. OnPaint must run
 * first, because the handlers use the inset position and world rectangle it sets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 地图:在绘图面板右下角缩小显示所有曲线,红框为当前可视区域;在地图内单击或拖动可移动绘图面板
    /// </summary>
    public class Map
    {
        private bool _Visible = true;
        private Size _Size = new Size(150, 100);
        private Rectangle _ClientRectangle = Rectangle.Empty;
        private RectangleF _World = RectangleF.Empty;//地图显示的逻辑区域
        /// <summary>
        /// Forces a new world rectangle on the next paint.
        /// </summary>
        private bool _WorldChanged = true;
        /// <summary>
        /// True from a left-button press in the inset until the release; it freezes the world
        /// rectangle.
        /// </summary>
        private bool _Dragging = false;
        private Palette _Palette;

        /// <summary>
        /// 地图是否可见
        /// </summary>
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }
        /// <summary>
        /// 地图大小(像素)
        /// </summary>
        public Size Size
        {
            get { return _Size; }
            set { _Size = value; }
        }
        /// <summary>
        /// 地图在绘图面板内的区域(像素);不可见时为空
        /// </summary>
        public Rectangle ClientRectangle
        {
            // Empty while hidden, so Contains and IsInRectangle never hit it.
            get { return _Visible ? _ClientRectangle : Rectangle.Empty; }
        }
        public static bool IsInRectangle(Point p, Rectangle r)
        {
            return r.Contains(p);
        }
        /// <summary>
        /// 绘图面板上有可见的点时视图已改变,重新计算地图区域
        /// </summary>
        public void OnChartMouseDown_SetMapViewPosition(PointF logicalPoint)
        {
            // Only sets the flag; the world rectangle is rebuilt on the next paint.
            _WorldChanged = true;
        }
        /// <summary>
        /// 键盘、缩放或复位使视图移出了曲线,重新计算地图区域
        /// </summary>
        public void OnKeyDownOutViewArea_SetMapViewPosition(int keyValue)
        {
            _WorldChanged = true;
        }
        public void OnPaint(Graphics g, Palette palette, Dictionary<string, Line> lines)
        {
            _Palette = palette;
            if (!_Visible)
                return;
            // Placed 8 px in from the right and bottom edges, so an 800x500 palette with the
            // default 150x100 size gives (642,392,150,100).
            _ClientRectangle = new Rectangle(palette.Width - _Size.Width - 8, palette.Height - _Size.Height - 8, _Size.Width, _Size.Height);
            RectangleF view = ViewArea();
            // Rebuilding only when not dragging keeps the mapping between inset pixels and logical
            // coordinates fixed under the pointer.
            if (!_Dragging && (_WorldChanged || !_World.Contains(view)))
            {
                _World = GetWorld(lines, view);
                _WorldChanged = false;
            }
            // Alpha 220 lets the curves beneath show faintly through the inset.
            using (Brush brush = new SolidBrush(Color.FromArgb(220, Color.White)))
                g.FillRectangle(brush, _ClientRectangle);
            // The previous clip is saved so the inset-only clip can be undone after the curves and
            // the frame are drawn.
            Region clip = g.Clip;
            g.SetClip(_ClientRectangle);
            foreach (Line line in lines.Values)
            {
                if (!line.Visible || line.Points.Count == 0)
                    continue;
                // DrawLines needs at least two points, so a single point is repeated to form a
                // zero-length line.
                PointF[] points = new PointF[Math.Max(2, line.Points.Count)];
                for (int i = 0; i < points.Length; i++)
                    points[i] = WorldToMap(line.Points[Math.Min(i, line.Points.Count - 1)]);
                using (Pen pen = new Pen(line.Pen.Color, 1f))
                    g.DrawLines(pen, points);
            }
            // The view's Bottom is MaxiY, the logical top, which maps to the inset's upper edge
            // because the Y axis is flipped.
            PointF lt = WorldToMap(new PointF(view.Left, view.Bottom));
            PointF rb = WorldToMap(new PointF(view.Right, view.Top));
            // A minimum of 2 px each way keeps a very small view visible as a frame.
            g.DrawRectangle(Pens.Red, lt.X, lt.Y, Math.Max(2f, rb.X - lt.X), Math.Max(2f, rb.Y - lt.Y));
            g.Clip = clip;
            // Drawn after the clip is restored so the border is not cut off at the inset edge.
            g.DrawRectangle(Pens.Gray, _ClientRectangle);
        }
        public void OnMouseDown(MouseEventArgs e, Chart chart, Palette palette)
        {
            _Palette = palette;
            if (e.Button == MouseButtons.Left)
            {
                // Only the left button starts dragging, and the view jumps to the pressed point at
                // once.
                _Dragging = true;
                MoveViewTo(e.Location);
            }
        }
        public void OnMouseMove(MouseEventArgs e)
        {
            if (_Dragging)
                MoveViewTo(e.Location);
        }
        public void OnMouseUp(MouseEventArgs e)
        {
            _Dragging = false;
        }
        public void OnMouseDoubleClick(MouseEventArgs e)
        {
            MoveViewTo(e.Location);
        }
        /// <summary>
        /// 移动原点值,使地图上的点成为绘图面板的中心
        /// </summary>
        private void MoveViewTo(Point mapPoint)
        {
            if (_Palette == null || _World.IsEmpty)
                return;
            RectangleF view = ViewArea();
            // Example: a world 100 wide, starting at 0, in an inset at X=642 that is 150 px wide
            // maps a press at 717 to 50. If the view spans 20 to 60, the X origin rises by 10.
            double x = _World.X + (mapPoint.X - _ClientRectangle.X) * _World.Width / _ClientRectangle.Width;
            double y = _World.Y + (_ClientRectangle.Bottom - mapPoint.Y) * _World.Height / _ClientRectangle.Height;
            // Rounding to the axis decimals keeps the origin values at the displayed precision.
            _Palette.XOriginValue = Math.Round(_Palette.XOriginValue + x - (view.X + view.Width / 2), _Palette.XDecimalPalces);
            _Palette.YOriginValue = Math.Round(_Palette.YOriginValue + y - (view.Y + view.Height / 2), _Palette.YDecimalPalces);
        }
        private RectangleF ViewArea()
        {
            // Logical Y grows upward, so the rectangle's Top holds MiniY and its Bottom holds
            // MaxiY.
            return RectangleF.FromLTRB((float)_Palette.MiniX, (float)_Palette.MiniY, (float)_Palette.MaxiX, (float)_Palette.MaxiY);
        }
        /// <summary>
        /// 所有曲线与可视区域的外接矩形,四周留5%
        /// </summary>
        private static RectangleF GetWorld(Dictionary<string, Line> lines, RectangleF view)
        {
            LineLimitingPoints limit = new LineLimitingPoints();
            // Same unset sentinel as in Fit.FitSize; with no line extent, the world is just the
            // view.
            limit.Left.X = limit.Right.X = limit.Top.X = limit.Bottom.X = float.MinValue;
            foreach (Line line in lines.Values)
                line.GetLimitingPoints(ref limit);
            RectangleF world = view;
            if (limit.Left.X != float.MinValue)
                world = RectangleF.Union(world, RectangleF.FromLTRB(limit.Left.X, limit.Bottom.Y, limit.Right.X, limit.Top.Y));
            // Inflate grows each side by 5%, so a 0 to 100 span becomes -5 to 105.
            world.Inflate(world.Width * 0.05f, world.Height * 0.05f);
            return world;
        }
        private PointF WorldToMap(PointF p)
        {
            // Scales each axis linearly, with Y measured up from the inset's bottom edge.
            return new PointF(_ClientRectangle.X + (p.X - _World.X) / _World.Width * _ClientRectangle.Width,
                _ClientRectangle.Bottom - (p.Y - _World.Y) / _World.Height * _ClientRectangle.Height);
        }
    }
}
