/*
 * Represents a pressure unit as a small value type with a fixed registry of thirteen named units
 * built in the static constructor, some carrying alias spellings. Equality, == and GetHashCode
 * look only at the unit name, compared case-sensitively. IsEquals matches a string
 * case-insensitively against both the name and the aliases. Parse maps free text to a registered
 * unit through IsEquals and falls back to Unknow.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PRIRILIA.Base.Machine
{
	/// <summary>
	/// 压力单位。
	/// </summary>
	[Serializable]
	public struct PressureUnit
	{
		[NonSerialized]
		private static List<PressureUnit> _units = new List<PressureUnit>();

		private static readonly PressureUnit _Unknow;
		private static PressureUnit _Pa;
		private static PressureUnit _hPa;
		private static PressureUnit _kPa;
		private static PressureUnit _MPa;
		private static PressureUnit _psi;
		private static PressureUnit _bar;
		private static PressureUnit _mbar;
		private static PressureUnit _inH2O;
		private static PressureUnit _mmH2O;
		private static PressureUnit _inHg;
		private static PressureUnit _mmHg;
		private static PressureUnit _kgf;

		/// <summary>
		/// The _units list is created by its field initializer before this body runs. Units are
		/// added in declaration order, which is the order Units and GetUnitValues report, starting
		/// with Unknow.
		/// </summary>
		static PressureUnit()
		{
			_Unknow = new PressureUnit("Unknow");
			_Pa = new PressureUnit("Pa");
			_hPa = new PressureUnit("hPa");
			_kPa = new PressureUnit("kPa");
			_MPa = new PressureUnit("MPa");
			_psi = new PressureUnit("psi");
			_bar = new PressureUnit("bar");
			_mbar = new PressureUnit("mbar");
			_inH2O = new PressureUnit("inH2O");
			_mmH2O = new PressureUnit("mmH2O");
			_inHg = new PressureUnit("inHg");
			// Only mmHg and kgf/cm2 get aliases, so "Hg" parses as mmHg and "kgf" as kgf/cm2.
			_mmHg = new PressureUnit("mmHg", "Hg");
			_kgf = new PressureUnit("kgf/cm2", "kgf");

			_units.Add(_Unknow);
			_units.Add(_Pa);
			_units.Add(_hPa);
			_units.Add(_kPa);
			_units.Add(_MPa);
			_units.Add(_psi);
			_units.Add(_bar);
			_units.Add(_mbar);
			_units.Add(_inH2O);
			_units.Add(_mmH2O);
			_units.Add(_inHg);
			_units.Add(_mmHg);
			_units.Add(_kgf);
		}

		public static PressureUnit[] Units { get { return _units.ToArray(); } }

		public static string[] GetUnitValues()
		{
			string[] values = new string[_units.Count];
			for (int i = 0; i < _units.Count; i++)
				values[i] = _units[i].Value;
			return values;
		}

		/// <summary>
		/// 初始化压力单位结构。
		/// </summary>
		/// <param name="unit">压力单位的名称。</param>
		/// <param name="alias">压力单位的别名。</param>
		private PressureUnit(string unit, params string[] alias)
		{
			this._unit = unit;
			// A default PressureUnit never runs this constructor, so its alias list is null and
			// its name is null until Value is read.
			this._unitValues = new List<string>();
			if (alias != null)
			{
				foreach (string a in alias)
				{
					if (!string.IsNullOrEmpty(a))
						this._unitValues.Add(a);
				}
			}
		}

		private string _unit;
		private List<string> _unitValues;

		public static PressureUnit Unknow { get { return _Unknow; } }

		public static PressureUnit Pa { get { return _Pa; } }

		public static PressureUnit hPa { get { return _hPa; } }

		public static PressureUnit kPa { get { return _kPa; } }

		public static PressureUnit MPa { get { return _MPa; } }

		public static PressureUnit psi { get { return _psi; } }

		public static PressureUnit bar { get { return _bar; } }

		public static PressureUnit mbar { get { return _mbar; } }

		public static PressureUnit inH2O { get { return _inH2O; } }

		public static PressureUnit mmH2O { get { return _mmH2O; } }

		public static PressureUnit inHg { get { return _inHg; } }

		public static PressureUnit mmHg { get { return _mmHg; } }

		public static PressureUnit kgf { get { return _kgf; } }

		public string Value
		{
			get
			{
				// A null name reads as the Unknow name, and that name is stored back into this
				// copy of the struct.
				if (this._unit == null)
					this._unit = PressureUnit.Unknow.Value;
				return this._unit;
			}
			set { this._unit = value; }
		}

		public override string ToString()
		{
			return this.Value;
		}

		public static bool operator ==(PressureUnit r1, PressureUnit r2)
		{
			// Compares Value, so the check is case-sensitive: a unit renamed "kpa" through the
			// setter is not == kPa, even though IsEquals treats the two as the same.
			return (r1.Value == r2.Value);
		}

		public static bool operator !=(PressureUnit r1, PressureUnit r2)
		{
			return (r1.Value != r2.Value);
		}

		public override bool Equals(object obj)
		{
			if (obj is PressureUnit)
			{
				PressureUnit p = (PressureUnit)obj;
				return (p == this);
			}
			else
				return false;
		}

		public bool IsEquals(string value)
		{
			// value must not be null, because ToUpper is called on it. Example: "KPA" matches kPa
			// through its upper-cased name, and "hg" matches mmHg through its alias.
			string newValue = value.ToUpper();
			if (newValue == this.Value.ToUpper())
				return true;
			else
			{
				if (_unitValues != null)
					foreach(string v in _unitValues)
						if (v.ToUpper() == newValue)
							return true;
				return false;
			}
		}

		public override int GetHashCode()
		{
			// Hashes Value, the only field that equality compares.
			return this.Value.GetHashCode();
		}

		/// <summary>
		/// 解析压力单位字符串。
		/// </summary>
		/// <param name="value">压力单位字符串。</param>
		/// <returns>返回压力单位的结构类型。</returns>
		public static PressureUnit Parse(string value)
		{
			// Null or empty input gives Unknow. Otherwise the units are tried in registration
			// order and the first IsEquals match wins; text that matches nothing, such as "atm",
			// also gives Unknow.
			if (string.IsNullOrEmpty(value))
				return PressureUnit.Unknow;
			else if (PressureUnit.Pa.IsEquals(value.ToUpper()))
				return Pa;
			else if (PressureUnit.hPa.IsEquals(value.ToUpper()))
				return hPa;
			else if (PressureUnit.kPa.IsEquals(value.ToUpper()))
				return kPa;
			else if (PressureUnit.MPa.IsEquals(value.ToUpper()))
				return MPa;
			else if (PressureUnit.psi.IsEquals(value.ToUpper()))
				return psi;
			else if (PressureUnit.bar.IsEquals(value.ToUpper()))
				return bar;
			else if (PressureUnit.mbar.IsEquals(value.ToUpper()))
				return mbar;
			else if (PressureUnit.inH2O.IsEquals(value.ToUpper()))
				return inH2O;
			else if (PressureUnit.mmH2O.IsEquals(value.ToUpper()))
				return mmH2O;
			else if (PressureUnit.inHg.IsEquals(value.ToUpper()))
				return inHg;
			else if (PressureUnit.mmHg.IsEquals(value.ToUpper()))
				return mmHg;
			else if (PressureUnit.kgf.IsEquals(value.ToUpper()))
				return kgf;
			else
				return PressureUnit.Unknow;
		}
	}
}
