/*
 * Reads and writes INI-style settings through the Win32 profile functions in kernel32. Static
 * methods take the file path on each call. An instance made by CreateInstance remembers
 * GlobalParameters.ProfileFilePath, so its GetValue needs only section and key. Every read goes
 * through a 256-character or 256-byte buffer, so longer values and name lists come back cut short.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Linq;

namespace ZigBeeDemo
{
    public class iProfile
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key,
string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// This byte-buffer overload is used by GetBytesValue to receive null-separated name lists.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
string defVal, Byte[] retVal, int size, string filePath);

        private string fileName;

        /// <summary>
        /// 创建实例，读取配置文件 GlobalParameters.ProfileFilePath
        /// </summary>
        public static iProfile CreateInstance()
        {
            iProfile profile = new iProfile();
            profile.fileName = GlobalParameters.ProfileFilePath;
            return profile;
        }

        /// <summary>
        /// 读取本实例INI文件的值
        /// </summary>
        public string GetValue(string Section, string Key)
        {
            return GetValue(Section, Key, fileName);
        }

        /// <summary>
        /// 设置INI文件值
        /// </summary>
        /// <param name="Section">头(不区分大小写)</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值(如果该Key存在，则覆盖)</param>
        /// <param name="filePath"></param>
        public static void SetValue(string Section, string Key, string Value, string filePath)
        {
            // A new file gets its folder; an existing read-only file is made writable.
            if (!File.Exists(filePath))
            {
                // Only the folder is created here; WritePrivateProfileString creates the file
                // itself on the first write.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }
            else
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.IsReadOnly) //检查该文件是否被设置为只读，如果是，则设置该文件为非只读
                {
                    fileInfo.IsReadOnly = false;
                }
            }
            WritePrivateProfileString(Section, Key, Value, filePath);
        }


        /// <summary>
        /// 读取INI文件值
        /// </summary>
        /// <param name="Section">头(不区分大小写)</param>
        /// <param name="Key">键(必须存在，大小写不敏感)</param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetValue(string Section, string Key, string filePath)
        {
            // A missing section, key or file returns the empty default. Values are cut to 255
            // characters plus the terminator.
            StringBuilder temp = new StringBuilder(256);
            GetPrivateProfileString(Section, Key, "", temp, 256, filePath);
            return temp.ToString();
        }

        /// <summary>
        /// 获取Section节点信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<string> GetSectionsList(string filePath)
        {
            char[] separator = new char[1] { '\0' };
            ASCIIEncoding asc = new ASCIIEncoding();
            // A null section asks the API for every section name, each one ended by a zero byte,
            // in a 256-byte buffer.
            byte[] buffer = GetBytesValue(null, null, filePath);
            // Unused bytes are zero too, so the list ends with empty strings. Unlike GetKeysList,
            // this method does not remove them.
            return asc.GetString(buffer).Split(separator).ToList();
        }



        /// <summary>
        /// 获取Key节点信息
        /// </summary>
        /// <param name="section"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<string> GetKeysList(string section, string filePath)
        {
            char[] separator = new char[1] { '\0' };
            ASCIIEncoding asc = new ASCIIEncoding();
            // A null key lists the key names of the section in the same null-separated form.
            byte[] buffer = GetBytesValue(section, null, filePath);
            var value = asc.GetString(buffer).Split(separator).ToList();
            // Drops the empty strings produced by the separators and the zero-filled tail.
            value.RemoveAll(key => string.IsNullOrEmpty(key));
            return value;
        }

        /// <summary>
        /// 字节转换
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static byte[] GetBytesValue(string section, string key, string filePath)
        {
            // A fresh zeroed buffer is made on each call, so names from earlier calls never appear
            // in the result.
            Byte[] Buffer = new Byte[256];
            GetPrivateProfileString(section, key, "", Buffer, 256, filePath);

            return Buffer;
        }
    }
}
