/*
 * Turns doubles into display strings. Round45 rounds half away from zero to a fixed number of
 * decimals. FormatRound4 and FormatRound5 cut a positive value to two significant digits, rounding
 * down or up, and report through decimals how many places that needed. Scaling is done in decimal,
 * so the digit shifts themselves add no binary error.
 */
using System;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 数值的舍入与格式化
    /// </summary>
    internal static class MyMath
    {
        /// <summary>
        /// 四舍五入,返回正好decimals位小数的字符串
        /// </summary>
        public static string Round45(double value, int decimals)
        {
            // The bound keeps the cast inside decimal's range, and Math.Round on decimal accepts
            // at most 28 places; outside these limits the double is formatted directly, with the
            // format string's own rounding.
            if (Math.Abs(value) < 7.9e27 && decimals <= 28)
                return Math.Round((decimal)value, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals);
            return value.ToString("F" + decimals);
        }
        /// <summary>
        /// 保留两位有效数字,多余的舍去(放大用);decimals返回所需的小数位数,大数时为负
        /// </summary>
        public static string FormatRound4(double value, ref int decimals)
        {
            return FormatRound(value, ref decimals, false);
        }
        /// <summary>
        /// 保留两位有效数字,多余的进位(缩小用);decimals返回所需的小数位数,大数时为负
        /// </summary>
        public static string FormatRound5(double value, ref int decimals)
        {
            return FormatRound(value, ref decimals, true);
        }
        private static string FormatRound(double value, ref int decimals, bool up)
        {
            // Zero, negatives, NaN and values outside 1e-20..1e25 skip scaling: they come back
            // through double.ToString and leave decimals unchanged.
            if (!(value > 1e-20 && value < 1e25))
                return value.ToString();
            decimal v = (decimal)value;
            // dp is the power of ten that should bring the value into 10..<100, and the two loops
            // correct the logarithm's estimate. For 0.0347, log10 is about -1.46, floor gives -2
            // and dp is 3, so 34.7 is already in range. Rounding down gives 34, decimals 3 and
            // "0.034"; rounding up gives 35 and "0.035". For 4567, dp is -2 and the result is
            // "4500" with decimals -2.
            int dp = 1 - (int)Math.Floor(Math.Log10(value));
            while (Shift(v, dp) >= 100m)
                dp--;
            while (Shift(v, dp) < 10m)
                dp++;
            decimal steps = Math.Round(Shift(v, dp), 4);//去掉float缩放比例带来的误差
            steps = up ? Math.Ceiling(steps) : Math.Floor(steps);
            decimals = dp;
            return Shift(steps, -dp).ToString("F" + Math.Max(dp, 0));
        }
        /// <summary>
        /// Moves the decimal point by repeated multiplying or dividing by ten; a positive digits
        /// value moves it to the right.
        /// </summary>
        private static decimal Shift(decimal value, int digits)
        {
            for (; digits > 0; digits--)
                value *= 10m;
            for (; digits < 0; digits++)
                value /= 10m;
            return value;
        }
    }
}
