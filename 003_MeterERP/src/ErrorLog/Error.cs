/*
 * Formats an error message and optional stack trace into a timestamped text block and writes it to
 * the Windows event log. The entry goes under a source named after the entry assembly. Failures
 * inside logging are swallowed, so calling Save never throws to the caller.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace MeterERP.ErrorLog
{
    /// <summary>
    /// 记录系统运行出现的任何异常
    /// </summary>
    public class Error
    {
        #region method Save(string msg)
        /// <summary>
        /// 记录txt日志文件
        /// </summary>
        public static void Save(string msg)
        {
            // With a null stack trace, the [StackTrace] section of the entry is left blank.
            Save(msg, null);
        }
        #endregion

        #region method Save(string message, string stackTrace)
        /// <summary>
        /// 记录txt日志文件，包括详细的StackTrace信息
        /// </summary>
        public static void Save(string message, string stackTrace)
        {
            try
            {
                #region 组织错误日志数据
                // Each entry starts with a dashed separator, followed by indented Time, Message
                // and StackTrace sections.
                string msg = "------------------------------\r\n";
                msg += String.Format("[Time]\r\n    {0}\r\n", DateTime.Now);
                msg += String.Format("[Message]\r\n    {0}\r\n", message);
                msg += String.Format("[StackTrace]\r\n    {0}\r\n\r\n", stackTrace);
                #endregion

                #region 将故障日志消息记录到系统的核心日志文件中。
                WindowsEventLog(msg);
                #endregion
            }
            catch (Exception) { }
            finally { GC.Collect(); }
        }
        #endregion

        #region method WindowsEventLog(string msg)
        /// <summary>
        /// 将故障日志消息记录到系统的核心日志文件中。
        /// </summary>
        private static void WindowsEventLog(string msg)
        {
            try
            {
                string sourceName = Assembly.GetEntryAssembly().FullName;
                // FullName looks like "Name, Version=..., Culture=..., PublicKeyToken=...".
                // Cutting at the first comma leaves the simple assembly name.
                sourceName = sourceName.Substring(0, sourceName.IndexOf(","));
                // The source is registered on first use, with a log of the same name.
                if (EventLog.SourceExists(sourceName) == false)
                    EventLog.CreateEventSource(sourceName, sourceName);
                using (EventLog el = new EventLog())
                {
                    el.Source = sourceName;
                    el.WriteEntry(msg);
                }
            }
            catch (Exception) { }
        }
        #endregion

        /// <summary>获取系统异常文件存放的物理路径。</summary>
        private static string FilePath
        {
            get { return String.Empty; }
        }
    }
}
