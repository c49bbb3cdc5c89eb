/*
 * Declares a device contract that exposes only a read-only device name.
 */
namespace MeterERP
{
    public interface IDevice
    {
        #region - Properties -
        /// <summary>创建设备的名字</summary>
        string DeviceName { get; }
        #endregion
    }
}
