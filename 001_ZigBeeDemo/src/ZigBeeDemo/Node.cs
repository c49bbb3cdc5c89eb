namespace ZigBeeDemo
{
    /// <summary>
    /// 无线从机(压力表)
    /// </summary>
    public class Node
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 量程文本
        /// </summary>
        public string RangeString { get; set; }
        /// <summary>
        /// 固件版本
        /// </summary>
        public VersionInfo VersionInfo { get; set; }
    }

    /// <summary>
    /// 固件版本信息
    /// </summary>
    public class VersionInfo
    {
        public string Text { get; set; }
    }
}
