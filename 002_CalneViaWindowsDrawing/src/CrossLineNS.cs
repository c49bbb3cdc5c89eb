/*
 * Draws a dashed, semi-transparent red line across the palette's whole Y range, from user X1 at
 * MaxiY to user X2 at MiniY, in place of the base polyline. Its point list and limit calculation
 * are overridden to do nothing. So it never holds data points and never widens the extents
 * gathered by GetLimitingPoints.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    [Serializable]
    internal class CrossLineNS : Line 
    {
        private float _X1;
        private float _X2;
        public float X1
        {
            get
            {
                return this._X1;
            }
            set
            {
                this._X1 = value;
            }
        }
        public float X2
        {
            get
            {
                return this._X2;
            }
            set
            {
                this._X2 = value;
            }
        }
        public CrossLineNS(string linename)
            : base(linename)
        {
            this.Name = linename;
            // Alpha 120 of 255 lets plotted lines show through; the pattern draws 20 units and
            // leaves a 10-unit gap, scaled by pen width.
            this.Pen.Color = Color.FromArgb(120, Color.Red);
            this.Pen.DashPattern = new float[]
                {
                    20f,
                    10f
                };
        }
        internal override void Draw(Graphics g, Palette palette)
        {
            // A null graphics or palette returns without drawing anything.
            if (g == null || palette == null)
            {
                return;
            }
            PointF top =
                palette.UPoint2PPoint(new PointF(this._X1,(float)palette.MaxiY));
            PointF bottom =
                palette.UPoint2PPoint(new PointF(this._X2,(float)palette.MiniY));
            // Rounding to whole pixels makes X1 == X2 land on a single column, e.g. 103.6 becomes
            // 104 at both ends.
            top.X = (float)Math.Round(top.X, 0);
            bottom.X = (float)Math.Round(bottom.X, 0);
            g.DrawLine(
                this.Pen,
                top,
                bottom
            );
            // The label starts at the MaxiY end's X and sits 5 pixels further down the screen.
            if (this.ShowName)
            {
                using (Brush brush = new SolidBrush(this.Pen.Color))
                {
                    g.DrawString(
                        this.Name,
                        this.Font,
                        brush,
                        top.X,
                        top.Y + 5f
                    );
                }
            }
        }
        /// <summary>
        /// Empty on purpose for this type: the accumulator passed by ref is left unchanged.
        /// </summary>
        internal override void GetLimitingPoints(ref LineLimitingPoints limitPoint)
        {
        }
        /// <summary>
        /// Points are ignored, so the Points list stays empty.
        /// </summary>
        public override void AddPoints(PointF[] points)
        {
        }
        public override void AddPoints(PointF point)
        {
        }
    }
}
