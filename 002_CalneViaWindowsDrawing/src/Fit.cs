/*
 * FitSize collects the extent of every line, then, for each axis FitType selects, picks a new unit
 * scale with FitScale. It snaps the origin value down to a whole multiple of that scale and puts
 * the origin pixel two grid cells in from the left or bottom edge. Width touches only X, Height
 * only Y, and Full both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 适应方式:全屏、适应宽度、适应高度
    /// </summary>
    internal enum FitType
    {
        Full,
        Width,
        Height
    }
    /// <summary>
    /// 调整刻度和原点,使所有曲线显示在绘图面板内(左、下留两格,右、上留一格)
    /// </summary>
    internal static class Fit
    {
        public static void FitSize(Palette palette, Dictionary<string, Line> lines, FitType type)
        {
            LineLimitingPoints limit = new LineLimitingPoints();
            // float.MinValue marks an unset value. If Left.X still holds it after the loop, no
            // line changed the extent and nothing is fitted.
            limit.Left.X = limit.Right.X = limit.Top.X = limit.Bottom.X = float.MinValue;
            foreach (Line line in lines.Values)
            {
                line.GetLimitingPoints(ref limit);
            }
            if (limit.Left.X == float.MinValue)
                return;
            if (type != FitType.Height)
            {
                int dp = palette.XDecimalPalces;
                // The available cells are the whole grid cells across the panel minus four, using
                // integer division; for example, 600 px with 20 px cells gives 26.
                double scale = FitScale(limit.Right.X - limit.Left.X, palette.Width / palette.GridCellWidth - 4, palette.XScaleValue, ref dp);
                palette.XScaleValue = scale;
                palette.XDecimalPalces = dp;
                // Example: a left edge of 13.7 with scale 5 gives floor(2.74)·5 = 10, so the first
                // point falls inside the first cell past the origin.
                palette.XOriginValue = Math.Floor(limit.Left.X / palette.XScaleValue) * palette.XScaleValue;
                palette.OriginLocation = new Point(2 * palette.GridCellWidth, palette.OriginLocation.Y);
            }
            if (type != FitType.Width)
            {
                int dp = palette.YDecimalPalces;
                double scale = FitScale(limit.Top.Y - limit.Bottom.Y, palette.Height / palette.GridCellHeight - 4, palette.YScaleValue, ref dp);
                palette.YScaleValue = scale;
                palette.YDecimalPalces = dp;
                palette.YOriginValue = Math.Floor(limit.Bottom.Y / palette.YScaleValue) * palette.YScaleValue;
                // Pixel Y grows downward, so the bottom margin is subtracted from the height.
                palette.OriginLocation = new Point(palette.OriginLocation.X, palette.Height - 2 * palette.GridCellHeight);
            }
        }
        /// <summary>
        /// 每格刻度:范围除以可用格数,向上取两位有效数字;范围为零时保持原刻度
        /// </summary>
        internal static double FitScale(double range, int cells, double scale, ref int decimals)
        {
            // A zero or negative range keeps the old scale and its decimals.
            if (range <= 0)
                return scale;
            // A cell count below one is treated as one, so the divisor is never zero or negative.
            // The rounded text is parsed back into the scale, and decimals is passed by reference
            // for FormatRound5 to set.
            return double.Parse(MyMath.FormatRound5(range / Math.Max(cells, 1), ref decimals));
        }
    }
}
