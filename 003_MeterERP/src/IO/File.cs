/*
 * File-system helpers. They clear the read-only flag on a file, turn text into a usable file name,
 * and delete the files in a folder while ignoring files that cannot be removed.
 */
using System;
using System.IO;

namespace MeterERP.IO
{
    public class File
    {
        /// <summary>
        /// 移除文件的只读属性
        /// </summary>
        /// <param name="file">文件的路径</param>
        /// <returns></returns>
        public static bool RemoveFileReadOnly(string file)
        {
            FileInfo fileDesInfo = new FileInfo(file);
            // Returns false for a missing path and changes nothing.
            if (false == fileDesInfo.Exists) return false;

            // Clears only the read-only bit and keeps every other attribute.
            fileDesInfo.Attributes = fileDesInfo.Attributes & ~FileAttributes.ReadOnly;

            return true;
        }

        /// <summary>
        /// 将一个字符串转换为自能作为文件名的字符串
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string ToValidFileName(string fileName)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();

            //这里面有非法字符
            char[] chars = fileName.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each invalid character becomes '-', so the length is kept; for example a/b
                // becomes a-b. A null fileName throws.
                if (Array.IndexOf(invalidChars, chars[i]) >= 0) chars[i] = '-';
            }

            return new string(chars);
        }

        /// <summary>
        /// 删除文件夹下所有文件
        /// </summary>
        /// <param name="folder"></param>
        public static void DeleteAllFile(string folder)
        {
            // Only files directly in the folder are listed. Subfolders and their contents are left
            // in place.
            string[] files = Directory.GetFiles(folder);
            foreach (string file in files)
            {
                // Each delete is tried on its own, and failures are swallowed, so one locked file
                // does not stop the rest.
                try
                {
                    System.IO.File.Delete(file);
                }
                catch { }
            }
        }
    }
}
