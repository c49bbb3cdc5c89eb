/*
 * Plain mutable bounds, Up and Down, plus the unit they are expressed in.
 */
namespace ZigBeeDemo
{
    /// <summary>
    /// 设备量程
    /// </summary>
    public class PressureRange
    {
        public double Up { get; set; }
        public double Down { get; set; }
        public string Unit { get; set; }
    }
}
