/*
 * Writes key values into an INI file through the Windows WritePrivateProfileString call; instances
 * come only from CreateInstance, and each SetValue writes straight to the file named there.
 */
using System.Runtime.InteropServices;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// INI配置文件(写入),通过kernel32的WritePrivateProfileString
    /// </summary>
    internal class iProfile
    {
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// The path is passed to the Windows call as given, and that call resolves a name without a
        /// directory against the Windows folder.
        /// </summary>
        private string _FileName;
        private iProfile(string filename)
        {
            _FileName = filename;
        }
        public static iProfile CreateInstance(string filename)
        {
            return new iProfile(filename);
        }
        /// <summary>
        /// 设置INI文件值(如果该Key存在,则覆盖)
        /// </summary>
        public void SetValue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, _FileName);
        }
    }
}
