/*
 * Holds a lower and an upper temperature in degrees Celsius as a serializable value type. Unlike
 * PressureRange, neither the constructor nor the setters reorder the bounds.
 */
using System;

namespace PRIRILIA.Base.Machine
{
    [Serializable]
    public struct TemperatureRange
    {
        private double _up;
        private double _down;

        public TemperatureRange(double down, double up)
        {
            _up = up;
            _down = down;
        }

        /// <summary>
        /// 大值，在 _up
        /// </summary>
        public double Up
        {
            get { return _up; }
            set
            {
                _up = value;
            }
        }

        /// <summary>
        /// 小值，在 _down
        /// </summary>
        public double Down
        {
            get { return _down; }
            set
            {
                _down = value;
            }
        }

        public bool IsEmpty()
        {
            // Only bounds of exactly 0 and 0 count as empty, which is what Empty returns, as a new
            // value on each read.
            return _down == _up && _down == 0;
        }

        public static TemperatureRange Empty
        {
            get { return new TemperatureRange(0, 0); }
        }

        public override string ToString()
        {
            return string.Format("({0}～{1})℃", Down, Up);
        }
    }
}
