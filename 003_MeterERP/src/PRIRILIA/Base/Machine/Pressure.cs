/*
 * An immutable pressure reading that pairs a number with its unit, where NaN marks an empty
 * reading. Equality compares number and unit exactly, without converting, and treats any two empty
 * readings as equal whatever their units; conversion goes through PressureConvert.TransferUnit.
 */
using System;

namespace PRIRILIA.Base.Machine
{
    /// <summary>
    /// 压力值：数值与单位；数值为 NaN 时为空
    /// </summary>
    [Serializable]
    public struct Pressure
    {
        private double _p;
        private PressureUnit _unit;

        public Pressure(double p, PressureUnit unit)
        {
            _p = p;
            _unit = unit;
        }

        /// <summary>
        /// 压力数值
        /// </summary>
        public double P
        {
            get { return _p; }
        }

        /// <summary>
        /// 压力单位
        /// </summary>
        public PressureUnit Unit
        {
            get { return _unit; }
        }

        public bool IsEmpty()
        {
            return double.IsNaN(_p);
        }

        /// <summary>
        /// 转换成另一种单位
        /// </summary>
        public Pressure ToPressure(PressureUnit pressureUnit)
        {
            // An empty reading stays empty and only takes on the new unit.
            if (IsEmpty()) return new Pressure(double.NaN, pressureUnit);
            return new Pressure(MeterERP.PressureConvert.TransferUnit(_p, _unit, pressureUnit), pressureUnit);
        }

        public static bool operator ==(Pressure p1, Pressure p2)
        {
            // The same pressure held in two different units compares unequal; convert one with
            // ToPressure first to compare values. The empty check is needed because NaN never
            // equals NaN.
            return (p1.IsEmpty() && p2.IsEmpty()) || (p1._p == p2._p && p1._unit == p2._unit);
        }

        public static bool operator !=(Pressure p1, Pressure p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            return (obj is Pressure) && ((Pressure)obj == this);
        }

        public override int GetHashCode()
        {
            // Every empty reading hashes to 0, matching ==, which treats all empty readings as
            // equal.
            return IsEmpty() ? 0 : _p.GetHashCode() ^ _unit.Value.GetHashCode();
        }
    }
}
