/*
 * Reads and writes named settings stored as text rows in a SystemConfig database table, keyed by
 * group and name. One shared instance is exposed through Instance, and every read or write opens
 * its own connection from SQLDB.NewDB. The typed getters all go through GetString and return the
 * caller's default when the stored text is missing or does not parse. Group and name are placed
 * into the query text after EscapeSqlValue doubles their single quotes.
 */
namespace MeterERP.AppConfiguration
{
    using CalneVia.CData.SQL;
    using MeterERP.Core.DB;
    using System;
    using System.Data;

    public class SystemConfig
    {
        /// <summary>
        /// Created when the type is first used; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static SystemConfig _instance = new SystemConfig();

        private SystemConfig()
        {
        }

        public bool GetBool(string varibleGroup, string varibleName, bool defaultValue)
        {
            bool result = false;
            // bool.TryParse accepts only "True" or "False" in any letter case, so a stored "1" or
            // "yes" returns defaultValue.
            if (bool.TryParse(this.GetString(varibleGroup, varibleName), out result))
            {
                return result;
            }
            return defaultValue;
        }

        public double GetDouble(string varibleGroup, string varibleName, double defaultValue)
        {
            double result = double.NaN;
            // Parsed with the current culture, so how "1,5" and "1.5" are read depends on the
            // machine's settings.
            if (double.TryParse(this.GetString(varibleGroup, varibleName), out result))
            {
                return result;
            }
            return defaultValue;
        }

        public int GetInt32(string varibleGroup, string varibleName, int defaultValue)
        {
            int result = 0;
            if (int.TryParse(this.GetString(varibleGroup, varibleName), out result))
            {
                return result;
            }
            return defaultValue;
        }

        public string GetString(string varibleGroup, string varibleName)
        {
            string varibleValue = string.Empty;
            using (SqlClient client = SQLDB.NewDB())
            {
                string cmdText = string.Format("select VaribleGroup, VaribleName, VaribleValue, VaribleDescription from SystemConfig where VaribleGroup = '{0}' and VaribleName = '{1}'", EscapeSqlValue(varibleGroup), EscapeSqlValue(varibleName));
                using (System.Data.Common.DbDataReader dr = client.ExecuteReader(cmdText))
                {
                    if (dr.Read())
                    {
                        // Only the first matching row is used; column 2 is VaribleValue, and a
                        // database null converts to an empty string.
                        varibleValue = Convert.ToString(dr.GetValue(2));
                    }
                }
            }
            // No row, a null value and an empty value all come back as string.Empty, never null.
            return (string.IsNullOrEmpty(varibleValue) ? string.Empty : varibleValue);
        }

        public void SetValue(string varibleGroup, string varibleName, object value, string description)
        {
            using (SqlClient client = SQLDB.NewDB())
            {
                Guid id = Guid.NewGuid();
                string cmdText = string.Format("select VaribleGroup, VaribleName, VaribleValue, VaribleDescription from SystemConfig where VaribleGroup = '{0}' and VaribleName = '{1}'", EscapeSqlValue(varibleGroup), EscapeSqlValue(varibleName));
                try
                {
                    // The GUID is the key under which the client holds this table, so
                    // UpdateDataTable and DeleteDataTable below act on the same table.
                    using (DataTable tbl = client.GetDataTable(cmdText, id.ToString()))
                    {
                        // An existing row is updated in place, otherwise a new row is added, so
                        // each call either updates or inserts.
                        if (tbl.Rows.Count > 0)
                        {
                            tbl.Rows[0]["VaribleValue"] = Convert.ToString(value);
                            tbl.Rows[0]["VaribleDescription"] = description;
                        }
                        else
                        {
                            DataRow r = tbl.NewRow();
                            tbl.Rows.Add(r);
                            r["VaribleGroup"] = varibleGroup;
                            r["VaribleName"] = varibleName;
                            r["VaribleValue"] = Convert.ToString(value);
                            r["VaribleDescription"] = description;
                        }
                        client.UpdateDataTable(id.ToString());
                    }
                }
                finally
                {
                    // Runs whether the update succeeds or throws, so DeleteDataTable is called for
                    // the key in both cases.
                    client.DeleteDataTable(id.ToString());
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal, e.g. it's
        /// becomes it''s; null passes through, and string.Format writes it as empty text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        public static SystemConfig Instance
        {
            get { return _instance; }
        }
    }
}
