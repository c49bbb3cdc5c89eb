/*
 * CrossLineWE is a Line that holds no points: it ignores added points and reports no extent. It
 * draws a dashed line from the palette's left edge at Y1 to its right edge at Y2, in user units.
 * It therefore always spans the current view, whatever the scroll or zoom.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 水平虚线标记,横跨整个绘图面板;没有自己的点,不参与范围计算
    /// </summary>
    [Serializable]
    internal class CrossLineWE : Line
    {
        private float _Y1;
        private float _Y2;
        public float Y1
        {
            get { return this._Y1; }
            set { this._Y1 = value; }
        }
        public float Y2
        {
            get { return this._Y2; }
            set { this._Y2 = value; }
        }
        public CrossLineWE(string linename)
            : base(linename)
        {
            // Alpha 120 makes the red translucent over the curves. Dashes are 20 on and 10 off, in
            // units of the pen width.
            this.Pen.Color = Color.FromArgb(120, Color.Red);
            this.Pen.DashPattern = new float[] { 20f, 10f };
        }
        /// <summary>
        /// 从左边(MiniX, Y1)画到右边(MaxiX, Y2),名称画在左端上方
        /// </summary>
        internal override void Draw(Graphics g, Palette palette)
        {
            if (g == null || palette == null)
            {
                return;
            }
            PointF left = palette.UPoint2PPoint(new PointF((float)palette.MiniX, this._Y1));
            PointF right = palette.UPoint2PPoint(new PointF((float)palette.MaxiX, this._Y2));
            // Rounding puts a level line on one pixel row instead of straddling two.
            left.Y = (float)Math.Round(left.Y, 0);
            right.Y = (float)Math.Round(right.Y, 0);
            g.DrawLine(this.Pen, left, right);
            if (this.ShowName)
            {
                using (Brush brush = new SolidBrush(this.Pen.Color))
                {
                    // The text sits 5 px right of the left end and ends 5 px above the line.
                    g.DrawString(this.Name, this.Font, brush, left.X + 5f, left.Y - 5f - this.Font.GetHeight());
                }
            }
        }
        /// <summary>
        /// Left empty so that neither fitting nor the map widens to include this marker.
        /// </summary>
        internal override void GetLimitingPoints(ref LineLimitingPoints limitPoint)
        {
        }
        public override void AddPoints(PointF[] points)
        {
        }
        public override void AddPoints(PointF point)
        {
        }
    }
}
