/*
 * Thrown by the State setters when a change would break the order of neighbouring stages.
 */
using System;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 非法状态异常
    /// </summary>
    public class StateInvalidException : Exception
    {
        public StateInvalidException(string message)
            : base(message)
        {
        }
    }
}
