/*
 * A serializable pair of lower and upper Pressure values, with a shared-unit constructor, text
 * parsing and unit conversion. The constructors put the smaller reading in Down and the larger in
 * Up. Empty holds NaN bounds with an unknown unit, and IsEmpty also treats a zero-to-zero range as
 * empty.
 */
using System;

namespace PRIRILIA.Base.Machine
{
    [Serializable]
    public struct PressureRange
    {
        private Pressure _up;
        private Pressure _down;
        private static PressureRange _Empty = new PressureRange(double.NaN, double.NaN, PressureUnit.Unknow);

        public PressureRange(double down, double up, PressureUnit unit)
            : this(new Pressure(down, unit), new Pressure(up, unit))
        {
        }

        public PressureRange(Pressure down, Pressure up)
        {
            _down = down;
            _up = up;
            // Both tests compare against the original arguments, so a reversed pair is swapped:
            // down 5 and up 2 give Down 2 and Up 5. NaN readings fail both tests and stay where
            // they were passed.
            if (_up.P < down.P) _up = down;
            if (_down.P > up.P) _down = up;
        }

        public Pressure Up
        {
            get { return _up; }
            // The setters do not reorder, so Down can be set above Up after construction.
            set { _up = value; }
        }

        public Pressure Down
        {
            get { return _down; }
            set { _down = value; }
        }

        public bool IsEmpty()
        {
            // True when either bound reports empty or when both readings are exactly zero; (0～0)Pa
            // is empty, while (0～10)Pa is not.
            return (_down.IsEmpty() == false && _up.IsEmpty() == false) == false || (_down.P == _up.P && _down.P == 0);
        }

        public static PressureRange Empty
        {
            get { return _Empty; }
        }

        public double GetSpan()
        {
            if (IsEmpty()) return 0;
            return Math.Abs(Up.P - Down.P);
        }

        public override String ToString()
        {
            // Only Up's unit is printed; Down's unit is not shown.
            return String.Format("({0}～{1}){2}", _down.P, _up.P, _up.Unit);
        }

        public static bool operator ==(PressureRange r1, PressureRange r2)
        {
            return (r1._down == r2.Down && r1._up == r2.Up);
        }

        public static bool operator !=(PressureRange r1, PressureRange r2)
        {
            return (r1._down == r2.Down && r1._up == r2.Up) == false;
        }

        public override Boolean Equals(object obj)
        {
            if (obj is PressureRange)
            {
                PressureRange range = (PressureRange)obj;
                return range == this;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 转换成另一种单位
        /// </summary>
        /// <param name="pressureUnit"></param>
        /// <returns></returns>
        public PressureRange ToRange(PressureUnit pressureUnit)
        {
            return new PressureRange(Down.ToPressure(pressureUnit), Up.ToPressure(pressureUnit));
        }

        public bool IsDoubleRange()
        {
            // True only when the range straddles zero, such as (-1000～1000); a range that merely
            // touches zero, like (0～1000), gives false.
            return (Up.P > 0) && (Down.P < 0);
        }

        /// <summary>
        /// 解析。格式如：(-1000～1000)Pa
        /// </summary>
        /// <param name="strRange"></param>
        /// <returns></returns>
        public static PressureRange Parse(String strRange)
        {
            if (String.IsNullOrEmpty(strRange)) return Empty;
            // (－1000～1000)Pa
            String separated = strRange.Replace(" ", String.Empty).Replace("(", "").Replace("~", "|").Replace("～", "|").Replace(")", "|");

            // "(-1000～1000)Pa" has become "-1000|1000|Pa" and splits into three parts. Text
            // without the closing parenthesis, like "-1000~1000Pa", gives two parts and returns
            // Empty.
            String[] parts = separated.Split('|');
            
            if (parts.Length != 3)
            {
                return Empty;
            }
            Double down = 0, up = 0;
            // TryParse uses the current culture, so the number format in the text must match it.
            if (Double.TryParse(parts[0], out down) == false || Double.TryParse(parts[1], out up) == false)
            {
                return Empty;
            }
            PressureUnit unit = PressureUnit.Parse(parts[2]);

            return new PressureRange(down, up, unit);
        }
    }
}
