using System;

namespace PRIRILIA.Base.Machine
{
    /// <summary>
    /// One temperature test point with its settling time in whole seconds, plus flags for whether
    /// it is used and whether its test is complete.
    /// </summary>
    [Serializable]
    public struct TemperaturePoint
    {
        private double _temperature;
        private int _poiseTime;
        private bool _isUse;
        private bool _isComplete;

        /// <summary>
        /// 温度点
        /// </summary>
        /// <param name="point">温度</param>
        /// <param name="poiseSecond">平衡时间，秒</param>
        public TemperaturePoint(double point, int poiseSecond)
            : this(point, poiseSecond, true)
        { }
        /// <summary>
        /// 温度点
        /// </summary>
        /// <param name="point">温度</param>
        /// <param name="poiseMinute">平衡时间，分钟</param>
        public TemperaturePoint(double point, double poiseMinute)
            : this(point, (int)(poiseMinute * 60), true)
        { }

        /// <summary>
        /// 温度点
        /// </summary>
        /// <param name="point">温度</param>
        /// <param name="poiseMinute">平衡时间，分钟</param>
        /// <param name="use">使用否</param>
        public TemperaturePoint(double point, double poiseMinute, bool use)
            : this(point, (int)(poiseMinute * 60), use)
        { }

        /// <summary>
        /// 温度点
        /// </summary>
        /// <param name="point">温度</param>
        /// <param name="poiseSecond">平衡时间，秒</param>
        /// <param name="use">使用否</param>
        public TemperaturePoint(double point, int poiseSecond, bool use)
            : this(point, poiseSecond, use, false)
        { }

        /// <summary>
        /// All other constructors end here; every point starts with IsComplete false unless passed
        /// explicitly.
        /// </summary>
        public TemperaturePoint(double point, int poiseSecond, bool use, bool complete)
        {
            this._temperature = point;
            this._poiseTime = poiseSecond;
            this._isUse = use;
            this._isComplete = complete;
        }
        /// <summary>
        /// 温度点
        /// </summary>
        public double Point
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        /// <summary>
        /// 平衡时间，秒
        /// </summary>
        public int PoiseSecond
        {
            get { return _poiseTime; }
            set { _poiseTime = value; }
        }

        /// <summary>
        /// 平衡时间，分钟
        /// </summary>
        public double PoiseMinute
        {
            // Rounded to two places for display: 100 s reads as 1.67 min.
            get { return Math.Round(this.PoiseSecond / 60D, 2); }
            // Rounds to the nearest second, so setting 1.67 min stores 100 s, not 100.2, and 0.83
            // min stores 50 s, as read.
            set { PoiseSecond = (int)Math.Round(value * 60); }
        }

        /// <summary>
        /// 点是否使用
        /// </summary>
        public bool IsUse
        {
            get { return _isUse; }
            set { _isUse = value; }
        }

        /// <summary>
        /// 测试完成
        /// </summary>
        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }

        public override string ToString()
        {
            // Shows the rounded minutes, not the stored seconds.
            return string.Format("{0}℃ 平衡{1}分", Point, PoiseMinute);
        }
    }
}
