/*
 * Converts pressure readings between named units by going through pascals. A static table, filled
 * on first use by InitializeUnit, maps each unit name to its factor to Pa. Every conversion
 * multiplies the value by the source factor (ToPA) and by the inverse of the target factor
 * (ToOther). The enum overloads use the enum member's name as the table key. Errors come back as
 * an empty string or zero, not as exceptions. The rounding helpers choose decimal places from how
 * many integer digits a value has, so the digit count stays close to a fixed length.
 */
using System;
using System.Collections.Generic;

namespace MeterERP
{
    /// <summary>
    /// 压力单位转换类
    /// </summary>
    public class PressureConvert
    {
        /// <summary>
        /// Stays null until the first InitializeUnit call. Keys are case-sensitive unit names, and
        /// values are the factor that turns one unit into Pa.
        /// </summary>
        private static Dictionary<string, decimal> mUnit = null;

        /// <summary>
        /// 获取单位列表
        /// </summary>
        /// <returns>返回值为字符串数组</returns>
        public static string[] GetUnits()
        {
            InitializeUnit();
            // A fresh array is built on every call, so callers can change it without touching the
            // table.
            List<string> iUnits = new List<string>();
            foreach (string key in mUnit.Keys)
                iUnits.Add(key);
            return iUnits.ToArray();
        }
        /// <summary>
        /// 初始化单位列表（各单位换算为Pa的系数）
        /// </summary>
        private static void InitializeUnit()
        {
            // Makes repeated calls cheap; every public entry point calls this before it reads
            // mUnit.
            if(mUnit != null) return;
            // Each Add key must be distinct, or Dictionary.Add throws. As listed here, no two keys
            // collide, even when compared without case as FormatUnit does.
            mUnit = new Dictionary<string,decimal>();
            mUnit.Add("millipascal", 0.001M);
            mUnit.Add("uPa", 0.000001M);
            mUnit.Add("Pa", 1M);
            mUnit.Add("hPa", 100M);
            mUnit.Add("kPa", 1000M);
            mUnit.Add("MPa", 1000000M);
            mUnit.Add("GPa", 1000000000M);
            mUnit.Add("atm", 101325M);
            mUnit.Add("Hg", 133.322M);
            mUnit.Add("mmHg", 133.322M);
            mUnit.Add("mmHg(0°C)", 133.322387415M);
            mUnit.Add("cmHg", 1333.22387415M);
            mUnit.Add("inHg", 3386.389M);
            mUnit.Add("inHg(4°C)", 3383.921393M);
            mUnit.Add("H2O", 9.80665M);
            mUnit.Add("mH2O(4°C)", 9806.65M);
            mUnit.Add("mmH2O", 9.80665M);
            mUnit.Add("mmH2O(4°C)", 9.806375M);
            mUnit.Add("mmH2O(68°F)", 9.7969M);
            mUnit.Add("inH2O", 249.08895713926M);
            mUnit.Add("inH2O(4°C)", 249.082M);
            mUnit.Add("inH2O(68°F)", 248.641M);
            mUnit.Add("ftH2O", 2989.067M);
            mUnit.Add("ftH2O(4°C)", 2988.983M);
            mUnit.Add("ftH2O(68°F)", 2983.689M);
            mUnit.Add("at", 98066.5M);
            mUnit.Add("kgf", 98066.13580198485M);
            mUnit.Add("kgf/cm2", 98066.13580198485M);
            mUnit.Add("gf/cm2", 98.06613580198485M);
            mUnit.Add("g/cm2", 98.06613580198485M);
            mUnit.Add("bar", 100000M);
            mUnit.Add("mbar", 100M);
            mUnit.Add("psi", 6894.757293M);
            mUnit.Add("psia", 6894.757293M);
            mUnit.Add("psig", 6894.757293M);
            mUnit.Add("Torr", 133.322368421053M);
            mUnit.Add("mTorr", 0.133322368421053M);
        }
        #region 压力单位转换
        /// <summary>
        /// 压力单位转换，结果返回字符串
        /// </summary>
        /// <param name="gValue">原值</param>
        /// <param name="gCurrentUnit">原值单位</param>
        /// <param name="gTargetUnit">转换单位</param>
        /// <returns>string</returns>
        public static string TransferUnit(string gValue, PRIRILIA.Base.Machine.PressureUnit gCurrentUnit, PRIRILIA.Base.Machine.PressureUnit gTargetUnit)
        {
            // Equal units return the input untouched, before trimming or validation, so an empty
            // or padded string comes back as it is.
            if (gCurrentUnit == gTargetUnit)
                return gValue;
            string iResult = String.Empty;
            InitializeUnit();
            gValue = gValue.Trim();
            // A blank value or an Unknow unit gives an empty string, not zero.
            if (gValue.Trim() == string.Empty ||
                gCurrentUnit == PRIRILIA.Base.Machine.PressureUnit.Unknow ||
                gTargetUnit == PRIRILIA.Base.Machine.PressureUnit.Unknow)
            {
                return iResult;
            }
            try
            {
                // Parsed with the current culture's number format; text that does not parse is
                // caught below and becomes "".
                decimal iData = Convert.ToDecimal(gValue.Trim());
                // Example: "2" kPa to bar gives 2 * 1000 * (1/100000) = 0.02. An enum name missing
                // from the table gets factor 1 and silently acts as Pa.
                iResult = (iData * ToPA(gCurrentUnit.ToString()) * ToOther(gTargetUnit.ToString())).ToString();
            }
            catch
            {
                iResult = "";
            }
            return iResult;
        }

