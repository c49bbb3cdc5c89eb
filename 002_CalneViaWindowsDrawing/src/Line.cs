/*
 * Holds a named list of user-coordinate points and draws it as a polyline through a Palette, which
 * maps user points to pixels. Draw maps the points, strokes the segments, then adds optional
 * per-point coordinate text and marks. It finishes with a filled square and a label at the last
 * point. GetLimitingPoints folds this line's extreme points into a LineLimitingPoints value shared
 * across lines, treating float.MinValue in X as "not yet set". Because the Pen is not serialized,
 * a fresh one is created after deserialization.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
namespace CalneVia.Windows.Drawing
{
    [Serializable]
    public class Line
    {
        /// <summary>
        /// Points hands out this live list, so callers who change it change what the next Draw
        /// shows.
        /// </summary>
        private List<PointF> _Points = new List<PointF>();
        virtual public List<PointF> Points
        {
            get
            {
                return this._Points;
            }
        }
        private string _Name = "CSTLine";
        virtual public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
        /// <summary>
        /// When non-empty, Tip replaces the name and coordinate label at the last point.
        /// </summary>
        private string _Tip = string.Empty;
        public string Tip
        {
            get
            {
                return this._Tip;
            }
            set
            {
                this._Tip = value;
            }
        }
        private bool _ShowName = true;
        virtual public bool ShowName
        {
            get
            {
                return this._ShowName;
            }
            set
            {
                this._ShowName = value;
            }
        }
        /// <summary>
        /// Pen is not serializable. After binary deserialization the line gets a new Pen, as a new
        /// line does, until its own Pen is assigned.
        /// </summary>
        [NonSerialized]
        private Pen _Pen = new Pen(LineColorBox.GetRandomColor(), 1f);
        /// <summary>
        /// Field initializers do not run on deserialization, so without this the non-serialized
        /// _Pen would stay null and Draw would fail at its first Pen use.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            this._Pen = new Pen(LineColorBox.GetRandomColor(), 1f);
        }
        virtual public Pen Pen
        {
            get
            {
                return this._Pen;
            }
            set
            {
                this._Pen = value;
            }
        }
        private bool _Visible = true;
        virtual public bool Visible
        {
            get
            {
                return this._Visible;
            }
            set
            {
                this._Visible = value;
            }
        }
        private LineMarkingStyle _MarkStyle = LineMarkingStyle.None;
        virtual public LineMarkingStyle MarkStyle
        {
            get
            {
                return this._MarkStyle;
            }
            set
            {
                this._MarkStyle = value;
            }
        }
        private bool _ShowPointCoordinate = false;
        virtual public bool ShowPointCoordinate
        {
            get
            {
                return this._ShowPointCoordinate;
            }
            set
            {
                this._ShowPointCoordinate = value;
            }
        }
        private Font _Font = new Font("宋体", 9f);
        virtual public Font Font
        {
            get
            {
                return this._Font;
            }
            set
            {
                this._Font = value;
            }
        }
        private object _Tag = null;
        virtual public object Tag
        {
            get
            {
                return this._Tag;
            }
            set
            {
                this._Tag = value;
            }
        }
        /// <summary>
        /// An empty list yields (0,0), which callers cannot tell apart from a real point at the
        /// origin.
        /// </summary>
        virtual public PointF EndPoint
        {
            get
            {
                if (this._Points != null && this._Points.Count > 0)
                {
                    return this._Points[this._Points.Count - 1];
                }
                else
                {
                    return new PointF(0f, 0f);
                }
            }
        }
        public Line(string linename)
        {
            this._Name = linename;
        }
        internal virtual void Draw(Graphics g, Palette palette)
        {
            // Nothing is drawn at all, labels included, while Visible is false.
            if (this._Visible)
            {
                PointF[] pixels = palette.UPoint2PPoint(this._Points.ToArray());
                if (pixels.Length == 0)
                {
                    return;
                }
                // DrawLines needs at least two points, so a lone point is doubled into a
                // zero-length segment. Later steps then also see two pixels.
                if (pixels.Length == 1)
                {
                    PointF single = palette.UPoint2PPoint(this._Points.ToArray())[0];
                    pixels = new PointF[]
					{
						single,
						single
					};
                }
                try
                {
                    // Pixel values too large for GDI+ raise OverflowException. The handler retries
                    // once after DisposeOverstepPoints adjusts the array by ref.
                    g.DrawLines(this.Pen, pixels);
                }
                catch (Exception ex)
                {
                    // Any other exception is swallowed, and drawing continues with the labels
                    // below.
                    if (ex is OverflowException)
                    {
                        try
                        {
                            palette.DisposeOverstepPoints(ref pixels);
                            g.DrawLines(
                                this.Pen,
                                pixels
                            );
                        }
                        catch
                        {
                            // If even the retry fails, a red warning text is drawn instead.
                            // Subtracting 150 and 40 before halving moves it up and left of
                            // centre, e.g. a Width of 800 gives x = 325.
                            Font font = new Font("楷体", 12f);
                            using (font)
                            {
                                g.DrawString(
                                    "已经超出显示范围,\r\n请将图形缩小显示！",
                                    font,
                                    Brushes.Red,
                                    (palette.Width - 150) / 2,
                                    (palette.Height - 40) / 2
                                );
                            }
                        }
                    }
                }
                if (this._ShowPointCoordinate)
                {
                    // The loop stops one short of the end because the last point gets its own
                    // label further down. The text shows user values from _Points, while its
                    // position comes from the matching pixel.
                    for (int index = 0; index < pixels.Length - 1; index++)
                    {
                        float x = pixels[index].X;
                        float y = pixels[index].Y;
                        using (SolidBrush brush = new SolidBrush(this.Pen.Color))
                        {
                            g.DrawString(
                                "(" +
                                    this._Points[index].X.ToString() + "," +
                                    this._Points[index].Y.ToString() + ")",
                                    this._Font,
                                    brush,
                                    x + 5f,
                                    y - 5f
                            );
                        }
                    }
                }
                if (this._MarkStyle != LineMarkingStyle.None)
                {
                    // Marks also skip the last point, which is covered by the filled square below.
                    for (int index = 0; index < pixels.Length - 1; index++)
                    {
                        this.DrawCoordinateMark(
                            g,
                            pixels[index],
                            this._MarkStyle
                        );
                    }
                }
                using (SolidBrush brush = new SolidBrush(this.Pen.Color))
                {
                    // The square's side grows with pen width, e.g. width 1 gives a 4-pixel square
                    // centred on the last pixel.
                    float size = this.Pen.Width + 3f;
                    g.FillRectangle(
                        brush,
                        pixels[pixels.Length - 1].X - size / 2f,
                        pixels[pixels.Length - 1].Y - size / 2f,
                        size,
                        size
                    );
                }
                if (!string.IsNullOrEmpty(this.Tip))
                {
                    using (SolidBrush brush = new SolidBrush(this.Pen.Color))
                    {
                        g.DrawString(
                            this.Tip,
                            this._Font,
                            brush,
                            pixels[pixels.Length - 1].X + 5f,
                            pixels[pixels.Length - 1].Y - 5f
                        );
                    }
                }
                else
                {
                    // With only ShowPointCoordinate set, this is where the last point's coordinate
                    // appears, since the loop above skipped it.
                    if (this._ShowPointCoordinate || this._ShowName)
                    {
                        using (SolidBrush brush = new SolidBrush(this.Pen.Color))
                        {
                            // Built from the last user point, so a line named "A" ending at (3,4)
                            // shows "A(3,4)". Number formatting follows the current culture.
                            string s = "(" +
                                this._Points[this._Points.Count - 1].X.ToString() + "," +
                                this._Points[this._Points.Count - 1].Y.ToString() + ")";
                            if (this._ShowName)
                            {
                                s = this._Name + s;
                            }
                            g.DrawString(
                                s,
                                this._Font,
                                brush,
                                pixels[pixels.Length - 1].X + 5f,
                                pixels[pixels.Length - 1].Y - 5f
                            );
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws the straight line y = slope * x + intercept across the Palette's X range from MiniX to
        /// MaxiX, then maps both ends to pixels.
        /// </summary>
        private void DrawSimulateLine(Graphics g, Palette palette)
        {
            // Slope and intercept both come from Arithmetic over the whole point list.
            float slope = Arithmetic.Slope(this._Points);
            float intercept = Arithmetic.Distance(this._Points);
            // Both ends are computed in user units first, so the line spans the palette's visible
            // X range whatever the data's own range.
            PointF start = new PointF((float)palette.MiniX, (float)(palette.MiniX * slope + intercept));
            PointF end = new PointF((float)palette.MaxiX, (float)(palette.MaxiX * slope + intercept));
            start = palette.UPoint2PPoint(start);
            end = palette.UPoint2PPoint(end);
            g.DrawLine(this.Pen, start, end);
        }
        /// <summary>
        /// A None style draws nothing. Circle and Rectangle use the line's own pen. The solid
        /// styles stroke with a 1-pixel pen, then fill with the line colour at alpha 100. The size
        /// grows with pen width: at width 1 the circle gets 4 and the square 6.
        /// </summary>
        private void DrawCoordinateMark(Graphics g, PointF point, LineMarkingStyle markStyle)
        {
            switch (markStyle)
            {
                case LineMarkingStyle.None:
                    {
                        break;
                    }
                case LineMarkingStyle.Circle:
                    {
                        GDI.DrawCircle(
                            g,
                            this.Pen,
                            point,
                            3f
                        );
                        break;
                    }
                case LineMarkingStyle.Rectangle:
                    {
                        GDI.DrawSquare(
                            g,
                            this.Pen,
                            point,
                            6f
                        );
                        break;
                    }
                case LineMarkingStyle.SolidCircle:
                    {
                        // The temporary 1-pixel outline pen is disposed right after use; the fill
                        // takes a colour, not a pen.
                        using (Pen pen = new Pen(this.Pen.Color, 1f))
                        {
                            GDI.DrawCircle(
                                g,
                                pen,
                                point,
                                2f + this.Pen.Width * 2f
                            );
                        }
                        GDI.FillCircle(
                            g,
                            Color.FromArgb(100, this.Pen.Color),
                            point,
                            2f + this.Pen.Width * 2f
                        );
                        break;
                    }
                case LineMarkingStyle.SolidRectangle:
                    {
                        using (Pen pen = new Pen(this.Pen.Color, 1f))
                        {
                            GDI.DrawSquare(
                                g,
                                pen,
                                point,
                                4f + this.Pen.Width * 2f
                            );
                        }
                        GDI.FillSquare(
                            g,
                            Color.FromArgb(100, this.Pen.Color),
                            point,
                            4f + this.Pen.Width * 2f
                        );
                        break;
                    }
            }
        }
        /// <summary>
        /// An empty or null list leaves the accumulator untouched. Bottom holds the smallest Y and
        /// Top the largest Y, in user coordinates, not screen order.
        /// </summary>
        internal virtual void GetLimitingPoints(ref LineLimitingPoints limitPoint)
        {
            if (this._Points != null && this._Points.Count > 0)
            {
                // float.MinValue in X means that side is unset. It is seeded with the first point
                // so the comparisons below start from real data rather than the sentinel.
                if (limitPoint.Bottom.X == float.MinValue)
                {
                    limitPoint.Bottom = this._Points[0];
                }
                if (limitPoint.Left.X == float.MinValue)
                {
                    limitPoint.Left = this._Points[0];
                }
                if (limitPoint.Right.X == float.MinValue)
                {
                    limitPoint.Right = this._Points[0];
                }
                if (limitPoint.Top.X == float.MinValue)
                {
                    limitPoint.Top = this._Points[0];
                }
                // From a fresh accumulator, points (1,5) and (3,-2) give Left and Top (1,5), and
                // Right and Bottom (3,-2). Later lines can only push these outward, and ties keep
                // the earlier point.
                for (int index = 0; index < this._Points.Count; index++)
                {
                    if (this._Points[index].X < limitPoint.Left.X)
                    {
                        limitPoint.Left = this._Points[index];
                    }
                    if (this._Points[index].X > limitPoint.Right.X)
                    {
                        limitPoint.Right = this._Points[index];
                    }
                    if (this._Points[index].Y < limitPoint.Bottom.Y)
                    {
                        limitPoint.Bottom = this._Points[index];
                    }
                    if (this._Points[index].Y > limitPoint.Top.Y)
                    {
                        limitPoint.Top = this._Points[index];
                    }
                }
            }
        }
        virtual public void AddPoints(PointF[] points)
        {
            // AddRange throws ArgumentNullException on a null array. The points are appended after
            // existing ones, and duplicates are kept.
            this._Points.AddRange(points);
        }
        virtual public void AddPoints(PointF point)
        {
            // This routes through the array overload, so a subclass that overrides only that
            // overload also changes single-point adds.
            this.AddPoints(new PointF[]
				{
					point
				});
        }
    }
}
