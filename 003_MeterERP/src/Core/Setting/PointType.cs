/*
 * Separates calibration points from data-reading points; Calibrate is the default, 0.
 */
namespace MeterERP.Core.Setting
{
    public enum PointType { Calibrate, ReadData }
}
