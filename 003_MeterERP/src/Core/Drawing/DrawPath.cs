/*
 * Builds GraphicsPath outlines for rounded or chamfered rectangles and shifts existing paths.
 * CreateRecArcPath walks the rectangle clockwise from the top-left corner, inset on every side by
 * a shrink length. It draws an arc at each corner whose flag is set in an ArcEnum mask and a
 * straight edge between corners. It writes the inset and diameter into instance fields on every
 * call, so the shared Instance keeps the values of the latest call. ExcursionPath returns a moved
 * copy and disposes its input, while GetChamferPath unions corner circles and two crossing
 * rectangles into one filled shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MeterERP.Core.Drawing
{
    public class DrawPath
    {
        /// <summary>
        /// 是否带Arc
        /// </summary>
        public enum ArcEnum
        {
            /// <summary>
            /// The values are bit masks: corners combine with |.
            /// </summary>
            Top_Left = 1,
            Top_Right = 2,
            Bottom_Left = 4,
            Bottom_Right = 8
        }

        /// <summary>
        /// Default inset and corner diameter; each CreateRecArcPath call overwrites both before
        /// using them.
        /// </summary>
        private int m_Shrink_Length = 1;
        private int m_Arc_Diameter = 20;

        /// <summary>
        /// The constructor is private, so callers reach the methods through the single Instance.
        /// </summary>
        private DrawPath() { }

        public static readonly DrawPath Instance = new DrawPath();

        /// <summary>
        /// 创建矩形圆角GraphicsPath
        /// </summary>
        /// <param name="gWidth">宽</param>
        /// <param name="gHeight">高</param>
        /// <param name="gShrink_Length">收缩度</param>
        /// <param name="gArc_Diameter">Arc直径</param>
        /// <param name="gArcs">Arc最终效果</param>
        /// <returns></returns>
        public GraphicsPath CreateRecArcPath(int x, int y, int gWidth, int gHeight, int gShrink_Length, int gArc_Diameter, ArcEnum gArcs)
        {
            m_Shrink_Length = gShrink_Length;
            m_Arc_Diameter = gArc_Diameter;
            Boolean hasArcTL = false;
            Boolean hasArcTR = false;
            Boolean hasArcBL = false;
            Boolean hasArcBR = false;
            // Each corner's set-back is the arc diameter when that corner is rounded and zero
            // otherwise. For a square corner, both adjacent edges therefore run all the way to the
            // inset corner point.
            int Shrink_Length_TL = 0;
            int Shrink_Length_TR = 0;
            int Shrink_Length_BL = 0;
            int Shrink_Length_BR = 0;
            if ((gArcs & ArcEnum.Top_Left) == ArcEnum.Top_Left)
            {
                hasArcTL = true;
                Shrink_Length_TL = m_Arc_Diameter;
            }
            if ((gArcs & ArcEnum.Top_Right) == ArcEnum.Top_Right)
            {
                hasArcTR = true;
                Shrink_Length_TR = m_Arc_Diameter;
            }
            if ((gArcs & ArcEnum.Bottom_Left) == ArcEnum.Bottom_Left)
            {
                hasArcBL = true;
                Shrink_Length_BL = m_Arc_Diameter;
            }
            if ((gArcs & ArcEnum.Bottom_Right) == ArcEnum.Bottom_Right)
            {
                hasArcBR = true;
                Shrink_Length_BR = m_Arc_Diameter;
            }
            GraphicsPath path = new GraphicsPath();
            if (hasArcTL)
            {
                // Worked case x=0, y=0, width 100, height 50, shrink 1, diameter 20, all corners
                // rounded. The top-left arc fills box (1,1,20,20), sweeping from 180° to 270°. The
                // top edge runs (21,1)→(79,1), the top-right arc box is (79,1,20,20), and the
                // right edge runs (99,21)→(99,29). The bottom edge (79,49)→(21,49) and the left
                // edge (1,29)→(1,21) mirror these.
                path.AddArc(m_Shrink_Length + x, m_Shrink_Length + y, m_Arc_Diameter, m_Arc_Diameter, 180, 90);
            }
            // The right and bottom edges sit at gWidth − shrink + x and gHeight − shrink + y, so
            // gWidth and gHeight are measured from x and y, not given as absolute right and bottom
            // coordinates.
            path.AddLine(m_Shrink_Length + Shrink_Length_TL + x, m_Shrink_Length + y, gWidth - m_Shrink_Length - Shrink_Length_TR + x, m_Shrink_Length + y);
            if (hasArcTR)
            {
                path.AddArc(gWidth - m_Shrink_Length - m_Arc_Diameter + x, m_Shrink_Length + y, m_Arc_Diameter, m_Arc_Diameter, 270, 90);
            }
            path.AddLine(gWidth - m_Shrink_Length + x, m_Shrink_Length + Shrink_Length_TR + y, gWidth - m_Shrink_Length + x, gHeight - m_Shrink_Length - Shrink_Length_BR + y);
            if (hasArcBR)
            {
                path.AddArc(gWidth - m_Shrink_Length - m_Arc_Diameter + x, gHeight - m_Shrink_Length - m_Arc_Diameter + y, m_Arc_Diameter, m_Arc_Diameter, 0, 90);
            }
            path.AddLine(gWidth - m_Shrink_Length - Shrink_Length_BR + x, gHeight - m_Shrink_Length + y, m_Shrink_Length + Shrink_Length_BL + x, gHeight - m_Shrink_Length + y);
            if (hasArcBL)
            {
                path.AddArc(m_Shrink_Length + x, gHeight - m_Shrink_Length - m_Arc_Diameter + y, m_Arc_Diameter, m_Arc_Diameter, 90, 90);
            }
            path.AddLine(m_Shrink_Length + x, gHeight - m_Shrink_Length - Shrink_Length_BL + y, m_Shrink_Length + x, m_Shrink_Length + Shrink_Length_TL + y);

            // CloseFigure joins the end of the left edge back to the first point of the figure,
            // closing the outline.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// 创建矩形圆角GraphicsPath
        /// </summary>
        /// <param name="gWidth">宽</param>
        /// <param name="gHeight">高</param>
        /// <param name="gShrink_Length">收缩度</param>
        /// <param name="gArc_Diameter">Arc直径</param>
        /// <param name="gArcs">Arc最终效果</param>
        /// <returns></returns>
        private GraphicsPath CreateRecArcPath(int gWidth, int gHeight, int gShrink_Length, int gArc_Diameter, ArcEnum gArcs)
        {
            // Same geometry as the public overload with the origin fixed at 0,0; it also
            // overwrites the shared inset and diameter fields.
            m_Shrink_Length = gShrink_Length;
            m_Arc_Diameter = gArc_Diameter;
            Boolean hasArcTL = false;
            Boolean hasArcTR = false;
            Boolean hasArcBL = false;
            Boolean hasArcBR = false;
            int Shrink_Length_TL = 0;
            int Shrink_Length_TR = 0;
            int Shrink_Length_BL = 0;
            int Shrink_Length_BR = 0;
            if ((gArcs & ArcEnum.Top_Left) == ArcEnum.Top_Left)
            {
                hasArcTL = true;
                Shrink_Length_TL = m_Arc_Diameter;
            }
            if ((gArcs & ArcEnum.Top_Right) == ArcEnum.Top_Right)
            {
                hasArcTR = true;
                Shrink_Length_TR = m_Arc_Diameter;
            }
            if ((gArcs & ArcEnum.Bottom_Left) == ArcEnum.Bottom_Left)
            {
                hasArcBL = true;
                Shrink_Length_BL = m_Arc_Diameter;
            }
            if ((gArcs & ArcEnum.Bottom_Right) == ArcEnum.Bottom_Right)
            {
                hasArcBR = true;
                Shrink_Length_BR = m_Arc_Diameter;
            }
            GraphicsPath path = new GraphicsPath();
            if (hasArcTL)
            {
                path.AddArc(m_Shrink_Length, m_Shrink_Length, m_Arc_Diameter, m_Arc_Diameter, 180, 90);
            }
            path.AddLine(m_Shrink_Length + Shrink_Length_TL, m_Shrink_Length, gWidth - m_Shrink_Length - Shrink_Length_TR, m_Shrink_Length);
            if (hasArcTR)
            {
                path.AddArc(gWidth - m_Shrink_Length - m_Arc_Diameter, m_Shrink_Length, m_Arc_Diameter, m_Arc_Diameter, 270, 90);
            }
            path.AddLine(gWidth - m_Shrink_Length, m_Shrink_Length + Shrink_Length_TR, gWidth - m_Shrink_Length, gHeight - m_Shrink_Length - Shrink_Length_BR);
            if (hasArcBR)
            {
                path.AddArc(gWidth - m_Shrink_Length - m_Arc_Diameter, gHeight - m_Shrink_Length - m_Arc_Diameter, m_Arc_Diameter, m_Arc_Diameter, 0, 90);
            }
            path.AddLine(gWidth - m_Shrink_Length - Shrink_Length_BR, gHeight - m_Shrink_Length, m_Shrink_Length + Shrink_Length_BL, gHeight - m_Shrink_Length);
            if (hasArcBL)
            {
                path.AddArc(m_Shrink_Length, gHeight - m_Shrink_Length - m_Arc_Diameter, m_Arc_Diameter, m_Arc_Diameter, 90, 90);
            }
            path.AddLine(m_Shrink_Length, gHeight - m_Shrink_Length - Shrink_Length_BL, m_Shrink_Length, m_Shrink_Length + Shrink_Length_TL);

            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// 一次性偏移路径
        /// </summary>
        /// <param name="gPath">被操作的路径</param>
        /// <param name="gX">X偏移</param>
        /// <param name="gY">Y偏移</param>
        /// <returns></returns>
        public static GraphicsPath ExcursionPath(GraphicsPath gPath, int gX, int gY)
        {
            try
            {
                if (gPath == null)
                {
                    return null;
                }
                // PathPoints returns a new array, so the offsets below change only this copy. The
                // new path is built from the moved points plus the original point types, which
                // keeps curved segments curved; an offset of (5,−3) moves a point at (1,1) to
                // (6,−2).
                PointF[] points = gPath.PathPoints;
                for (int i = 0; i < points.Length; i++)
                {
                    points[i].X += gX;
                    points[i].Y += gY;
                }
                return new GraphicsPath(points, gPath.PathTypes);
            }
            catch
            {
                // Any exception while copying yields null instead of propagating to the caller.
                return null;
            }
            finally
            {
                // The finally block disposes the input path both when a copy is returned and when
                // an exception gave null, so callers must use only the return value afterwards.
                if (gPath != null)
                {
                    gPath.Dispose();
                    gPath = null;
                }
            }
        }

        /// <summary>
        /// 倒角矩形路径出口封口Regin
        /// </summary>
        /// <param name="rectangle">矩形</param>
        /// <param name="diameter">倒角直径</param>
        /// <param name="extend">倒角扩展</param>
        /// <returns></returns>       
        public static GraphicsPath GetChamferPath(Rectangle rectangle, int extend, int diameter)
        {
            // Rectangle is a struct, so Inflate changes only temp and leaves the caller's
            // rectangle untouched. Positionally the arguments are extend then diameter, and extend
            // has no effect when diameter is 0 because inflation is skipped.
            Rectangle temp = rectangle;
            if (diameter != 0)
                temp.Inflate(extend, extend);
            // Winding fill makes the overlapping circles and rectangles fill as one solid union
            // instead of leaving holes where they overlap, as alternate fill would.
            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            int dia = diameter;
            // Worked case rectangle (0,0,100,50), extend 2, diameter 10: temp becomes
            // (−2,−2,104,54). The circles sit at (−2,−2), (92,−2), (−2,42) and (92,42), and the
            // rectangles are (3,−2,94,54) and (−2,3,104,44). Together they fill a rectangle with
            // rounded corners.
            path.AddEllipse(temp.X, temp.Y, dia, dia);
            path.AddEllipse(temp.Right - dia, temp.Y, dia, dia);
            path.AddEllipse(temp.X, temp.Bottom - dia, dia, dia);
            path.AddEllipse(temp.Right - dia, temp.Bottom - dia, dia, dia);
            // With diameter 0 the circles have no size and both rectangles equal the uninflated
            // rectangle, so the result is a plain rectangle.
            path.AddRectangle(new Rectangle(temp.X + dia / 2, temp.Y, temp.Width - dia, temp.Height));
            path.AddRectangle(new Rectangle(temp.X, temp.Y + dia / 2, temp.Width, temp.Height - dia));
            path.CloseAllFigures();
            return path;
        }
    }
}
