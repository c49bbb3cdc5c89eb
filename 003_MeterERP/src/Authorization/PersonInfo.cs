/*
 * Holds one person's account record and moves it to and from the MeterERP_PersonInfo table.
 * Property setters mark the object dirty, while the loaders fill fields and then call MakeOld and
 * MakeClean, so a freshly read object counts as saved and unchanged. Passwords are never kept as
 * plain text: the setter stores a salted PBKDF2 string, the name-and-password loader checks each
 * candidate row through VerifyPassword, and every loader copies the stored string straight into
 * the field so it is not hashed a second time. Save inserts a new object and otherwise rewrites
 * the row matched by PersonGuid, and Delete removes that row and returns the object to the new
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneVia.CData.SQL;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using MeterERP.Core;
using MeterERP.Core.DB;

using Guid = MeterERP.Core.Guid;

namespace MeterERP.Authorization
{
    public class PersonInfo : Savable
    {
        private string _name;

        /// <summary>
        /// Holds the stored "salt:hash" string rather than the plain password; the loaders write it
        /// here directly to bypass the hashing setter.
        /// </summary>
        private string _password;

        private Sex _sex;

        private string _PostDescription;

        private string _guid;

        #region " Constructor "
        /// <summary>
        /// The guid goes through its setter, which marks the object dirty, so MakeNew and MakeClean
        /// follow and a new person starts as unsaved but unchanged.
        /// </summary>
        private PersonInfo()
        {
            this.PersonGuid = Guid.NewGuid();
            base.MakeNew();
            base.MakeClean();
        }
        #endregion

        public string Name
        { 
            get {  if (_name == null) _name = string.Empty; return _name; }
            set 
            {
                if (_name == value) return;
                _name = value;
                this.MakeDirty();
            } 
        }

        /// <summary>
        /// 密码：赋值时以加盐散列保存，读回的是散列而不是明文
        /// </summary>
        public string Password
        {
            // When nothing was assigned, the getter caches a hash of the empty string under a new
            // random salt, so Save writes a verifiable value instead of null.
            get { if (_password == null) _password = HashPassword(string.Empty); return _password; }
            set 
            {
                // The incoming plain text is compared with the stored hash, so only assigning the
                // exact stored string back counts as no change; any other value is salted and
                // hashed anew.
                if (_password == value) return;
                _password = HashPassword(value);
                this.MakeDirty();
            }
        }

        public Sex Sex
        {
            get { return _sex; }
            set 
            {
                if (_sex == value) return;
                _sex = value;
                this.MakeDirty();
            }
        }

        public string PostDescription
        {
            get { if (_PostDescription == null) _PostDescription = string.Empty; return _PostDescription; }
            set
            {
                if (_PostDescription == value) return;
                _PostDescription = value;
                this.MakeDirty();
            }
        }

        /// <summary>
        /// Compared as exact text; Save, Delete and Role's lookups all find rows by this value.
        /// </summary>
        public string PersonGuid
        {
            get { if (_guid == null) _guid = string.Empty; return _guid; }
            set
            {
                if (_guid == value) return;
                _guid = value;
                this.MakeDirty();
            }       
        }

        #region " Method "
        /// <summary>
        /// 获取人员信息 
        /// </summary>
        /// <param name="personName">人员姓名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static PersonInfo GetPersonInfo(string personName, string password)
        {
            // 同名人员中取密码相符的第一个：以保存的盐散列输入的密码后比较
            string sql = "SELECT ID,PersonGuid,PersonName,Password,Sex,PostDescription FROM MeterERP_PersonInfo where PersonName = @personName ";
            // Rows are checked one at a time because each stored string carries its own salt, so
            // the password can't be matched in the WHERE clause.
            using (SqlClient db = SQLDB.NewDB())
            {
                SqlCommand cmd = new SqlCommand(sql, db.Connection);
                cmd.Parameters.Add(new SqlParameter("@personName", SqlDbType.NVarChar,10) { Value = personName });
                SqlDataReader reader = cmd.ExecuteReader();
                PersonInfo p = null;
                while (reader.Read())
                {
                    // Stored values that fail verification, empty or malformed ones included, are
                    // skipped; the loop stops at the first match, so p stays null when no row with
                    // this name has this password.
                    if (!VerifyPassword(password, Convert.ToString(reader.GetValue(3)))) continue;
                    p = new PersonInfo();
                    p.PersonGuid = Convert.ToString(reader.GetValue(1));
                    p.Name = Convert.ToString(reader.GetValue(2));
                    // Copied to the field instead of through Password, which would hash the stored
                    // hash again.
                    p._password = Convert.ToString(reader.GetValue(3));
                    p.Sex = (Sex)Convert.ToInt32(reader.GetValue(4));
                    p.PostDescription = Convert.ToString(reader.GetValue(5));
                    // The setters above marked the object dirty; MakeOld and MakeClean reset it to
                    // a saved, unchanged record.
                    p.MakeOld();
                    p.MakeClean();
                    break;
                }
                return p;
            }
        }

        public static PersonInfo GetPersonInfo(string personGuid)
        {
            // Single quotes are doubled before the guid goes inside the quoted literal, and a null
            // guid is searched as empty text; only the first matching row is used.
            string sql = string.Format("SELECT * FROM MeterERP_PersonInfo where PersonGuid = '{0}'  ", (personGuid ?? string.Empty).Replace("'", "''"));
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    // Returns null both when no table comes back and when no row has this guid.
                    if (dt == null) return null;
                    if (dt.Rows.Count == 0)
                    {
                        dt.Dispose();
                        return null;
                    }
                    PersonInfo p_Info = new PersonInfo();
                    p_Info.PersonGuid = Convert.ToString(dt.Rows[0]["PersonGuid"]);
                    p_Info.Name = Convert.ToString(dt.Rows[0]["PersonName"]);
                    p_Info._password = Convert.ToString(dt.Rows[0]["Password"]);
                    p_Info.PostDescription = Convert.ToString(dt.Rows[0]["PostDescription"]);
                    p_Info.Sex = (Sex)Convert.ToInt32(dt.Rows[0]["Sex"]);
                    p_Info.MakeOld();
                    p_Info.MakeClean();
                    return p_Info;
                }
            }
        }

        public static PersonInfo[] GetPersonInfo()
        {
            string sql = "SELECT * FROM MeterERP_PersonInfo where 1 = 1 ";
            using (SqlClient db = SQLDB.NewDB())
            {
                using (DataTable dt = db.GetDataTable(sql))
                {
                    // No rows gives null rather than an empty array, so callers have to check for
                    // null.
                    if (dt == null || dt.Rows.Count == 0) return null;
                    List<PersonInfo> plist = new List<PersonInfo>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PersonInfo p_Info = new PersonInfo();
                        p_Info.PersonGuid = Convert.ToString(dt.Rows[i]["PersonGuid"]);
                        p_Info.Name = Convert.ToString(dt.Rows[i]["PersonName"]);
                        p_Info._password = Convert.ToString(dt.Rows[i]["Password"]);
                        p_Info.PostDescription = Convert.ToString(dt.Rows[i]["PostDescription"]);
                        p_Info.Sex = (Sex)Convert.ToInt32(dt.Rows[i]["Sex"]);
                        p_Info.MakeOld();
                        p_Info.MakeClean();
                        plist.Add(p_Info);
                    }
                    return plist.ToArray();
                }
            }
        }
 

        /// <summary>
        /// 创建一个新人员信息
        /// </summary>
        /// <returns></returns>
        public static PersonInfo NewPersonInfo()
        {
            return new PersonInfo();
        }

        /// <summary>
        /// 密码的加盐散列（PBKDF2）：16 字节随机盐与 18 字节散列的 Base64 以 ':' 相连，共 49 个字符，放得下 Password 列
        /// </summary>
        private static string HashPassword(string password)
        {
            // A new salt on every call means the same password hashed twice gives different
            // strings, so stored values can only be checked through VerifyPassword, never by
            // comparing text.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(DerivePassword(password, salt));
        }

        private static byte[] DerivePassword(string password, byte[] salt)
        {
            // A null password derives like an empty one; the 10000 iterations and 18-byte length
            // must be the same when hashing and when verifying, or saved passwords stop matching.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password ?? string.Empty, salt, 10000))
                return pbkdf2.GetBytes(18);
        }

        /// <summary>
        /// 以保存的盐散列输入的密码，与保存的散列比较；不是散列的保存值不相符
        /// </summary>
        private static bool VerifyPassword(string password, string stored)
        {
            // A database null arrives here as an empty string through Convert.ToString, splits
            // into one part and fails the check below.
            string[] parts = stored.Split(':');
            if (parts.Length != 2) return false;
            try
            {
                // The salt from the first part lets the candidate be derived exactly as
                // HashPassword did; bad Base64 in either part throws and ends in the catch as a
                // mismatch.
                byte[] hash = DerivePassword(password, Convert.FromBase64String(parts[0]));
                byte[] saved = Convert.FromBase64String(parts[1]);
                // Starting from the length XOR makes differing lengths fail, and OR-ing every byte
                // difference without stopping early keeps the work the same wherever the first
                // differing byte sits.
                int diff = hash.Length ^ saved.Length;
                for (int i = 0; i < hash.Length && i < saved.Length; i++) diff |= hash[i] ^ saved[i];
                return diff == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Two nulls are equal and one null is unequal; otherwise every property must match, and
        /// Password compares stored strings, so the same password saved under different salts makes
        /// two records unequal.
        /// </summary>
        public static bool operator ==(PersonInfo p1,PersonInfo p2)
        {
            if((object)p1 != null && (object)p2 != null)
                return p1.Name == p2.Name &&
                p1.Password == p2.Password &&
                p1.PersonGuid == p2.PersonGuid &&
                p1.PostDescription == p2.PostDescription &&
                p1.Sex == p2.Sex;
            else if((object)p1 == null && (object)p2 == null)
                return true;
            return false;
        }
        
        /// <summary>
        /// Mirrors == term by term, so != is always its negation.
        /// </summary>
        public static bool operator !=(PersonInfo p1, PersonInfo p2)
        {
            if ((object)p1 != null && (object)p2 != null)
                return p1.Name != p2.Name ||
                p1.Password != p2.Password ||
                p1.PersonGuid != p2.PersonGuid ||
                p1.PostDescription != p2.PostDescription ||
                p1.Sex != p2.Sex;
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            return true;
        }

        /// <summary>
        /// Keeps the base equality instead of the field-wise ==, so list searches such as IndexOf
        /// in Role.Contain do not use the property comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region "Savable 抽象方法"
        public override bool IsFull(out string message)
        {
            message = string.Empty;
            // A blank guid also fails, though the message only speaks of the name.
            if (this.Name.Trim() == string.Empty || this.PersonGuid.Trim() == string.Empty)
            {
                message = "人员姓名不能为空！";
                return false;
            }
            return true;
        }

        public override bool Save(CalneVia.CData.Common.Database db)
        {
            string sql;
            //新建
            if (base.IsNew)
            {
                // 1=2 matches no rows and yields an empty table with the table's columns to add
                // the new row to; the same sql text is handed to UpdateDataTable and
                // DeleteDataTable, so it must stay unchanged between the calls.
                sql = "SELECT * FROM MeterERP_PersonInfo where 1=2";
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        if (dt == null) return false;
                        DataRow row = dt.NewRow();
                        dt.Rows.Add(row);
                        row["PersonGuid"] = this.PersonGuid;
                        row["PersonName"] = this.Name;
                        // Writes the stored salted hash, never plain text.
                        row["Password"] = this.Password;
                        row["PostDescription"] = this.PostDescription;
                        row["Sex"] = (int)this.Sex;
                        if (!db.UpdateDataTable(sql)) return false;
                        // The object becomes old and clean only after a successful update, so a
                        // failed insert is tried again as an insert.
                        this.MakeOld();
                        this.MakeClean();
                    }
                }
                finally
                {
                    // Runs on every exit path, early returns included, so the table held under
                    // this sql text is always released.
                    db.DeleteDataTable(sql);
                }
            }
            else
            {
                // A clean existing record needs no database round trip and reports success.
                if (!base.IsDirty)
                {
                    return true;
                }
                sql = string.Format("SELECT * FROM MeterERP_PersonInfo where PersonGuid ='{0}' ",this.PersonGuid.Replace("'", "''"));
                try
                {
                    using (DataTable dt = db.GetDataTable(sql, sql))
                    {
                        // No row with this guid means nothing to update and is reported as
                        // failure; only the first row is rewritten.
                        if (dt == null || dt.Rows.Count < 1) return false;
                        DataRow row = dt.Rows[0];
                        row["PersonGuid"] = this.PersonGuid;
                        row["PersonName"] = this.Name;
                        row["Password"] = this.Password;
                        row["PostDescription"] = this.PostDescription;
                        row["Sex"] = (int)this.Sex;
                        if (!db.UpdateDataTable(sql)) return false;
                        this.MakeClean();
                    }
                }
                finally
                {
                    db.DeleteDataTable(sql);
                }
            }
            return true;
        }

        public override bool Delete(CalneVia.CData.Common.Database db)
        {
            string sql = string.Format("SELECT * FROM MeterERP_PersonInfo where PersonGuid ='{0}' ", this.PersonGuid.Replace("'", "''"));
            try
            {
                using (DataTable dt = db.GetDataTable(sql, sql))
                {
                    // Every row carrying this guid is removed; false is returned when there is
                    // none.
                    if (dt == null || dt.Rows.Count == 0) return false;
                    for (int k = 0; k < dt.Rows.Count; k++)
                        dt.Rows[k].Delete();
                    if (!db.UpdateDataTable(sql)) return false;
                    this.MakeClean();
                    // MakeNew after removal means a later Save inserts the record again.
                    this.MakeNew();
                    return true;
                }
            }
            finally
            {
                db.DeleteDataTable(sql);
            }
        }

        /// <summary>
        /// Lists and combo boxes show the person's name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion
    }
}
