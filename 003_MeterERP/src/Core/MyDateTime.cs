using System;

namespace MeterERP.Core
{
    /// <summary>
    /// 数据库可保存的“尚未发生”时间
    /// </summary>
    public static class MyDateTime
    {
        private static readonly DateTime _min = new DateTime(1900, 1, 1);

        /// <summary>
        /// 最小时间（smalldatetime 与 datetime 都能保存的最早时间）
        /// </summary>
        public static DateTime Min
        {
            get { return _min; }
        }

        /// <summary>
        /// 把早于 Min 的时间提升为 Min 并返回
        /// </summary>
        public static DateTime Get(ref DateTime value)
        {
            if (value < _min) value = _min;
            return value;
        }
    }
}
