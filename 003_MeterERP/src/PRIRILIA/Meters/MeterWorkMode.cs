namespace PRIRILIA.Meters
{
    /// <summary>
    /// Values 0 to 3 combine two flags: bit 0 set means temperature is on, bit 1 set means
    /// linearization is on, so 3 means both.
    /// </summary>
    public enum MeterWorkMode
    {
        /// <summary>无温度 无线性化</summary>
        NoTemperature_NoLinear = 0,
        /// <summary>有温度 无线性化</summary>
        HasTemperature_NoLinear = 1,
        /// <summary>无温度 有线性化</summary>
        NoTemperature_HasLinear = 2,
        /// <summary>有温度 有线性化</summary>
        HasTemperature_HasLinear = 3,
    }
}
