/*
 * Carries one pressure sample as mutable properties that the constructor fills in order.
 * ReadPressureData always passes zero for the raw temperature because it reads only five fields.
 */
using System;

namespace ZigBeeDemo
{
    /// <summary>
    /// 一条压力记录，用于绘图和导出
    /// </summary>
    public class PressureData
    {
        /// <summary>
        /// Arguments map one to one onto properties by position, so swapping temperature and
        /// oriTValue still compiles but mislabels the data.
        /// </summary>
        public PressureData(DateTime dateTime, float pressure, string unit, float temperature, int interval, double oriTValue)
        {
            DateTime = dateTime;
            Pressure = pressure;
            Unit = unit;
            Temperature = temperature;
            Interval = interval;
            OriTValue = oriTValue;
        }

        public DateTime DateTime { get; set; }
        public float Pressure { get; set; }
        public string Unit { get; set; }
        public float Temperature { get; set; }
        /// <summary>
        /// 记录间隔(秒)
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// 温度原始值
        /// </summary>
        public double OriTValue { get; set; }
    }
}
