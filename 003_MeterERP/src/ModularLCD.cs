/*
 * Holds a fixed catalogue of two LCD module kinds, built once on first access and shared as a
 * read-only collection. The private constructor keeps new instances from being made outside this
 * class. Equality, hashing and Parse all key on Name, so any two instances with the same Name
 * compare equal. ToString shows Text, falling back to Name, which suits display in lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MeterERP
{
    [Serializable]
    public class ModularLCD
    {
        private static ReadOnlyCollection<ModularLCD> _modularLCDs;
        private static object _lock = new object();
        private string _name;
        private string _text;

        private ModularLCD()
        {
        }

        public static ReadOnlyCollection<ModularLCD> ModularLCDs
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the list exists, and
                // the inner test stops a second waiting thread from building it again.
                if (_modularLCDs == null)
                {
                    lock (_lock)
                    {
                        if (_modularLCDs == null)
                        {
                            List<ModularLCD> lcds = new List<ModularLCD>();
                            lcds.Add(new ModularLCD { Name = "DWINModularLCD", Text = "迪文" });
                            lcds.Add(new ModularLCD { Name = "ConSTModularLCD", Text = "ConST" });
                            // The read-only wrapper stops callers from adding or removing entries
                            // in the shared list.
                            _modularLCDs = new ReadOnlyCollection<ModularLCD>(lcds.ToArray());
                        }
                    }
                }
                return _modularLCDs;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            protected set
            {
                _name = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            protected set
            {
                _text = value;
            }
        }

        // Operator ==
        public static bool operator ==(ModularLCD m1, ModularLCD m2)
        {
            // Casting to object keeps the null tests from calling this operator again; two nulls
            // give true, one null gives false.
            if ((object)m1 != null && (object)m2 != null)
                return m1.Name == m2.Name;
            else
                return ReferenceEquals(m1, m2);
        }

        // Operator !=
        public static bool operator !=(ModularLCD m1, ModularLCD m2)
        {
            if ((object)m1 != null && (object)m2 != null)
                return m1.Name != m2.Name;
            else
                return !ReferenceEquals(m1, m2);
        }

        // Method ToArray
        public static ModularLCD[] ToArray()
        {
            // A new array is built on each call, so callers can change it without touching the
            // shared catalogue.
            ModularLCD[] lcds = new ModularLCD[ModularLCDs.Count];
            ModularLCDs.CopyTo(lcds, 0);
            return lcds;
        }

        // Override Equals
        public override bool Equals(object obj)
        {
            // Null or any other type fails this test and yields false.
            if (obj is ModularLCD)
            {
                ModularLCD mLcd = (ModularLCD)obj;
                return this.Name == mLcd.Name;
            }
            else
            {
                return false;
            }
        }

        // Override GetHashCode
        public override int GetHashCode()
        {
            // Hashes Name, the only field that equality compares.
            return this.Name == null ? 0 : this.Name.GetHashCode();
        }

        // Override ToString
        public override string ToString()
        {
            // For ConSTModularLCD this returns "ConST"; Name is used only if Text is null or
            // empty.
            if (string.IsNullOrEmpty(this.Text))
                return this.Name;
            else
                return this.Text;
        }

        // Method Parse
        public static ModularLCD Parse(string value)
        {
            foreach (ModularLCD lcd in ModularLCDs)
            {
                // The match is exact and case-sensitive, so "dwinmodularlcd", null or an unknown
                // name all fall through to return null.
                if (lcd.Name == value)
                    return lcd;
            }

            return null;
        }
    }
}
