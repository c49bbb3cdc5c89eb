namespace MeterERP
{
    /// <summary>
    /// 字符串操作类
    /// </summary>
    public sealed class Str
    {
        /// <summary>
        /// 将对应的浮点数转换为字符串整型-不查看原始数值，仅仅用于程序与数据库交互，长度过大时截断
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToString(double value)
        {
            // NaN maps to "0" because the decimal cast would throw on it. Infinity and values
            // beyond the decimal range still throw OverflowException.
            if (double.IsNaN(value)) return "0";
            else
                return ((decimal)value).ToString();
        }
    }
}
