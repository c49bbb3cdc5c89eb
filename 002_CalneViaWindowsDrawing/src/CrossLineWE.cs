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
            PointF pt = palette.UPoint2PPoint(new PointF((float)palette.MiniX, this._Y1));
            PointF pt2 = palette.UPoint2PPoint(new PointF((float)palette.MaxiX, this._Y2));
            pt.Y = (float)Math.Round((double)pt.Y, 0);
            pt2.Y = (float)Math.Round((double)pt2.Y, 0);
            g.DrawLine(this.Pen, pt, pt2);
            if (this.ShowName)
            {
                using (Brush brush = new SolidBrush(this.Pen.Color))
                {
                    g.DrawString(this.Name, this.Font, brush, pt.X + 5f, pt.Y - 5f - this.Font.GetHeight());
                }
            }
        }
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
