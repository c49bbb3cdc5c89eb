/*
 * Holds the four parts of a database connection and keeps them as XML in one fixed file under the
 * user's local application data. Serialization writes an instance with XmlSerializer, and
 * Deserialize reads it back. Both show any failure in a message box and do not rethrow it.
 * ToString joins the trimmed parts into a connection string, and SQLDB loads the stored instance
 * through Deserialize.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace MeterERP.Core.DB
{
    /// <summary>
    /// 数据库连接信息类
    /// </summary>
    public class DBConnectinInfo
    {
        #region 私有字段
        /// <summary>
        /// Fields start as empty strings so ToString can trim them on a fresh instance; a property
        /// set to null makes Trim in ToString throw.
        /// </summary>
        private string m_Server = string.Empty;
        private string m_Database = string.Empty;
        private string m_User = string.Empty;
        private string m_Password = string.Empty;
        #endregion

        #region 构造函数
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance it fills
        /// in Deserialize.
        /// </summary>
        public DBConnectinInfo()
        {
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 数据库服务器地址
        /// </summary>
        public string Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }
        /// <summary>
        /// 数据库名
        /// </summary>
        public string Database
        {
            get { return m_Database; }
            set { m_Database = value; }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        public string User
        {
            get { return m_User; }
            set { m_User = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        /// <summary>
        /// 序列化文件路径
        /// </summary>
        private static string FilePath
        {
            get
            {
                // Fixed location in the user's local application data, which a user without
                // administrator rights can write. Serialization and Deserialize both read this
                // path, so changing it leaves files written earlier unread.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\MeterERP\\Config\\DB.config";
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 重写数据库连接字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each part is trimmed before joining, so Server " host1 " and Database "erp" give
            // "server=host1;database=erp;user=...;password=...".
            return string.Format("server={0};database={1};user={2};password={3}", Server.Trim(), Database.Trim(), User.Trim(), Password.Trim());
        }
        #endregion

        #region 全局方法
        /// <summary>
        /// 序列化静态方法
        /// </summary>
        public static void Serialization(DBConnectinInfo gDBConnectinData)
        {
            // A null argument writes nothing and shows no message.
            if (gDBConnectinData == null)
            {
                return;
            }

            FileStream gFileStream = null;

            try
            {
                string path = Path.GetDirectoryName(FilePath);
                // The folder is created on first save, because FileStream does not create missing
                // directories.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                // FileMode.Create truncates an existing file, so each save replaces the whole
                // earlier content.
                gFileStream = new FileStream(FilePath, FileMode.Create);

                XmlSerializer gXmlSerializer = new XmlSerializer(gDBConnectinData.GetType());
                gXmlSerializer.Serialize(gFileStream, gDBConnectinData);
            }
            catch (Exception e)
            {
                // The error is only shown, not rethrown, so the caller cannot tell whether the
                // file was written.
                MessageBox.Show("数据库配置文件序列化失败！\n\n" + e.ToString(), "错误", MessageBoxButtons.OK);
            }
            finally
            {
                // The stream is still null when the failure came before it was opened, for example
                // while creating the folder.
                if (gFileStream != null)
                {
                    gFileStream.Flush();
                    gFileStream.Close();
                    gFileStream = null;
                }
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public static DBConnectinInfo Deserialize()
        {
            FileStream gFileStream = null;
            try
            {
                string FilePath = DBConnectinInfo.FilePath;
                // A missing file gives null with no message, while an unreadable file gives null
                // after a message box; callers see both as no configuration.
                if (!File.Exists(FilePath))
                {
                    return null;
                }

                gFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                XmlSerializer gXmlSerializer = new XmlSerializer(typeof(DBConnectinInfo));
                // Only public read/write properties are read back, so the m_ fields are filled
                // through their setters.
                Object obj = gXmlSerializer.Deserialize(gFileStream);
                if (obj is DBConnectinInfo)
                {
                    return (DBConnectinInfo)obj;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("数据库配置文件反序列化失败！\n\n" + e.ToString(), "错误", MessageBoxButtons.OK);
                return null;
            }
            finally
            {
                if (gFileStream != null)
                {
                    gFileStream.Flush();
                    gFileStream.Close();
                    gFileStream = null;
                }
            }
        }
        #endregion
    }
}
