/*
 * Splits a list of pressure readings into time segments and shows one segment at a time as a line
 * on a DynamicDataDisplay plotter. The user picks the segment in cbLines, and the segment can be
 * exported to an Excel, PDF or CSV file. The constructor clears a temporary folder, stores its
 * inputs and builds lineDataList through BindPressureData. Window_Loaded then creates the plot
 * source and binds cbLines. Each selection runs cbLines_SelectionChanged, which stores the chosen
 * segment in lineChart, redraws it and rescales the Y axis. The export methods read lineChart, so
 * exporting every segment works by changing the selection and then reading that shared field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using MeterERP;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using System.Windows.Media.Effects;
using NPOI.HSSF.UserModel;
using System.Globalization;
using ZigBeeDemo;

namespace ZigBeeDemo
{
    /// <summary>
    /// ChartPreview.xaml 的交互逻辑
    /// </summary>
    public partial class ChartPreview : Window, INotifyPropertyChanged
    {

        /// <summary>
        /// Leaves node, pointsList and lineDataList null. Window_Loaded then binds a null
        /// ItemsSource and nothing is drawn.
        /// </summary>
        public ChartPreview()
        {
            InitializeComponent();
        }
        public ChartPreview(List<PressureData> pointList, string currentTemperatureUnit, Node nodeDevice, List<int> devideInfo)
        {
            InitializeComponent();
            // Set before DataContext, so the setter raises PropertyChanged while nothing is bound
            // yet. DataContext = this lets the XAML bind to IsExportWithImage.
            IsExportWithImage = true;
            this.DataContext = this;
            // The folder sits under the user's Documents folder and is deleted with its contents.
            // Any IO failure is swallowed so the window still opens.
            try
            {
                //删除导出PDF、Image的临时文件夹
                string tempImages = String.Format("{0}\\Telveria Land Wireless\\tempImages\\", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                if (Directory.Exists(tempImages))
                    Directory.Delete(tempImages, true);
            }
            catch { }
            node = nodeDevice;
            pointsList = pointList;
            temperatureUnit = currentTemperatureUnit;
            // pointList and devideInfo must be non-null here, because BindPressureData reads
            // devideInfo.Count and indexes into pointList.
            BindPressureData(pointList, devideInfo);
        }

        #region Private
        /// <summary>
        /// 默认为true，ChartPreview一直有TSImage
        /// </summary>
        private bool _IsExportWithImage;
        /// <summary>
        /// The export methods read this to choose the Excel overload that embeds the plot
        /// screenshot in each sheet.
        /// </summary>
        public bool IsExportWithImage
        {
            get
            {
                return _IsExportWithImage;
            }
            set
            {
                _IsExportWithImage = value;

                // The event is raised only when a handler is attached, and it fires on every set,
                // even if the value did not change.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsExportWithImage"));
                }
            }
        }
        /// <summary>
        /// The segment currently selected in cbLines. It starts as an empty instance and is
        /// replaced on each selection; the export methods read its Points.
        /// </summary>
        private LineChartData lineChart = new LineChartData();
        /// <summary>
        /// Created in Window_Loaded. cbLines_SelectionChanged clears and refills it, and that
        /// redraws the line.
        /// </summary>
        private ObservableDataSource<System.Windows.Point> source = null;
        private List<PressureData> pointsList = null;
        private Node node;
        /// <summary>
        /// One LineChartData per time segment, in order; Window_Loaded uses it as the ItemsSource
        /// of cbLines.
        /// </summary>
        private List<LineChartData> lineDataList;
        /// <summary>
        /// Passed to the Excel export together with each segment's points.
        /// </summary>
        private string temperatureUnit = String.Empty;

        #region BindMapPoint
        /// <summary>
        /// 数据按时间分段，重组
        /// </summary>
        /// <param name="pressureList"></param>
        /// <param name="devideInfo">时间分段点集合</param>
        private void BindPressureData(List<PressureData> pressureList, List<int> devideInfo)
        {
            // Each entry of devideInfo is the start index of a segment after the first. Example:
            // 10 points with devideInfo {3,7} gives the ranges 0..2 and 3..6 (from i=0) and 7..9
            // (from the last i), so three segments.
            lineDataList = new List<LineChartData>();
            List<List<PressureData>> totalList = new List<List<PressureData>>();
            if (devideInfo.Count == 0)
            {
                try
                {
                    // The whole list is added as the single segment, not a copy, so the trimming
                    // below can change the caller's list.
                    totalList.Add(pressureList);
                }
                catch { MessageBox.Show("ERROR:devideInfo.Count == 0"); }
            }
            else if (devideInfo.Count == 1)
            {
                try
                {
                    // With a single split index, for example 4 in a 10-point list, the segments
                    // are 0..3 and 4..9.
                    totalList.Add(GroupByIndex(pressureList, 0, devideInfo[0] - 1));
                    totalList.Add(GroupByIndex(pressureList, devideInfo[0], pressureList.Count - 1));
                }
                catch { MessageBox.Show("ERROR:devideInfo.Count == 1"); }
            }
            else
            {
                for (int i = 0; i < devideInfo.Count; i++)
                {
                    // Each iteration has its own try, so a failing range shows a message box and
                    // the loop goes on to the next split index.
                    try
                    {
                        if (i == 0)
                        {
                            totalList.Add(GroupByIndex(pressureList, 0, devideInfo[i] - 1));
                            totalList.Add(GroupByIndex(pressureList, devideInfo[i], devideInfo[i + 1] - 1));
                        }
                        else if (i < devideInfo.Count - 1)
                        {
                            totalList.Add(GroupByIndex(pressureList, devideInfo[i], devideInfo[i + 1] - 1));
                        }
                        else if (i == devideInfo.Count - 1)
                        {
                            totalList.Add(GroupByIndex(pressureList, devideInfo[i], pressureList.Count - 1));
                        }
                    }
                    catch { MessageBox.Show("ERROR:devideInfo.Count >1"); }
                }
            }
            //偏差Test时，对0值数据进行处理，
            if (EBDemo.ucSlave.IsEnterTolerenceState)
            {
                // In tolerance mode each segment is cut before its first point with zero pressure,
                // zero OriTValue and the first unit in Data.Item.units. The removal happens in
                // place, so the cut points also disappear from totalList and from the chart.
                List<List<PressureData>> okList = new List<List<PressureData>>();
                for (int i = 0; i < totalList.Count; i++)
                {
                    List<PressureData> item = totalList[i];
                    string justMPaUnit = ZigBeeDemo.Data.Item.units[0];
                    PressureData zeroPressure = item.Find(t => t.Pressure == 0 && t.OriTValue == 0 && t.Unit == justMPaUnit);
                    if (zeroPressure != null)
                    {
                        int zeroIndex = item.IndexOf(zeroPressure);
                        // A zero at index 0 or 1 leaves the segment untouched.
                        if (zeroIndex <= 1)
                            okList.Add(item);
                        else
                        {
                            // Removes everything from zeroIndex-1 to the end. Example: a zero at
                            // index 5 in an 8-point segment removes indices 4..7 and keeps points
                            // 0..3.
                            while (item.Count > zeroIndex - 1)
                            {
                                item.RemoveAt(zeroIndex - 1);
                            }
                        }
                    }
                }
            }

            // Builds one chart line per segment. The first point sets TimeStart, Unit and
            // Interval, and TimeEnd keeps being overwritten until it holds the last point's time.
            // An empty segment still gives a line, with Count 0.
            foreach (List<PressureData> item in totalList)
            {
                LineChartData line = new LineChartData();
                for (int j = 0; j < item.Count; j++)
                {
                    if (line.Count == 0)
                    {
                        line.TimeStart = item[j].DateTime;
                        line.Unit = item[j].Unit;
                        line.Interval = item[j].Interval;
                    }
                    line.TimeEnd = item[j].DateTime;
                    line.Points.Add(item[j]);
                    line.Count++;
                }
                lineDataList.Add(line);
            }
        }

        /// <summary>
        /// Returns the inclusive range startI..endI. An endI at or past the last index is clamped
        /// to the end; for example, 10 points with startI 7 and endI 20 give 7..9. If startI is
        /// larger than endI the result is empty. An index that is out of range throws inside the
        /// try and is silently skipped.
        /// </summary>
        public List<PressureData> GroupByIndex(List<PressureData> pressureList, int startI, int endI)
        {
            List<PressureData> pList = new List<PressureData>();
            if (endI >= pressureList.Count - 1)
            {
                for (int t = startI; t <= pressureList.Count - 1; t++)
                {
                    try
                    {
                        pList.Add(pressureList[t]);
                    }
                    catch (Exception ex) { }
                }
            }
            else
            {
                for (int t = startI; t <= endI; t++)
                {
                    try
                    {
                        pList.Add(pressureList[t]);
                    }
                    catch (Exception ex) { }
                }
            }
            return pList;
        }
        #endregion
        #endregion

        #region Export Log To Excel
        public string languageSelect
        {
            get { return iProfile.GetValue("Langs", "Culture", GlobalParameters.ProfileFilePath); }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // Runs on its own thread so the per-segment Invoke and Sleep loop does not freeze the
            // window. The UI culture is copied from the profile so resource strings match the
            // chosen language. The save dialog needs a single-threaded apartment.
            Thread thread = new Thread(AsynExportCertificate);
            thread.SetApartmentState(ApartmentState.STA);
            thread.CurrentUICulture = new CultureInfo(languageSelect);   //设置窗体语言
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Has the same save flow as btnExport_Click, but writes every segment. Each segment is
        /// selected through the dispatcher before lineChart is read.
        /// </summary>
        private void AsynExportCertificate()
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Title = Properties.Resources.ExportData;
                string path = iProfile.GetValue("Globalization", "DefaultDirectory", GlobalParameters.ProfileFilePath); //校准证书默认保存路径
                if (Directory.Exists(path))
                {
                    saveFileDialog.InitialDirectory = path;
                }
                // Excel and PDF both take the workbook path below. The chosen file name, including
                // its extension, is handed to ExcelToPDF.WriteToExcelOrPDF.
                saveFileDialog.Filter = @"Excel|*.xls|*.pdf|*.pdf|CSV|*.csv";
                // The default name is the gauge name stored in the profile under the node's
                // UniqueAddress, or the address itself when no name is stored, followed by a
                // yyyyMMddHHmmss timestamp.
                string currentFileName = iProfile.GetValue("GaugeName", node.UniqueAddress, GlobalParameters.ProfileFilePath);
                if (string.IsNullOrEmpty(currentFileName))
                {
                    if (node != null)
                        currentFileName = node.UniqueAddress;
                }
                saveFileDialog.FileName = String.Format("{0}_{1}", currentFileName, DateTime.Now.ToString("yyyyMMddHHmmss"));//默认文件名称
                bool? result = saveFileDialog.ShowDialog();
                // A cancelled or closed dialog returns without writing anything or showing a
                // message.
                if (!result.HasValue || !result.Value) return;
                if (Path.GetExtension(saveFileDialog.FileName).Equals(".pdf"))
                {
                    // PDF output is checked for Office components first; if the check fails,
                    // export stops silently.
                    if (!OfficeHelper.CheckOfficeComponents(true, true))
                        return;
                }
                if (Path.GetExtension(saveFileDialog.FileName).Equals(".csv"))
                {
                    List<PressureData> newDataChart = new List<PressureData>();
                    for (int index = 0; index < cbLines.Items.Count; index++)
                    {
                        // Dispatcher.Invoke waits until the UI thread has set SelectedIndex. That
                        // runs cbLines_SelectionChanged, which replaces lineChart before it is
                        // read below.
                        this.Dispatcher.Invoke(new ThreadStart(delegate () { cbLines.SelectedIndex = index; }), null);
                        Thread.Sleep(100);

                        // Segments are appended in combo-box order, so the CSV holds all of them
                        // one after another.
                        newDataChart.AddMany(lineChart.Points);
                        // The file is written only once, after the last segment has been appended.
                        if (index == cbLines.Items.Count - 1)
                        {
                            //List变string方法二：
                            string currentInfoListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator; //获取当前区域的列表分隔符
                            // One row per point. Fields are joined with the current culture's list
                            // separator, for example a comma or a semicolon, so spreadsheet
                            // programs in that locale split the columns. Numbers are formatted by
                            // the current culture.
                            var joint = newDataChart.Select(item => { return item.DateTime.ToString("MM/dd/yyyy HH:mm:ss") + currentInfoListSeparator + item.Pressure + currentInfoListSeparator + item.Unit + currentInfoListSeparator + item.Temperature + currentInfoListSeparator + item.Interval; });
                            String temperatureformat = "℃";
                            string datahead = "Datetime" + currentInfoListSeparator + "Pressure" + currentInfoListSeparator + "Unit" + currentInfoListSeparator + "Temperature(" + temperatureformat + ")" + currentInfoListSeparator + "Interval(s)" + "\r\n";
                            // Encoding.UTF8 writes a byte-order mark at the start of the file.
                            File.WriteAllText(saveFileDialog.FileName, datahead + String.Join("\r\n", joint.ToArray()), Encoding.UTF8);
                        }
                    }
                }
                else
                {
                    // Each segment becomes its own sheet, named LogData0, LogData1 and so on after
                    // its index in the combo box.
                    Excel excel = new Excel();
                    HSSFWorkbook workbook = new HSSFWorkbook();
                    for (int index = 0; index < cbLines.Items.Count; index++)
                    {
                        this.Dispatcher.Invoke(new ThreadStart(delegate () { cbLines.SelectedIndex = index; }), null);
                        Thread.Sleep(100);
                        System.Drawing.Bitmap snapShot = null;
                        // The screenshot is taken on the UI thread through Invoke because the
                        // plotter belongs to that thread; the bitmap is disposed once its sheet is
                        // written.
                        this.Dispatcher.Invoke(new ThreadStart(delegate () { snapShot = GetScreenSot(); }), null);
                        string shtName = String.Format("LogData{0}", index);
                        if (IsExportWithImage)
                            excel.ExportExcel(workbook, shtName, lineChart.Points, snapShot, temperatureUnit);
                        else
                        {
                            excel.ExportExcel(workbook, shtName, lineChart.Points, temperatureUnit);
                        }
                        snapShot.Dispose();
                    }
                    if (node != null)
                        excel.ExportExcel(workbook, node, currentFileName);
                    ExcelToPDF.WriteToExcelOrPDF(workbook, saveFileDialog.FileName);
                }
                if (MessageBox.Show(Properties.Resources.ExportDataSucceed + "\r\n" + Properties.Resources.OpenFile, Properties.Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    System.Diagnostics.Process.Start(saveFileDialog.FileName);
            }
            catch (Exception ex)
            {
                // Any failure, including one from the dialog, file IO or the workbook, is logged
                // and shown. The message box is shown from this worker thread.
                ErrorLog.Exception(ex);
                MessageBox.Show(ex.Message, Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Exports only the segment currently selected. It runs on the UI thread, so lineChart and
        /// the plotter can be read directly.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Title = Properties.Resources.ExportData;
                string path = iProfile.GetValue("Globalization", "DefaultDirectory", GlobalParameters.ProfileFilePath); //校准证书默认保存路径
                if (Directory.Exists(path))
                {
                    saveFileDialog.InitialDirectory = path;
                }
                saveFileDialog.Filter = @"Excel|*.xls|*.pdf|*.pdf|CSV|*.csv";
                string currentFileName = iProfile.GetValue("GaugeName", node.UniqueAddress, GlobalParameters.ProfileFilePath);
                if (string.IsNullOrEmpty(currentFileName))
                {
                    if (node != null)
                        currentFileName = node.UniqueAddress;
                }
                saveFileDialog.FileName = String.Format("{0}_{1}", currentFileName, DateTime.Now.ToString("yyyyMMddHHmmss"));//默认文件名称
                bool? result = saveFileDialog.ShowDialog();
                if (!result.HasValue || !result.Value) return;
                if (Path.GetExtension(saveFileDialog.FileName).Equals(".csv"))
                {
                    //List变string方法二：
                    string currentInfoListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator; //获取当前区域的列表分隔符
                    var joint = lineChart.Points.Select(item => { return item.DateTime.ToString("MM/dd/yyyy HH:mm:ss") + currentInfoListSeparator + item.Pressure + currentInfoListSeparator + item.Unit + currentInfoListSeparator + item.Temperature + currentInfoListSeparator + item.Interval; });
                    string temperatureformat = "℃";
                    string datahead = "Datetime" + currentInfoListSeparator + "Pressure" + currentInfoListSeparator + "Unit" + currentInfoListSeparator + "Temperature(" + temperatureformat + ")" + currentInfoListSeparator + "Interval(s)" + "\r\n";
                    File.WriteAllText(saveFileDialog.FileName, datahead + String.Join("\r\n", joint.ToArray()), Encoding.UTF8);
                }
                else
                {
                    if (Path.GetExtension(saveFileDialog.FileName).Equals(".pdf"))
                    {
                        if (!OfficeHelper.CheckOfficeComponents(true, true))
                            return;
                    }
                    Excel excel = new Excel();
                    HSSFWorkbook workbook = new HSSFWorkbook();

                    System.Drawing.Bitmap snapShot = GetScreenSot();
                    // The sheet name uses the selected index, so a single export of the third
                    // segment produces LogData2.
                    string shtName = String.Format("LogData{0}", cbLines.SelectedIndex);
                    if (IsExportWithImage)
                        excel.ExportExcel(workbook, shtName, lineChart.Points, snapShot, temperatureUnit);
                    else
                    {
                        excel.ExportExcel(workbook, shtName, lineChart.Points, temperatureUnit);
                    }
                    snapShot.Dispose();
                    if (node != null)
                        excel.ExportExcel(workbook, node, currentFileName);
                    ExcelToPDF.WriteToExcelOrPDF(workbook, saveFileDialog.FileName);
                }
                if (MessageBox.Show(Properties.Resources.ExportDataSucceed + "\r\n" + Properties.Resources.OpenFile, Properties.Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    System.Diagnostics.Process.Start(saveFileDialog.FileName);

            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(ex.Message, Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Copies a screenshot of the plotter into a GDI+ bitmap that the caller must dispose.
        /// </summary>
        public System.Drawing.Bitmap GetScreenSot()
        {
            // Applies pending layout so the screenshot shows the line that was just redrawn.
            this.UpdateLayout();
            BitmapSource bmp = plotter.CreateScreenshot();
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bmp.PixelWidth, bmp.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole image; the buffer size is height times stride of
            // the locked bitmap.
            bmp.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }
        #endregion

        #region Control Events
        private void cbLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Redraws the selected segment. Points are converted to axis coordinates, the min
                // and max Y values are tracked, and the visible Y range is then widened around the
                // data.
                lineChart = cbLines.SelectedItem as LineChartData;
                // Both start as NaN so the first converted point sets them; if every conversion
                // fails, they stay NaN.
                double maxPressure = double.NaN;
                double minPressure = double.NaN;
                List<Point> pointList = new List<Point>();
                for (int i = 0; i < lineChart.Points.Count; i++)
                {
                    // A point that fails to convert is logged and left out of the line; the other
                    // points are still drawn.
                    try
                    {
                        double x = horDateTimeAxis.ConvertToDouble(lineChart.Points[i].DateTime);
                        double y = verAxis.ConvertToDouble(lineChart.Points[i].Pressure);

                        Point point = new Point(x, y);
                        pointList.Add(point);

                        if (double.IsNaN(maxPressure) || (maxPressure < y))
                        {
                            maxPressure = y;
                        }
                        if (double.IsNaN(minPressure) || (minPressure > y))
                        {
                            minPressure = y;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.Exception(ex);
                    }
                }
                //清空图表
                source.Collection.Clear();
                // source must already exist, which Window_Loaded ensures by creating it before it
                // sets any selection.
                source.AppendMany(pointList);
                plotter.FitToView();
                if (lineChart.Points.Count > 0)
                {
                    string unit = lineChart.Points[0].Unit;
                    // For an unknown unit (-1) the view stays as FitToView left it.
                    if (UnitCollection.GetUnitIndex(unit) != -1)
                    {
                        // The node's range limits are converted into the segment's unit, so the
                        // span and the data share one scale.
                        double upN = UnitCollection.Convert(node._range.Up, node._range.Unit, unit);
                        double downN = UnitCollection.Convert(node._range.Down, node._range.Unit, unit);
                        // count is the number of digits in the integer span, and ex =
                        // 0.1^(5-count) is the step size. Example: a 0..1000 range gives count 4
                        // and ex 0.1, and tempCount is about 100 steps, which is 1% of the span.
                        int count = ((int)(upN - downN)).ToString().Length;//设备Range Up值集合Length
                        double ex = Math.Pow(0.1, 5 - count);
                        int tempCount = (int)((upN - downN) * 0.01 / ex);
                        Rect newRect = plotter.Visible;
                        int tempRecord = (int)(((maxPressure - minPressure)) / ex);//新增压力数据集上下点相差diff
                        // The data spread in steps is rounded down to a multiple of tempCount,
                        // then one more tempCount is added and 20% on top. Example: min 500 and
                        // max 520 give tempRecord 200, then (200/100*100+100)*1.2 = 360 steps.
                        int tempActual = (int)((tempRecord / tempCount * tempCount + tempCount) * 1.2);//需要显示的整体diff，后增各10%
                        // The extra steps are split evenly above and below. In the example the
                        // bottom is 500 - 80*0.1 = 492, the height is 36, and so the view shows
                        // 492..528.
                        newRect.Y = (minPressure - ((tempActual - tempRecord) / 2) * ex);//显示起始y
                        newRect.Height = tempActual * ex;
                        plotter.Visible = newRect;
                    }
                }

                //显示数据
                vaTitle.Content = lineChart.Unit;
                txtUnit.Text = lineChart.Unit;
                txtInterval.Text = lineChart.Interval.ToString();
                txtCount.Text = lineChart.Count.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
            }
        }

        /// <summary>
        /// Sets up the plot source and the combo box once the window has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Title = Properties.Resources.ChartView_Title;
                source = new ObservableDataSource<Point>();
                // Identity mapping, because the points are already converted to axis coordinates
                // in cbLines_SelectionChanged.
                source.SetXYMapping(P => P);
                plotter.AddLineGraph(source, 2, "Pressure");
                plotter.Legend.LegendLeft = 10;
                // The handler is attached before ItemsSource and SelectedIndex are set, so
                // selecting index 0 draws the first segment when the window opens.
                cbLines.SelectionChanged += new SelectionChangedEventHandler(cbLines_SelectionChanged);
                cbLines.ItemsSource = lineDataList;
                if (cbLines.Items.Count > 0)
                {
                    cbLines.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
            }
        }
        #endregion

        #region INotifyPropertyChanged 成员
        /// <summary>
        /// Raised by the IsExportWithImage setter so that XAML bindings pick up the new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private void btnChangeTime_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