        /// <summary>
        /// 压力单位转换，结果返回双精度
        /// </summary>
        /// <param name="gValue">原值</param>
        /// <param name="gCurrentUnit">原值单位</param>
        /// <param name="gTargetUnit">转换单位</param>
        /// <returns>double</returns>
        public static double TransferUnit(double gValue, PRIRILIA.Base.Machine.PressureUnit gCurrentUnit, PRIRILIA.Base.Machine.PressureUnit gTargetUnit)
        {
            if (gCurrentUnit == gTargetUnit)
                return gValue;
            double iResult = 0.0f;
            InitializeUnit();
            // Unknow on either side yields 0, which callers cannot tell apart from a real zero
            // result.
            if (gCurrentUnit == PRIRILIA.Base.Machine.PressureUnit.Unknow ||
                gTargetUnit == PRIRILIA.Base.Machine.PressureUnit.Unknow)
            {
                return iResult;
            }
            try
            {
                // The double goes straight into decimal, so a small value such as 1E-05 converts
                // too. A value outside decimal range throws here and ends up as 0.
                decimal iData = Convert.ToDecimal(gValue);
                // The decimal result is cast back to double, so precision beyond double's roughly
                // 15 to 16 digits is lost.
                iResult = (double)(iData * ToPA(gCurrentUnit.ToString()) * ToOther(gTargetUnit.ToString()));
            }
            catch
            {
                iResult = 0.0f;
            }
            return iResult;
        }

        /// <summary>
        /// 压力单位转换，结果返回双精度
        /// </summary>
        /// <param name="gValue">原值</param>
        /// <param name="gCurrentUnit">原值单位</param>
        /// <param name="gTargetUnit">转换单位</param>
        /// <returns>double</returns>
        public static double TransferUnitByString(double gValue, string gCurrentUnit, string gTargetUnit)
        {
            // Compared with ordinal string equality, so "kPa" and "kpa" are not treated as the
            // same unit. Two nulls also return the value here, before the null check.
            if (gCurrentUnit == gTargetUnit)
                return gValue;
            double iResult = 0.0f;
            InitializeUnit();
            if (string.IsNullOrEmpty(gCurrentUnit) || string.IsNullOrEmpty(gTargetUnit))
                return iResult;
            try
            {
                decimal iData = Convert.ToDecimal(gValue);
                // Names are looked up without trimming or case folding; an unlisted name falls
                // back to factor 1, as Pa does.
                iResult = (double)(iData * ToPA(gCurrentUnit) * ToOther(gTargetUnit));
            }
            catch
            {
                iResult = 0.0f;
            }
            return iResult;
        }
        /// <summary>
        /// 压力单位转换，结果返回十进制
        /// </summary>
        /// <param name="gValue">原值</param>
        /// <param name="gCurrentUnit">原值单位</param>
        /// <param name="gTargetUnit">转换单位</param>
        /// <returns>decimal</returns>
        public static decimal TransferUnit(decimal gValue, PRIRILIA.Base.Machine.PressureUnit gCurrentUnit, PRIRILIA.Base.Machine.PressureUnit gTargetUnit)
        {
            // Unlike the other overloads, this one has no same-unit shortcut, so equal units still
            // go through the multiply and divide.
            decimal iResult = new decimal(0);
            InitializeUnit();
            if (gCurrentUnit == PRIRILIA.Base.Machine.PressureUnit.Unknow ||
                gTargetUnit == PRIRILIA.Base.Machine.PressureUnit.Unknow)
            {
                return iResult;
            }
            try
            {
                decimal iData = gValue;
                // A decimal overflow from a huge gValue throws OverflowException, which is caught
                // below and becomes 0.
                iResult = iData * ToPA(gCurrentUnit.ToString()) * ToOther(gTargetUnit.ToString());
            }
            catch
            {
                iResult = new decimal(0);
            }
            return iResult;
        }
        /// <summary>
        /// 单位是否存在
        /// </summary>
        /// <param name="gCurrentUnit">原单位</param>
        /// <param name="gTargetUnit">转换单位</param>
        /// <returns>bool</returns>
        public static bool IsContainsUnit(string gCurrentUnit, string gTargetUnit)
        {
            bool iResult = false;
            InitializeUnit();
            // Names are trimmed here, but ToPA and ToOther do not trim, so a padded name can pass
            // this check and still get factor 1 in a conversion. A null argument throws.
            if (mUnit.ContainsKey(gCurrentUnit.Trim()) && mUnit.ContainsKey(gTargetUnit.Trim()))
            {
                iResult = true;
            }
            return iResult;
        }
        /// <summary>
        /// 转成基本单位Pa
        /// </summary>
        /// <param name="gUnit">单位</param>
        /// <returns>decimal</returns>
        private static decimal ToPA(string gUnit)
        {
            string iUnit = gUnit;
            InitializeUnit();
            decimal iResult = 1;
            // Unknown names return 1 rather than failing, which makes them act as Pa.
            if (mUnit.ContainsKey(iUnit))
            {
                iResult = mUnit[iUnit];
            }
            return iResult;
        }

