/*
 * Writes error-level exceptions to daily log files through an NLog file target. It can also remove
 * old log files or all of them, and pack the log folder into a zip the user picks. Initialize must
 * run first: it builds the configuration and sets the enable flag that Exception and
 * ClearExpireDays check. Before Initialize runs, or after it fails, both of those do nothing.
 * Logging is serialized on a shared lock, and each call records the whole inner-exception chain.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NLog;
using NLog.Config;
using NLog.Targets;
using SystemEx.ICEZipLib;
using ZigBeeDemo.Properties;

namespace ZigBeeDemo
{
    public class ErrorLog
    { /// <summary>
      /// 记录日志
      /// </summary>
        static NLog.Logger logger = null;
        static bool enable = false;
        /// <summary>
        /// 初始化配置
        /// </summary>
        public static void Initialize(bool autoclear, int days)
        {
            try
            {
                // Both are reset first, so a failure anywhere below leaves logging switched off
                // rather than half set up.
                logger = null;
                enable = false;
                LoggingConfiguration config = new LoggingConfiguration();
                FileTarget target = new FileTarget();
                target.Name = LogLevel.Error.Name;
                // This gives one file per day. The shortdate layout puts the date after the
                // 'Error_' prefix, and ClearExpireDays strips that prefix to read the date back.
                target.FileName = GlobalParameters.ErrorLogDirectoryPath + "/" + LogLevel.Error.Name + "_${shortdate}.log";
                target.Layout = "****************************************${newline}LogTime:${longdate}${newline}LogType:${level}${newline}ComputerInfo:${windows-identity}${newline}ProcessInfo:${processid} | ${processname}${newline}ThreadInfo:${threadid} | ${threadname}${newline}StackTrace:${stacktrace}${newline}Content:${message}";

                config.AddTarget(LogLevel.Error.Name + "Log", target);
                // The '*' pattern applies the rule to every logger name, but only Error-level
                // events reach the file.
                LoggingRule rule = new LoggingRule("*", target);
                rule.EnableLoggingForLevel(LogLevel.Error);
                config.LoggingRules.Add(rule);

                NLog.LogManager.Configuration = config;
                logger = NLog.LogManager.GetLogger("Logger");
                enable = true;
                // This runs after enable is set, because ClearExpireDays returns at once while
                // logging is off.
                if(autoclear)
                    ClearExpireDays(days);
            }
            catch
            {
                enable = false;
            }
        }
        static object lockobj = new object();
        public static void Exception(Exception ex)
        {
            if (enable && logger != null)
            {
                // The lock keeps the entries of one exception chain together when several threads
                // log at once.
                lock (lockobj)
                {
                    // Walks from the outer exception to the inner ones, writing one entry each, so
                    // a wrapped error yields two entries.
                    while (ex != null)
                    {
                        logger.Error(ex, string.Format("{0}{1}", ex.Message, ex.StackTrace));
                        ex = ex.InnerException;
                    }
                }
            }
        }

        public static void ClearExpireDays(int days)
        {
            if (!enable) return;
            string dic = GlobalParameters.ErrorLogDirectoryPath;
            if (!Directory.Exists(dic))
                Directory.CreateDirectory(dic);
            DirectoryInfo dirInfo = new DirectoryInfo(dic);
            FileInfo[] logFiles = dirInfo.GetFiles("*.log");
            if (logFiles.Length == 0)
                return;
            foreach (FileInfo file in logFiles)
            {
                string simpleName = Path.GetFileNameWithoutExtension(file.FullName);
                // What remains is the date text of names like Error_<shortdate>. A name that does
                // not parse as a date is skipped and its file is kept.
                string datetimeStr = simpleName.Replace("Error_", "");
                DateTime dt = DateTime.Now;
                if (DateTime.TryParse(datetimeStr,out dt))
                {
                     TimeSpan span = DateTime.Now - dt;
                    // Age is measured in days with fractions included. With days = 7, a file dated
                    // 8.5 days ago is deleted and one dated 6.9 days ago stays.
                    if(span.TotalDays>days)
                    {
                        try
                        {
                            // A file that fails to delete is left in place, and the loop goes on
                            // with the rest.
                            file.Delete();
                        }
                        catch
                        {
                        }    
                    }
                }
            }
        }

        public static bool DeleteAllErrorLogs()
        {
            try
            {
                if (Directory.Exists(GlobalParameters.ErrorLogDirectoryPath))
                {
                    string[] filenames = Directory.GetFiles(GlobalParameters.ErrorLogDirectoryPath);
                    foreach (var filename in filenames)
                    {
                        // Only .log files are removed; other files in the folder stay.
                        if (filename.EndsWith(".log"))
                            File.Delete(filename);
                    }
                }
                MessageBox.Show(Resources.FORM_LOG_REMOVEERRORLOGS_SUCCESS);
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(Resources.FORM_LOG_REMOVEERRORLOGS_FAILED);
                return false;
            }
        }

        /// <summary>
        /// 导出错误日志
        /// </summary>
        /// <returns></returns>
        public static bool ExportErrorLogsToZip()
        {
            try
            {
                SaveFileDialog sd = new SaveFileDialog();
                sd.InitialDirectory = iProfile.GetValue("Globalization", "DefaultDirectory", GlobalParameters.ProfileFilePath);
                sd.Filter = "ZIP|*.zip";
                sd.FileName = string.Format("Telveria_Land_Wireless_ErrorLog_{0}", DateTime.Now.ToString("yyyyMMdd"));
                if (sd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        var version = GlobalParameters.AssemblyVersion;
                        // A version entry is logged before compressing, so the archive holds the
                        // running assembly's version.
                        Exception e = new Exception(string.Format("V{0}.{1}.{2}", version.Major, version.Minor, version.Build));
                        ErrorLog.Exception(e);
                        ZipHelper zipHelper = new ZipHelper();
                        zipHelper.Compress(sd.FileName, "680", GlobalParameters.ErrorLogDirectoryPath);
                        // Explorer opens the folder where the zip was saved.
                        string path = Path.GetDirectoryName(sd.FileName);
                        if (Directory.Exists(path))
                        {
                            System.Diagnostics.Process.Start("explorer.exe", path);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.Exception(ex);
                    }
                }
                // Returns true once the dialog has run, whether the user cancelled or the export
                // failed inside. It returns false only if building or showing the dialog throws.
                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
