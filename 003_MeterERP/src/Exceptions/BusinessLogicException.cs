using System;

namespace MeterERP.Exceptions
{
    /// <summary>
    /// 业务逻辑异常
    /// </summary>
    public class BusinessLogicException :
        Exception
    {
        /// <summary>
        /// 业务逻辑异常
        /// </summary>
        /// <param name="message"></param>
        public BusinessLogicException(string message)
            : base(message)
        {
        }
    }
}
