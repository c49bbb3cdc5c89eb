/*
 * Builds the program's file locations fresh on every read, starting from the directory the
 * executable started in, and reports the running assembly's version. Nothing here is cached or
 * created on disk.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ZigBeeDemo
{
    /// <summary>
    /// 全局参数：配置文件、错误日志目录和程序版本
    /// </summary>
    public static class GlobalParameters
    {
        /// <summary>
        /// 配置文件，也是图表设置窗口保存线条属性的文件
        /// </summary>
        public static string ProfileFilePath
        {
            // Gives a file named Profile inside a Theme subdirectory, not a directory.
            get { return Path.Combine(Path.Combine(Application.StartupPath, "Theme"), "Profile"); }
        }

        /// <summary>
        /// 错误日志目录
        /// </summary>
        public static string ErrorLogDirectoryPath
        {
            get { return Path.Combine(Application.StartupPath, "ErrorLog"); }
        }

        /// <summary>
        /// 程序版本
        /// </summary>
        public static Version AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }
    }
}
