namespace MeterERP.Text
{
    /// <summary>CRC编码</summary>
    public enum CRCCoding
    {
        /// <summary>CRC-16(CCITT)编码</summary>
        CRC16CCITT,

        /// <summary>CRC-16编码</summary>
        CRC16,

        /// <summary>CRC-32编码</summary>
        CRC32,
    }
}
