/*
 * Exercises ZigBeeDemo end to end on Windows Forms: starting the program from a readings file, the
 * chart window's run list, line style and Esc key, the XLS exports, the INI profile, the error log
 * and its zip, and unit conversion. Dialogs the program opens modally are answered by User, a
 * forms timer that fires inside their message loops. Each test therefore sets SaveAs or OnChart
 * before the click or call that opens a dialog. Each test instance gets its own temporary folder,
 * which Dispose deletes again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalneVia.Windows.Drawing;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using ZigBeeDemo;

namespace Tests
{
    /// <summary>001: the program's start, its chart window and exports, and the rules they rest on.</summary>
    public class ZigBeeDemoTests : IDisposable
    {
        /// <summary>
        /// A new name for every test instance, so tests never share or find each other's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "zigbee-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Mono's file dialogs read their memory (~/.mono/mwf_config) when the first one opens; a folder remembered
        /// there that is gone since hangs the save dialog. The tests start from a clean dialog state.
        /// </summary>
        static ZigBeeDemoTests()
        {
            string config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "mwf_config");
            if (File.Exists(config))
                File.Delete(config);
        }

        public ZigBeeDemoTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static string Sample
        {
            get
            {
                string d = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the output folder until it finds the one holding 001_ZigBeeDemo,
                // whose sample readings the tests use.
                while (!Directory.Exists(Path.Combine(d, "001_ZigBeeDemo")))
                    d = Path.GetDirectoryName(d);
                return Path.Combine(d, "001_ZigBeeDemo", "sample", "readings.csv");
            }
        }

        static T Find<T>(Control form, string name) where T : Control
        {
            // Searches all descendants and takes the first match; a name that is missing throws.
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>Clicks even while a form of another test is modal (PerformClick then does nothing).</summary>
        static void Click(Button button)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Plays the user on the dialogs the program opens on this thread: types SaveAs into a save dialog and presses
        /// Save, answers message boxes with No (or OK) and notes their captions, and hands the chart window to OnChart once.
        /// </summary>
        sealed class User : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks only on a thread that is pumping messages. That is why
            /// Step can run while the program waits in a modal dialog or in its own message loop.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 100 };
            /// <summary>
            /// After a minute, any other open form is closed, so a dialog nobody answers cannot
            /// hang the run.
            /// </summary>
            readonly DateTime deadline = DateTime.Now.AddSeconds(60);
            public string SaveAs;
            public Action<WinformChart> OnChart;
            public readonly List<string> Captions = new List<string>();

            public User()
            {
                timer.Tick += delegate { Step(); };
                timer.Start();
            }

            void Step()
            {
                // The list is copied first because clicking and closing change OpenForms. The
                // InvokeRequired check leaves out forms that belong to other threads.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired).ToList())
                {
                    List<Control> all = Flatten(f).ToList();
                    Button save = all.OfType<Button>().FirstOrDefault(b => b.Text == "Save");
                    if (f.GetType().Name == "DialogForm" && save != null && SaveAs != null)
                    {
                        // The file name box is the save dialog's only editable combo box. SaveAs
                        // is cleared so that one assignment answers exactly one dialog.
                        all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = SaveAs;
                        SaveAs = null;
                        Click(save);
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        Captions.Add(f.Text);
                        // Buttons are sorted with No first, after removing mnemonic ampersands, so
                        // a box without No gets its first button, for example OK.
                        Click(all.OfType<Button>().OrderBy(b => b.Text.Replace("&", "") == "No" ? 0 : 1).First());
                    }
                    else if (f is WinformChart && OnChart != null)
                    {
                        // Cleared before the call so that the chart, which stays open over later
                        // ticks, is handed over only once.
                        Action<WinformChart> onChart = OnChart;
                        OnChart = null;
                        onChart((WinformChart)f);
                    }
                    else if (DateTime.Now > deadline)
                    {
                        f.Close();
                    }
                }
            }

            static IEnumerable<Control> Flatten(Control c)
            {
                // Depth first, listing each control before its own children.
                return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Flatten(k)));
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }

        static PressureData Reading(string time, float pressure, string unit, int interval)
        {
            // Temperature is fixed at 23.5 and the last argument at 0; only time, pressure, unit
            // and interval vary.
            return new PressureData(DateTime.Parse(time, CultureInfo.InvariantCulture), pressure, unit, 23.5f, interval, 0);
        }

        [Fact]
        public void Start_ShowsTheRunsOfTheReadingsFileInTheProfileStyle_AndEscCloses()
        {
            // The profile is written before Main so that the chart window reads this line style;
            // it is deleted after the test.
            iProfile.SetValue("LineProperty", "LineColor", "Blue", GlobalParameters.ProfileFilePath);
            iProfile.SetValue("LineProperty", "LineWidth", "3", GlobalParameters.ProfileFilePath);
            iProfile.SetValue("LineProperty", "LineMark", "Circle", GlobalParameters.ProfileFilePath);
            iProfile.SetValue("LineProperty", "ShowLine", "True", GlobalParameters.ProfileFilePath);
            string[] seen = null;
            Line line = null;
            bool closed = false;
            using (User user = new User())
            {
                user.OnChart = form =>
                {
                    ComboBox runs = Find<ComboBox>(form, "cbTime");
                    // Index 1 is the second of the sample's two runs: 8 readings in bar, 2 s
                    // apart, from 10:30:00 to 10:30:14.
                    runs.SelectedIndex = 1;
                    line = Find<Chart>(form, "chart").Lines["PressureLine"];
                    seen = new[] { runs.Items.Count.ToString(), runs.Text, Find<TextBox>(form, "tbUnit").Text, Find<TextBox>(form, "tbInterval").Text, Find<TextBox>(form, "tbCount").Text };
                    form.FormClosed += delegate { closed = true; };
                    // Raises the key press directly; character 27 is Esc, which the test expects
                    // to close the window.
                    typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyPressEventArgs((char)27) });
                };
                Program.Main(new[] { Sample });
            }
            File.Delete(GlobalParameters.ProfileFilePath);
            Assert.Equal(new[] { "2", "03/05/2024 10:30:00 --- 03/05/2024 10:30:14", "bar", "2", "8" }, seen);
            // The eighth point of the run has x 14, which equals 7 steps of the 2 s interval from
            // the run's start.
            Assert.Equal(new PointF(14, 0.21f), line.Points[7]);
            Assert.Equal(Color.Blue.ToArgb(), line.Pen.Color.ToArgb());
            Assert.Equal(3f, line.Pen.Width);
            Assert.Equal(LineMarkingStyle.Circle, line.MarkStyle);
            Assert.True(closed);
        }

        [Fact]
        public void Start_WithAMissingFile_TellsTheUserAndEnds()
        {
            using (User user = new User())
            {
                // Closes a chart window if one opens, so the test cannot hang on it. OnChart still
                // being set afterwards proves none opened.
                user.OnChart = form => form.Close();
                Program.Main(new[] { Path.Combine(dir, "none.csv") });
                Assert.Equal(new[] { "Error" }, user.Captions);
                Assert.NotNull(user.OnChart);
            }
        }

        [Fact]
        public void Export_TheSelectedRunAndAllRuns_ToXlsWithTheChartPicture()
        {
            string one = Path.Combine(dir, "one.xls");
            string all = Path.Combine(dir, "all.xls");
            using (WinformChart form = new WinformChart(Program.ReadPressureData(Sample)))
            using (User user = new User())
            {
                form.Show();
                // Lets the newly shown form process its pending messages before its controls are
                // used.
                Application.DoEvents();
                Find<ComboBox>(form, "cbTime").SelectedIndex = 1;
                user.SaveAs = one;
                // Each export opens a save dialog, which User answers with the path just set, and
                // then a message box captioned Message.
                Click(Find<Button>(form, "btnExport"));
                user.SaveAs = all;
                Click(Find<Button>(form, "btnExportAll"));
                Assert.Equal(new[] { "Message", "Message" }, user.Captions);
            }
            using (FileStream s = File.OpenRead(one))
            {
                HSSFWorkbook book = new HSSFWorkbook(s);
                // The single-run export names its sheet after the run's index, here 1.
                ISheet sheet = book.GetSheet("LogData1");
                Assert.Equal(1, book.NumberOfSheets);
                // LastRowNum 8 means the header in row 0 plus the run's 8 readings in rows 1 to 8.
                Assert.Equal(8, sheet.LastRowNum);
                Assert.Equal("Temperature(℃)", sheet.GetRow(0).GetCell(3).StringCellValue);
                IRow row = sheet.GetRow(1);
                Assert.Equal(new object[] { "03/05/2024 10:30:00", 1.02, "bar", 24.0, 2.0 },
                    new object[] { row.GetCell(0).StringCellValue, row.GetCell(1).NumericCellValue, row.GetCell(2).StringCellValue, row.GetCell(3).NumericCellValue, row.GetCell(4).NumericCellValue });
                HSSFPicture picture = (HSSFPicture)((HSSFPatriarch)sheet.DrawingPatriarch).Children.Single();
                // The chart picture is anchored at column 5, to the right of the five data
                // columns: time, pressure, unit, temperature and interval.
                Assert.Equal(5, ((HSSFClientAnchor)picture.Anchor).Col1);
                Assert.Equal("jpeg", picture.PictureData.SuggestFileExtension());
            }
            using (FileStream s = File.OpenRead(all))
            {
                HSSFWorkbook book = new HSSFWorkbook(s);
                // The all-runs export writes one sheet and one picture per run. LogData0 holds 12
                // readings in kPa and LogData1 holds the 8 in bar.
                Assert.Equal(new[] { "LogData0", "LogData1" }, Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)));
                Assert.Equal(new[] { 12, 8 }, new[] { book.GetSheetAt(0).LastRowNum, book.GetSheetAt(1).LastRowNum });
                Assert.Equal("kPa", book.GetSheetAt(0).GetRow(12).GetCell(2).StringCellValue);
                Assert.Equal(2, book.GetAllPictures().Count);
            }
        }

        [Fact]
        public void Runs_SplitOnAGapOfMoreThanTenIntervals_AUnitOrAnIntervalChange()
        {
            // Traced with interval 5, so the gap limit is 50 s. 10:00:50 is 50 s after the first
            // reading and stays in its run, while 10:01:41 is 51 s later and starts a new run. The
            // unit change to bar and the interval change to 2 each start a run, and 10:01:10 lies
            // before its predecessor and starts another, giving five runs.
            List<PressureData> readings = new List<PressureData>
            {
                Reading("01/01/2024 10:00:00", 1, "kPa", 5),
                Reading("01/01/2024 10:00:50", 2, "kPa", 5),
                Reading("01/01/2024 10:01:41", 3, "kPa", 5),
                Reading("01/01/2024 10:01:46", 4, "bar", 5),
                Reading("01/01/2024 10:01:51", 5, "bar", 2),
                Reading("01/01/2024 10:01:10", 6, "bar", 2),
            };
            using (WinformChart form = new WinformChart(readings))
            {
                form.Show();
                Application.DoEvents();
                ComboBox runs = Find<ComboBox>(form, "cbTime");
                List<string> counts = new List<string>();
                for (int i = 0; i < runs.Items.Count; i++)
                {
                    runs.SelectedIndex = i;
                    counts.Add(Find<TextBox>(form, "tbCount").Text + " " + Find<TextBox>(form, "tbUnit").Text + " " + Find<TextBox>(form, "tbInterval").Text);
                }
                Assert.Equal(new[] { "2 kPa 5", "1 kPa 5", "1 bar 5", "1 bar 2", "1 bar 2" }, counts);
            }
        }

        [Fact]
        public void ReadingsFile_SkipsHeaderAndBlankLines_ReadsBothDateForms_AndRejectsShortLines()
        {
            string file = Path.Combine(dir, "r.csv");
            // Written in the current culture's format, which the reader must accept alongside the
            // month-first invariant form of the first line.
            string culturalDate = new DateTime(2024, 2, 1, 8, 30, 0).ToString();
            File.WriteAllText(file, "Datetime,Pressure,Unit,Temperature(℃),Interval(s)\r\n02/01/2024 08:00:00,1.5,MPa,21.5,10\r\n\r\n"
                + culturalDate + ",-0.25,psi,-3,1\r\n", System.Text.Encoding.UTF8);
            List<PressureData> points = Program.ReadPressureData(file);
            Assert.Equal(2, points.Count);
            Assert.Equal(new object[] { new DateTime(2024, 2, 1, 8, 0, 0), 1.5f, "MPa", 21.5f, 10 },
                new object[] { points[0].DateTime, points[0].Pressure, points[0].Unit, points[0].Temperature, points[0].Interval });
            Assert.Equal(new object[] { new DateTime(2024, 2, 1, 8, 30, 0), -0.25f, "psi", -3f, 1 },
                new object[] { points[1].DateTime, points[1].Pressure, points[1].Unit, points[1].Temperature, points[1].Interval });
            // A line with only three fields makes the whole read fail with FormatException.
            File.AppendAllText(file, "02/01/2024 09:00:00,1.5,MPa\r\n");
            Assert.Throws<FormatException>(() => Program.ReadPressureData(file));
        }

        [Fact]
        public void Ini_RoundTripsThroughIProfile()
        {
            string file = Path.Combine(dir, "Theme", "Profile");
            // Section and key names are matched without regard to case, so these writes reach one
            // LineProperty section. The file and its Theme folder are created on the first write.
            iProfile.SetValue("LineProperty", "LineColor", "Red", file);
            iProfile.SetValue("lineproperty", "LineWidth", "2", file);
            iProfile.SetValue("Globalization", "DefaultDirectory", "/tmp", file);
            // SetValue still succeeds on a read-only file and leaves it writable.
            new FileInfo(file).IsReadOnly = true;
            iProfile.SetValue("LineProperty", "LineColor", "Green", file);
            Assert.False(new FileInfo(file).IsReadOnly);
            Assert.Equal("Green", iProfile.GetValue("LINEPROPERTY", "linecolor", file));
            // A key that is absent reads as an empty string.
            Assert.Equal("", iProfile.GetValue("LineProperty", "Missing", file));
            Assert.Equal(new[] { "LineColor", "LineWidth" }, iProfile.GetKeysList("LineProperty", file));
            // The section list may include an empty name, which is left out before comparing.
            Assert.Equal(new[] { "LineProperty", "Globalization" }, iProfile.GetSectionsList(file).Where(s => s != ""));
        }

        [Fact]
        public void Excel_FromTextLines_WritesDataSheetsAndTheDeviceSheet()
        {
            string file = Path.Combine(dir, "lines.xls");
            Node node = new Node { Code = "SN001", RangeString = "0~1.6MPa", VersionInfo = new VersionInfo { Text = "V1.8" } };
            // Lines are split on the semicolon. The two-field line leaves row 2 empty, and the
            // sixth field of the next line is dropped. The value 1/3 is written in the current
            // culture's form and must read back correctly to 14 places.
            new Excel().ExportExcel(file, new[] { "01/01/2024 10:00:00;1.25;MPa;22.5;5", "short;line", "01/01/2024 10:00:05;1.5;MPa;22.5;5;extra", "01/01/2024 10:00:10;" + 1.0 / 3 + ";MPa;22.5;5" }, ";", "℉", node, "Gauge A");
            using (FileStream s = File.OpenRead(file))
            {
                HSSFWorkbook book = new HSSFWorkbook(s);
                // The data sheet is LogData(0). UUTInfo holds the given name, code, range and
                // version in column B of rows 1 to 4.
                Assert.Equal(new[] { "LogData(0)", "UUTInfo" }, Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)));
                ISheet data = book.GetSheetAt(0);
                Assert.Equal("Temperature(℉)", data.GetRow(0).GetCell(3).StringCellValue);
                Assert.Equal(1.25, data.GetRow(1).GetCell(1).NumericCellValue);
                Assert.Equal(CellType.Numeric, data.GetRow(1).GetCell(4).CellType);
                Assert.Null(data.GetRow(2));
                Assert.Equal(1.5, data.GetRow(3).GetCell(1).NumericCellValue);
                Assert.Null(data.GetRow(3).GetCell(5));
                Assert.Equal(1.0 / 3, data.GetRow(4).GetCell(1).NumericCellValue, 14);
                ISheet info = book.GetSheet("UUTInfo");
                Assert.Equal(new[] { "Gauge A", "SN001", "0~1.6MPa", "V1.8" }, Enumerable.Range(1, 4).Select(i => info.GetRow(i).GetCell(1).StringCellValue));
            }
        }

        [Fact]
        public void ErrorLog_WritesDailyFiles_ClearsExpiredOnes_DeletesAndZipsThem()
        {
            string logs = GlobalParameters.ErrorLogDirectoryPath;
            Directory.CreateDirectory(logs);
            string old = Path.Combine(logs, "Error_2000-01-01.log");
            string other = Path.Combine(logs, "notes.txt");
            File.WriteAllText(old, "old");
            File.WriteAllText(other, "kept");
            // Initializing deletes the Error_ log dated in 2000 but leaves notes.txt in place.
            ErrorLog.Initialize(true, 30);
            Assert.False(File.Exists(old));
            ErrorLog.Exception(new Exception("outer failure", new IOException("inner failure")));
            string today = Path.Combine(logs, "Error_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string text = File.ReadAllText(today);
            // The outer exception's message is logged before the inner one.
            Assert.True(text.IndexOf("outer failure") < text.IndexOf("inner failure"));

            string zip = Path.Combine(dir, "logs.zip");
            using (User user = new User())
            {
                user.SaveAs = zip;
                // The export asks for the zip path through a save dialog. Across both calls only
                // one message box appears, and its caption is empty.
                Assert.True(ErrorLog.ExportErrorLogsToZip());
                Assert.True(ErrorLog.DeleteAllErrorLogs());
                Assert.Equal(new[] { "" }, user.Captions);
            }
            using (ZipFile archive = new ZipFile(zip))
            {
                ZipEntry entry = archive.GetEntry(Path.GetFileName(today));
                // Entries are encrypted, so the archive password must be set before an entry can
                // be read.
                Assert.True(entry.IsCrypted);
                archive.Password = "680";
                Assert.Contains("inner failure", new StreamReader(archive.GetInputStream(entry)).ReadToEnd());
            }
            // DeleteAllErrorLogs removed today's log but kept the file that does not follow the
            // Error_ naming.
            Assert.False(File.Exists(today));
            Assert.True(File.Exists(other));
            File.Delete(other);
        }

        [Fact]
        public void DataConvert_CountsTheDecimalsLeftInTheTargetUnit()
        {
            PressureRange range = new PressureRange { Down = -0.1, Up = 0.7, Unit = "MPa" };
            // Digit counts for a -0.1 to 0.7 MPa range with 6 digits: 2 decimals when shown in kPa
            // and 5 in MPa.
            Assert.Equal(2, DataConvert.GetDigit(range, "kPa", 6));
            Assert.Equal(5, DataConvert.GetDigit(range, "MPa", 6));
            double value;
            // ICStringToDouble accepts a comma as the thousands separator and fails on an empty
            // string.
            Assert.True(DataConvert.ICStringToDouble("1,234.5", out value));
            Assert.Equal(1234.5, value);
            Assert.False(DataConvert.ICStringToDouble("", out value));
        }
    }
}
