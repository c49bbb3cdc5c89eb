/*
 * Computes a least-squares straight line from point sums. Slope gives k, and Distance reuses Slope
 * to give the intercept b.
 */
using System.Collections.Generic;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 最小二乘法拟合直线 y = kx + b
    /// </summary>
    internal static class Arithmetic
    {
        /// <summary>
        /// 斜率k
        /// </summary>
        public static float Slope(List<PointF> points)
        {
            double n = points.Count, sx = 0, sy = 0, sxy = 0, sxx = 0;
            foreach (PointF p in points)
            {
                sx += p.X; sy += p.Y; sxy += p.X * p.Y; sxx += p.X * p.X;
            }
            double d = n * sxx - sx * sx;
            // d is zero for an empty list or when all X values are equal, and zero is then
            // returned instead of dividing.
            return d == 0 ? 0f : (float)((n * sxy - sx * sy) / d);
        }
        /// <summary>
        /// 截距b
        /// </summary>
        public static float Distance(List<PointF> points)
        {
            if (points.Count == 0)
                return 0f;
            double sx = 0, sy = 0;
            foreach (PointF p in points)
            {
                sx += p.X; sy += p.Y;
            }
            // Example: (0,1), (1,3) and (2,5) give sums 3 and 9 and slope 2, so b = (9 - 2·3)/3 =
            // 1.
            return (float)((sy - Slope(points) * sx) / points.Count);
        }
    }
}
