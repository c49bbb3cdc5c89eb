/*
 * Enumerates two sexes with values 1 and 2, so 0 matches neither.
 */
namespace MeterERP.Authorization
{
    public enum Sex
    {
        /// <summary>男</summary>
        Man = 1,
        /// <summary>女</summary>
        Woman = 2,
    }
}