        /// <summary>
        /// 从Pa转为gUnit单位
        /// </summary>
        /// <param name="gUnit">单位</param>
        /// <returns>decimal</returns>
        private static decimal ToOther(string gUnit)
        {
            string iUnit = gUnit;
            InitializeUnit();
            decimal iResult = 1;
            if (mUnit.ContainsKey(iUnit))
            {
                // Decimal division. Every factor in the table is non-zero, so this cannot divide
                // by zero. Example: bar gives 1/100000 = 0.00001.
                iResult = 1 / mUnit[iUnit];
            }
            return iResult;
        }

        /// <summary>
        /// 五舍六入转换
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="length">精度</param>
        public static double Round(double value, int length)
        {
            // A non-positive length turns rounding off entirely.
            if (length <= 0) return value;
            // Example: 123.456 with length 5 has 3 integer digits, so it gets 2 decimals and
            // becomes 123.46.
            int iDigits = GetDigits(value, length);
            // Math.Round(double, int) rounds midpoints to even by default, and it throws if
            // iDigits is above 15.
            return Math.Round(value, iDigits);
        }
        /// <summary>
        /// 五舍六入转换
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="length">精度</param>
        public static string RoundToString(double value, int length)
        {
            if (length <= 0) return value.ToString();
            int iDigits = GetDigits(value, length);
            // The "F" format keeps trailing zeros. Example: 2.5 with length 4 has 1 integer digit,
            // so it gets 3 decimals and prints as "2.500".
            return Math.Round(value, iDigits).ToString("F" + iDigits);
        }
        /// <summary>
        /// 取得保留小数位数
        /// </summary>
        /// <param name="value">数据</param>
        /// <param name="length">固定精度</param>
        /// <returns>int</returns>
        private static int GetDigits(double value, int length)
        {
            int iDigitCount = -1;
            double iValue = Math.Abs(value);
            // The index of the first limit above |value| plus one is its integer digit count.
            // Values below 10, including fractions such as 0.5, count as 1 digit.
            for (int i = 0; i < _roundLimit.Length; i++)
            {
                if (iValue < _roundLimit[i])
                {
                    iDigitCount = i + 1;
                    break;
                }
            }
            // A value of 1E9 or more matches no limit and gets 0 decimals.
            if (iDigitCount < 0)
                iDigitCount = 0;
            else
                iDigitCount = length - iDigitCount;
            // Clamps to 0 when the value has more integer digits than length allows, for example
            // 123456 with length 4.
            if (iDigitCount < 0) iDigitCount = 0;
            return iDigitCount;
        }
        /// <summary>
        /// 五舍六入单位参数
        /// </summary>
        private static readonly double[] _roundLimit = new double[] { 1E1, 1E2, 1E3, 1E4, 1E5, 1E6, 1E7, 1E8, 1E9 };
        #endregion
        /// <summary>
        /// 特殊单位名称，以后统一标准
        /// </summary>
        /// <param name="unit">单位名称</param>
        /// <returns>字符串</returns>
        public static string FormatUnit(string unit)
        {
            if (unit == null) return string.Empty;
            string[] iUnits = GetUnits();
            foreach (string str in iUnits)
            {
                // Matches without case and returns the table's own spelling. Example: "KPA" gives
                // "kPa". The input is not trimmed, and no match gives an empty string.
                if (str.ToUpper() == unit.ToUpper()) return str;
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取用于创建与压力单位转换的精度的称
        /// </summary>
        /// <param name="rangeDown">量程下限</param>
        /// <param name="rangeUp">量程上限</param>
        /// <param name="lenght">精度</param>
        /// <returns>int</returns>
        public static int GetDigit(double rangeDown, double rangeUp,int lenght)
        {
            double iValue = Math.Abs(rangeUp);
            // Only the larger absolute bound of the range decides the digit count.
            if (Math.Abs(rangeDown) > iValue) iValue = Math.Abs(rangeDown);
            string iPoint = ".";
            string iStrValue = iValue.ToString();
            // The digit count is taken from the number's ToString text. Example: bounds -10 and
            // 2.5 with lenght 5 give "10", which has no point, so the result is 5-2 = 3. 25.5
            // gives 5-2 = 3 from IndexOf. The result can be negative.
            if(iStrValue.Contains(iPoint))
                return lenght - iStrValue.IndexOf(iPoint);
            else
                return lenght - iStrValue.Length;
        }
    }

}
