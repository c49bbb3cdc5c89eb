/*
 * Splits a list of pressure readings into separate segments, lists them in the cbTime combo box,
 * draws the selected one on the chart and exports one or all segments to Excel. The list
 * constructor runs BindPressureData to fill lineDataList. Load then binds that list to cbTime.
 * Each selection change rebuilds the "PressureLine" series, styles it from the profile and plots
 * the chosen segment, storing it in lineChart. Both export handlers read lineChart after a
 * selection, so the segment that was drawn last is the one whose points are written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CalneVia.Windows.Drawing;
using MeterERP;
using System.Threading;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using System.Diagnostics;

namespace ZigBeeDemo
{
    public partial class WinformChart : Form
    {
        public WinformChart()
        {
            // Builds only the controls; no segments are computed, so lineDataList stays unset.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pointList">绘图数据</param>
        public WinformChart(List<PressureData> pointList)
        {
            InitializeComponent();
            this.pointsList = pointList;
            // Must run after InitializeComponent; Load later binds the lineDataList it produces to
            // cbTime.
            BindPressureData(pointList);
        }

        /// <summary>
        /// 绑定Chart数据源
        /// </summary>
        private void BindPressureData(List<PressureData> pressureList)
        {
            // A new segment starts when the gap between readings exceeds ten intervals or when the
            // unit or interval changes. An empty input list yields one empty segment.
            lineDataList = new List<LineChartData>();
            LineChartData line = new LineChartData();
            for (int i = 0; i < pressureList.Count; i++)
            {
                if (line.Count != 0)
                {
                    // The gap is measured from the current segment's last time, and Math.Abs makes
                    // order irrelevant. For example, with Interval 5 the limit is 50 seconds:
                    // readings at 0, 5 and 10 s stay together, and one at 70 s (gap 60) closes the
                    // segment.
                    if (Math.Abs((line.TimeEnd - pressureList[i].DateTime).TotalSeconds) > line.Interval * 10 || line.Unit != pressureList[i].Unit || line.Interval != pressureList[i].Interval)
                    {
                        lineDataList.Add(line);
                        line = new LineChartData();
                    }
                }
                // Runs both for the very first reading and right after a split, so each segment
                // takes its start time, unit and interval from its first reading.
                if (line.Count == 0)
                {
                    line.TimeStart = pressureList[i].DateTime;
                    line.Unit = pressureList[i].Unit;
                    line.Interval = pressureList[i].Interval;
                }
                line.TimeEnd = pressureList[i].DateTime;
                line.Points.Add(pressureList[i]);
                // Count is kept by hand alongside Points, and the drawing loops rely on the two
                // matching.
                line.Count += 1;
            }
            // The segment still open when the loop ends is added here, since the loop only adds a
            // segment when a split happens.
            lineDataList.Add(line);
        }

        /// <summary>
        /// 绘图结束后刷新图表
        /// </summary>
        private void RefreshChart()
        {
            // Runs on the UI thread through Invoke. The scales are read before Reset and written
            // back after it, so the zoom in effect stays while both origins return to 0.
            this.Invoke(new ThreadStart(() =>
            {
                double xScale = chart.XScale;
                double yScale = chart.YScale;
                chart.Reset();
                chart.Palette.XOriginValue = 0;
                chart.Palette.YOriginValue = 0;
                chart.XScale = xScale;
                chart.YScale = yScale;
                chart.Refresh();
            }));
        }

        /// <summary>
        /// 创建平滑曲线
        /// </summary>
        private void cbTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Removes the old series and adds a fresh one named "PressureLine", the name DrawLine
            // and the export snapshot depend on.
            chart.DeleteLine();
            CalneVia.Windows.Drawing.Line pressureLine = new CalneVia.Windows.Drawing.Line("PressureLine");
            pressureLine.Pen.Color = Color.Red;
            chart.AddLine(pressureLine);
            // SelectedItem is an element of lineDataList. lineChart becomes the segment that
            // DrawLine plots and the export handlers read.
            lineChart = cbTime.SelectedItem as LineChartData;
            tbUnit.Text = lineChart.Unit;
            tbInterval.Text = lineChart.Interval.ToString();
            tbCount.Text = lineChart.Count.ToString();
            DrawLine();
        }

        /// <summary>
        /// 绘制平滑曲线
        /// </summary>
        private void DrawLine()
        {
            try
            {
                #region
                // Style values come from the "LineProperty" profile section. If any lookup or the
                // width parse throws, the catch skips the remaining style settings, but the points
                // below are still plotted.
                Color color = Color.FromName(iProfile.CreateInstance().GetValue("LineProperty", "LineColor"));
                float width = float.Parse(iProfile.CreateInstance().GetValue("LineProperty", "LineWidth"));
                string MarkStyle = iProfile.CreateInstance().GetValue("LineProperty", "LineMark");
                // The flags are true only when the stored text is exactly "True".
                bool Visible = iProfile.CreateInstance().GetValue("LineProperty", "ShowLine") == "True";
                bool ShowName = iProfile.CreateInstance().GetValue("LineProperty", "ShowName") == "True";
                bool ShowPointCoordinate = iProfile.CreateInstance().GetValue("LineProperty", "ShowCoordinates") == "True";
                chart.Lines["PressureLine"].Pen.Color = color;
                chart.Lines["PressureLine"].Pen.Width = width;
                // Any mark name other than the four listed, including an empty one, gives no
                // marker.
                switch (MarkStyle)
                {
                    case "Circle":
                        chart.Lines["PressureLine"].MarkStyle = LineMarkingStyle.Circle;
                        break;
                    case "Rectangle":
                        chart.Lines["PressureLine"].MarkStyle = LineMarkingStyle.Rectangle;
                        break;
                    case "SolidCircle":
                        chart.Lines["PressureLine"].MarkStyle = LineMarkingStyle.SolidCircle;
                        break;
                    case "SolidRectangle":
                        chart.Lines["PressureLine"].MarkStyle = LineMarkingStyle.SolidRectangle;
                        break;
                    default:
                        chart.Lines["PressureLine"].MarkStyle = LineMarkingStyle.None;
                        break;
                }
                chart.Lines["PressureLine"].Visible = Visible;
                chart.Lines["PressureLine"].ShowName = ShowName;
                chart.Lines["PressureLine"].ShowPointCoordinate = ShowPointCoordinate;
                #endregion
            }
            catch
            {
            }
            PointF pointPressure = new PointF();
            for (int i = 0; i < lineChart.Count; i++)
            {
                // X is the sample index times the point's interval, so samples are placed as if
                // evenly spaced from the segment start. With interval 5, points go at 0, 5, 10.
                // The label reads like "12.5 kPa(23℃)".
                pointPressure.X = i * lineChart.Points[i].Interval;
                pointPressure.Y = lineChart.Points[i].Pressure;
                chart.AppendPoints("PressureLine", pointPressure.X, pointPressure.Y, string.Format("{0} {1}({2}℃)", pointPressure.Y, lineChart.Unit, lineChart.Points[i].Temperature));
            }
            // FullScreen fits the view to the newly appended points before repainting.
            chart.FullScreen();
            chart.Refresh();
        }

        /// <summary>
        /// 绘制折线图
        /// </summary>
        private void DrawLineChart()
        {
            ThreadStart threadStart = null;
            PointF pointPressure = new PointF();
            for (int i = 0; i < lineChart.Count; i++)
            {
                pointPressure.X = i * lineChart.Points[i].Interval;
                pointPressure.Y = lineChart.Points[i].Pressure;
                if (threadStart == null)
                {
                    // The delegate is built once. It captures i and pointPressure, and Invoke runs
                    // it synchronously, so each call appends the values of the current iteration.
                    threadStart = new ThreadStart(() =>
                    {
                        chart.AppendPoints("PressureLine", pointPressure.X, pointPressure.Y, string.Format("{0} {1}({2}℃)", pointPressure.Y, lineChart.Unit, lineChart.Points[i].Temperature));
                        chart.FullScreen();
                        chart.Refresh();
                    });
                }
                this.Invoke(threadStart);
            }
            // After all points are appended, the view is reset to the origin with the scales kept.
            RefreshChart();
        }

        private void WinformChart_Load(object sender, EventArgs e)
        {
            // The handler is attached before DataSource is set, so the selection that binding
            // makes reaches it and the first segment is drawn.
            this.cbTime.SelectedIndexChanged += new EventHandler(cbTime_SelectedIndexChanged);
            this.cbTime.DataSource = lineDataList;
        }

        private void WinformChart_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview lets the form see the key even while a child control has
            // focus.
            if (e.KeyChar == (char)Keys.Escape)
            {
                this.Close();
            }
        }

        #region 导出数据
        /// <summary>
        /// Exports only the displayed segment. The sheet is named from the selected index (for
        /// example "LogData2") and gets the segment's points plus a chart snapshot.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = Properties.Resources.ExportData;
                saveFileDialog.Filter = "Excel|*.xls";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                Excel excel = new Excel();
                HSSFWorkbook workbook = new HSSFWorkbook();
                Bitmap bmp = chart.SnapShot();
                string sheetName = string.Format("LogData{0}", cbTime.SelectedIndex);
                excel.ExportExcel(workbook, sheetName, lineChart.Points, bmp, "℃");
                excel.WriteToExcel(saveFileDialog.FileName, workbook);
                if (System.Windows.Forms.MessageBox.Show(Properties.Resources.ExportDataSucceed + "\r\n" + Properties.Resources.OpenFile, Properties.Resources.Message, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Opens the saved file through the shell with whatever program is associated
                    // with .xls.
                    Process.Start(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // Any failure while exporting, writing or opening the file is shown as an error
                // box instead of propagating.
                System.Windows.Forms.MessageBox.Show(ex.Message, Properties.Resources.ErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btnExportAll_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = Properties.Resources.ExportData;
                saveFileDialog.Filter = "Excel|*.xls";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                Excel excel = new Excel();
                HSSFWorkbook workbook = new HSSFWorkbook();
                // Setting SelectedIndex raises the selection handler, which redraws the chart and
                // updates lineChart before the snapshot. The thread then waits one second before
                // taking it. All segments go into one workbook as sheets LogData0 to LogDataN-1.
                for (int selector = 0; selector < cbTime.Items.Count; selector++)
                {
                    cbTime.SelectedIndex = selector;
                    Thread.Sleep(1000);
                    Bitmap bmp = chart.SnapShot();
                    string sheetName = string.Format("LogData{0}", cbTime.SelectedIndex);
                    excel.ExportExcel(workbook, sheetName, lineChart.Points, bmp, "℃");
                }
                // The file is written once, after every sheet has been added.
                excel.WriteToExcel(saveFileDialog.FileName, workbook);
                if (System.Windows.Forms.MessageBox.Show(Properties.Resources.ExportDataSucceed + "\r\n" + Properties.Resources.OpenFile, Properties.Resources.Message, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    Process.Start(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, Properties.Resources.ErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 定义变量
        /// <summary>
        /// Starts as an empty segment and is replaced by each combo box selection.
        /// </summary>
        private LineChartData lineChart = new LineChartData();
        /// <summary>
        /// Filled by BindPressureData and used as cbTime's data source.
        /// </summary>
        private List<LineChartData> lineDataList;
        private List<PressureData> pointsList;
        #endregion
    }
}
