/*
 * Parses instrument text into doubles, and works out how many digits remain for decimals once a
 * pressure range is expressed in a chosen unit.
 */
using System;
using System.Windows;

namespace ZigBeeDemo
{
    /// <summary>
    /// 该类为数据转换
    /// </summary>
    public class DataConvert
    {
        /// <summary>
        /// dbic字符串转double类型
        /// </summary>
        /// <param name="icStr">Ic字符串</param>
        /// <returns>转换失败返回false</returns>
        public static bool ICStringToDouble(string icStr, out double value)
        {
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            // Invariant culture makes '.' the decimal point whatever the machine's locale is.
            return double.TryParse(icStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        public static int GetDigit(PressureRange range, string unit, int length)
        {
            int down = (int)MeterERP.PressureConvert.TransferUnitByString(range.Down, range.Unit, unit);
            int up = (int)MeterERP.PressureConvert.TransferUnitByString(range.Up, range.Unit, unit);
            // This is the digits left after the integer part of the wider bound. For example, 0 to
            // 100 with length 6 gives min(6-1, 6-3) = 3. Bounds are truncated to int before
            // counting, and a minus sign counts as a digit.
            int digit = Math.Min(length - down.ToString().Length, length - up.ToString().Length);
            return digit;
        }
    }
}
