/*
 * Startup takes the path of a pressure record file from the first command-line argument, parses it
 * into PressureData items and hands them to the chart window. Any failure during reading is logged
 * and reported in a message box, and the program then exits without opening a window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ZigBeeDemo.Properties;

namespace ZigBeeDemo
{
    /// <summary>
    /// 程序入口：读取压力记录文件并在图表窗口中显示
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            ErrorLog.Initialize(true, 30);
            Application.EnableVisualStyles();
            // With no argument the name is empty, so File.ReadAllLines throws and the error path
            // below reports it.
            string fileName = args.Length > 0 ? args[0] : "";
            List<PressureData> points;
            try
            {
                points = ReadPressureData(fileName);
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(string.Format(Resources.ReadFileFailed, fileName, ex.Message), Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Application.Run(new WinformChart(points));
        }

        /// <summary>
        /// 读取导出的记录文件：标题行之后每行一条记录
        /// (日期时间、压力、单位、温度、间隔)，字段以当前区域的列表分隔符隔开
        /// </summary>
        public static List<PressureData> ReadPressureData(string fileName)
        {
            // The separator follows the user's regional list separator, so the file must be
            // written under the same regional setting, for example a comma under en-US.
            string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            string[] lines = File.ReadAllLines(fileName);
            List<PressureData> points = new List<PressureData>();
            // Starts at 1 to skip the header row. Whitespace-only lines are skipped, and fields
            // after the fifth are ignored.
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                    continue;
                string[] fields = lines[i].Split(new[] { separator }, StringSplitOptions.None);
                if (fields.Length < 5)
                    throw new FormatException(string.Format("Line {0}: {1}", i + 1, lines[i]));
                DateTime dateTime;
                // The fixed invariant format is tried first. Anything else falls back to parsing
                // in the current culture, which throws FormatException if that also fails.
                if (!DateTime.TryParseExact(fields[0], "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                    dateTime = DateTime.Parse(fields[0]);
                // Fields "101.3", "kPa", "22.5" and "60" yield pressure 101.3, unit kPa,
                // temperature 22.5 and a 60-second interval. The numbers are parsed in the current
                // culture.
                points.Add(new PressureData(dateTime, float.Parse(fields[1]), fields[2], float.Parse(fields[3]), int.Parse(fields[4]), 0));
            }
            return points;
        }
    }
}
