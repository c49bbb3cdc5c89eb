/*
 * Thin helpers that turn a center and a size into the bounding box GDI+ expects. The fill variants
 * create and dispose their own brush on each call.
 */
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 以点为中心绘制圆和正方形(像素);圆的大小为半径,正方形的大小为边长
    /// </summary>
    internal static class GDI
    {
        public static void DrawCircle(Graphics g, Pen pen, PointF center, float radius)
        {
            // Center (10,10) with radius 3 gives the box (7,7,6,6).
            g.DrawEllipse(pen, center.X - radius, center.Y - radius, radius * 2, radius * 2);
        }
        public static void FillCircle(Graphics g, Color color, PointF center, float radius)
        {
            using (Brush brush = new SolidBrush(color))
            {
                g.FillEllipse(brush, center.X - radius, center.Y - radius, radius * 2, radius * 2);
            }
        }
        public static void DrawSquare(Graphics g, Pen pen, PointF center, float size)
        {
            // Size is the full side, so a size-6 square covers the same (7,7,6,6) box as a
            // radius-3 circle, as LineMarkBox uses them.
            g.DrawRectangle(pen, center.X - size / 2, center.Y - size / 2, size, size);
        }
        public static void FillSquare(Graphics g, Color color, PointF center, float size)
        {
            using (Brush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, center.X - size / 2, center.Y - size / 2, size, size);
            }
        }
    }
}
