/*
 * Shows one gauge node as a tile and runs the actions offered on it. Pressure, unit, temperature,
 * signal and battery come from bindings to the DataContext, and dependency-property callbacks turn
 * them into bars and text. The context menu renames the gauge, syncs its clock, sets a unit
 * coefficient or refresh rate, and exports or charts the rows in ListBox1. A log download starts
 * in Export_MouseLeftButtonDown, runs AsynExport on a worker thread, which calls Export to stop
 * logging, fetch and reassemble packages and cut them into records, then shows ChartPreview
 * through the Dispatcher. logTemperatureUnit, ItemsDevideInfo and
 * GlobalParameters.IsUploadThreadRunning link the download to the other handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using ZigBeeDemo;
using ZigBeeDemo.Data;
using ZigBeeDemo.Data.Entity;
using ZigBeeDemo.Extensions;
using ZigBeeDemo.Properties;

namespace EBDemo
{
    public partial class ucSlave : UserControl
    {
        /// <summary>
        /// 判断是否启用容差状态
        /// </summary>
        public static bool IsEnterTolerenceState
        {
            get {
                string path = System.Windows.Forms.Application.StartupPath;
                // The profile file is read again on every access, so each use inside Export sees
                // the current setting rather than a cached one. When it is true, a package piece
                // of the wrong length is zero-padded or cut and kept instead of being dropped.
                string file = iProfile.GetValue("Comunicate", "IsEnterIgnoringState", GlobalParameters.ProfileFilePath);
                // Only the exact text "1" turns the mode on; any other stored value, including an
                // empty one, gives false.
                if (file.Equals("1"))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 判断是否记录原始数据
        /// </summary>
        public static bool IsNoteOriData
        {
            get {
                string path = System.Windows.Forms.Application.StartupPath;
                // Read on each access like the property above. Export checks it once per download
                // and, when it is "1", appends the package count and the module's MAC and address
                // to GlobalParameters.OriDataFilePath before fetching data.
                string file = iProfile.GetValue("LogOriData", "LogOriData", GlobalParameters.ProfileFilePath);
                if (file.Equals("1"))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Callback given by the owner through the two-argument constructor;
        /// SelectDevice_MouseLeftButtonDown hands it the bound module. It stays null with the
        /// parameterless constructor, and the click handler then does nothing.
        /// </summary>
        ModuleActive _selectHandle;
        /// <summary>
        /// Defaults to 100 and is fed by the WirelessSignalStrength binding set in
        /// UserControl_Initialized; every change goes through the static callback to
        /// UpdateWirelessSignalStrength.
        /// </summary>
        public static readonly DependencyProperty WirelessSignalStrengthProperty = DependencyProperty.Register("WirelessSignalStrength", typeof(int), typeof(ucSlave), new PropertyMetadata(100, WirelessSignalStrengthPropertyChanged));
        private static void WirelessSignalStrengthPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with ucSlave as owner, so the sender here is always a
            // ucSlave and the cast holds.
            ucSlave custom = (ucSlave)sender;
            custom.UpdateWirelessSignalStrength((int)e.NewValue);
        }
        private void UpdateWirelessSignalStrength(int value)
        {
            // Each arc has its own threshold and the thresholds rise, so arcs appear in order. For
            // example -70 is above -86, -81 and -74 but not -60, so three arcs show and Arc_100
            // stays hidden.
            Arc_25.Visibility = value > -86 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            Arc_50.Visibility = value > -81 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            Arc_75.Visibility = value > -74 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            Arc_100.Visibility = value > -60 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            // The percentage maps the range -86..-60 onto 0..100 after clamping. For -70: (-70 +
            // 86) / 26.0 * 100 = 61.5, which rounds to 62%. Values of -90 and -50 clamp to 0% and
            // 100%.
            int newValue = value;
            if (newValue < -86) newValue = -86;
            if (newValue > -60) newValue = -60;
            tbWirelessSignalStrength.Text = Math.Round(((newValue + 86) / 26.0 * 100), 0) + "%";
        }
        public int WirelessSignalStrength
        {
            get { return (int)GetValue(WirelessSignalStrengthProperty); }
            set { SetValue(WirelessSignalStrengthProperty, value); }
        }
        public static readonly DependencyProperty BatteryEnergyProperty = DependencyProperty.Register("BatteryEnergy", typeof(int), typeof(ucSlave), new PropertyMetadata(100, BatteryEnergyPropertyChanged));
        private static void BatteryEnergyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucSlave custom = (ucSlave)sender;
            custom.UpdateBatteryEnergy((int)e.NewValue);
        }
        private void UpdateBatteryEnergy(int value)
        {
            // The first bar uses >= 5 while the others use strict >, so 5 shows one bar and 25
            // still shows one. A value of 30 shows two bars, 60 three, and 95 all four.
            Rectangle_25.Visibility = value >= 5 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            Rectangle_50.Visibility = value > 25 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            Rectangle_75.Visibility = value > 50 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            Rectangle_100.Visibility = value > 90 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            // The label shows the value unchanged, with no clamping, so a value above 100 shows as
            // such while the bars stop at four.
            tbBattery.Text = value + "%";
        }
        public int BatteryEnergy
        {
            get { return (int)GetValue(BatteryEnergyProperty); }
            set { SetValue(BatteryEnergyProperty, value); }
        }
        /// <summary>
        /// The NaN default means no reading yet; the callback then shows "--.-" instead of a
        /// number.
        /// </summary>
        public static readonly DependencyProperty TemperatureProperty = DependencyProperty.Register("Temperature", typeof(double), typeof(ucSlave), new PropertyMetadata(double.NaN, TemperaturePropertyChanged));
        /// <summary>
        /// Each tile keeps its own last temperature and unit, which its unit change re-displays.
        /// </summary>
        private double currentTemperature = double.NaN;
        /// <summary>
        /// Symbol of the unit picked in cbTemperatureUnit. AsynExport copies it into
        /// logTemperatureUnit when a download finishes, so downloaded rows use the unit that is
        /// active at that moment.
        /// </summary>
        private string currentTemperatureUnit = "℃";
        /// <summary>
        /// The unit that the last downloaded temperatures were converted to.
        /// </summary>
        private string logTemperatureUnit = "℃";
        private static void TemperaturePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucSlave custom = (ucSlave)sender;
            double value = (double)e.NewValue;
            // The raw value is kept so cbTemperatureUnit_SelectionChanged can re-display it in
            // another unit without a new reading.
            custom.currentTemperature = value;
            if (double.IsNaN(value)) custom.tbTemperature.Text = "--.-";
            else
            {
                // Index 0 shows the value as received, index 1 applies F = C * 9 / 5 + 32 (25
                // gives 77.0), and index 2 adds 273.15. Any other index falls back to the
                // unchanged value.
                switch (custom.cbTemperatureUnit.SelectedIndex)
                {
                    case 0: custom.tbTemperature.Text = value.ToString("F1"); break;
                    case 1: custom.tbTemperature.Text = (value * 9 / 5 + 32).ToString("F1"); break;
                    case 2: custom.tbTemperature.Text = (value + 273.15).ToString("F1"); break;
                    default: custom.tbTemperature.Text = value.ToString("F1"); break;
                }
            }
        }
        /// <summary>
        /// Device link used for every command the tile sends: log info, unit coefficient, time
        /// sync, range and log download. It is only set by the two-argument constructor.
        /// </summary>
        ZigBeeDevice _device;
        /// <summary>
        /// When true, Export reads its raw data from a local text file instead of the device and
        /// clears the module's MAC and address and the package count before parsing.
        /// </summary>
        public bool IsDetectUploadMode = false;//为了检测上传数据标识
        public ucSlave()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Keeps the device and the selection callback for the menu handlers; the parameterless
        /// constructor leaves both null.
        /// </summary>
        public ucSlave(ZigBeeDevice device, ModuleActive selectHandle)
        {
            InitializeComponent();
            _device = device;
            _selectHandle = selectHandle;
        }
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // These bindings name no Source, so they resolve against the DataContext. The bound
            // object must expose Pressure, Unit, Temperature, WirelessSignalStrength and
            // BatteryEnergy for the tile to fill.
            Binding binding = new Binding("Pressure");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            tbPressure.SetBinding(TextBlock.TextProperty, binding);

            binding = new Binding("Unit");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            tbPressureUnit.SetBinding(TextBlock.TextProperty, binding);

            // Temperature, signal and battery bind to the control's own dependency properties
            // rather than to text blocks, so their change callbacks can format and convert each
            // new value.
            binding = new Binding("Temperature");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(TemperatureProperty, binding);

            binding = new Binding("WirelessSignalStrength");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(WirelessSignalStrengthProperty, binding);

            binding = new Binding("BatteryEnergy");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(BatteryEnergyProperty, binding);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The display name is stored in the profile's GaugeName section, keyed by the node's
            // UniqueAddress; with no stored name the address itself is shown. A DataContext that
            // is not a Node leaves the name untouched.
            Node node = this.DataContext as Node;
            if (node != null)
            {
                string profilePath = GlobalParameters.ProfileFilePath;
                string name = iProfile.GetValue("GaugeName", node.UniqueAddress, profilePath);
                runGaugeName.Text = string.IsNullOrEmpty(name) ? node.UniqueAddress : name;
            }
        }
        private void root_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // While a download thread runs, the context menu is suppressed so no second device
            // command starts in parallel. The flag is set in Export and cleared at the end of
            // AsynExport.
            if (GlobalParameters.IsUploadThreadRunning)
            {
                e.Handled = true;
            }
        }
        private void SelectDevice_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            IModule module = this.DataContext as IModule;
            if (module == null) return;

            // Hands the bound module to the owner's callback; nothing happens if there is no
            // module or no callback.
            if (_selectHandle != null) _selectHandle(module);
        }
        private void DataLog_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The log control is given the current module and device before RefreshLogInfo, so
                // it reads the log of this tile's node.
                log.Module = this.DataContext as IModule;
                log.Device = _device;
                log.RefreshLogInfo();
                log.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
            }
        }
        private void Export_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item stays disabled until AsynExport's finally block re-enables it on
                // the UI thread. The progress bar and labels are reset here so an earlier run's
                // values do not show.
                cmItemDataExport.IsEnabled = false;
                log.Visibility = Visibility.Hidden;
                tbPercent.Text = string.Empty;
                pbPercent.Value = pbPercent.Minimum;
                tbReading.Text = ZigBeeDemo.Properties.Resources.Reading;
                tbReading.Visibility = Visibility.Visible;
                tbPercent.Visibility = Visibility.Visible;
                pbPercent.Visibility = Visibility.Visible;
                //开启线程获取数据
                Thread thread = new Thread(new ParameterizedThreadStart(AsynExport));
                thread.IsBackground = true;
                thread.Name = "UploadLogData";
                // The DataContext is passed as the thread argument and cast to IModule inside
                // AsynExport. As a background thread it does not keep the process alive on exit.
                thread.Start(this.DataContext);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        private void cmCustomUnit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                IModule module = this.DataContext as IModule;
                if (module == null) return;
                // The current coefficient pre-fills the dialog; if the dialog does not return true
                // the method leaves before anything is sent to the device.
                string currentCoefficient = _device.GetUnitCoefficient(module);
                string coefficient = string.Empty;
                CustomUnit custom = new CustomUnit(currentCoefficient);
                bool? result = custom.ShowDialog();
                if (result == true)
                {
                    coefficient = custom.Coefficient;
                }
                else
                {
                    return;
                }
                // SetUnitCoefficient's boolean result picks the success or failure message;
                // exceptions are logged and shown by the catch below.
                if (_device.SetUnitCoefficient(module, coefficient))
                {
                    MessageBox.Show(ZigBeeDemo.Properties.Resources.CustomUnit_Succeed, ZigBeeDemo.Properties.Resources.Message, MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(ZigBeeDemo.Properties.Resources.CustomUnit_Failed, ZigBeeDemo.Properties.Resources.Message, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(ex.Message, ZigBeeDemo.Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void cmRefreshRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Node node = this.DataContext as Node;
                // Refresh-rate setup needs firmware 1.7 or later. Version 1.6 gets the "not
                // supported" message, while 1.7 or 2.0 opens the dialog.
                if ((node.VersionInfo.Major > 1) || ((node.VersionInfo.Major == 1) && (node.VersionInfo.Minor >= 7)))
                {
                    RefreshRate refreshRateDialog = new RefreshRate(node, _device);
                    refreshRateDialog.ShowDialog();
                    // The node's mode text is taken from the dialog's label after it closes,
                    // whatever the dialog result was.
                    node.RefreshRateMode = refreshRateDialog.lblCurrentRefreshRateMode.Content.ToString();
                }
                else
                {
                    MessageBox.Show(string.Format(ZigBeeDemo.Properties.Resources.Message_Version_NotSupport, node.VersionInfo.Text), ZigBeeDemo.Properties.Resources.Info, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(ex.Message, ZigBeeDemo.Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void SynTime_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                IModule module = this.DataContext as IModule;
                if (module == null) return;
                // The PC's local time is sent, and the call's boolean result chooses the message.
                if (_device.SyncDateTime(module, DateTime.Now))
                {
                    MessageBox.Show(ZigBeeDemo.Properties.Resources.SyncTime_Succeed, ZigBeeDemo.Properties.Resources.Message, MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(ZigBeeDemo.Properties.Resources.SyncTime_Failed, ZigBeeDemo.Properties.Resources.Message, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(ex.Message, ZigBeeDemo.Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Node node = this.DataContext as Node;
                // Rows come from ListBox1's ItemsSource; an empty or missing collection ends the
                // export silently.
                ObservableCollection<ZigBeeDemo.Data.Item> source = this.ListBox1.ItemsSource as ObservableCollection<ZigBeeDemo.Data.Item>;
                if (source == null || source.Count == 0) return;
                string currentInfoListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                // Each row is time, pressure, unit, temperature and interval, joined with the
                // culture's list separator. With "," a row reads
                // time,pressure,unit,temperature,interval, and with ";" the same fields are joined
                // by semicolons, which keeps CSV columns apart in that culture's spreadsheet
                // tools.
                var raw = source.Select(item => string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", currentInfoListSeparator, item.DateTime, item.Pressure, item.Unit, item.Temperature, item.Interval));
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Title = ZigBeeDemo.Properties.Resources.ExportData;
                // The saved default directory is used only if it still exists; otherwise the
                // dialog picks its own start folder.
                string dir = iProfile.GetValue("Globalization", "DefaultDirectory", GlobalParameters.ProfileFilePath);
                if (System.IO.Directory.Exists(dir))
                {
                    dialog.InitialDirectory = dir;
                }
                // Same name lookup as UserControl_Loaded; an empty stored name falls back to the
                // node's address.
                string name = iProfile.GetValue("GaugeName", node.UniqueAddress, GlobalParameters.ProfileFilePath);
                if (string.IsNullOrEmpty(name))
                {
                    if (node != null)
                    {
                        name = node.UniqueAddress;
                    }
                }
                // The file name gets a timestamp down to seconds, so repeated exports of the same
                // gauge get different default names.
                dialog.FileName = string.Format("{0}_{1}", name, DateTime.Now.ToString("yyyyMMddHHmmss"));
                // Three filter entries give FilterIndex 1 = CSV, 2 = xls, 3 = pdf; the switch
                // below relies on this order.
                dialog.Filter = "CSV|*.csv| Excel|*.xls|*.pdf|*.pdf";
                bool? result = dialog.ShowDialog();
                if (!result.HasValue || !result.Value) return;
                // The Office check runs only for a .pdf extension and ends the export if it fails.
                if (System.IO.Path.GetExtension(dialog.FileName).Equals(".pdf"))
                {
                    if (!OfficeHelper.CheckOfficeComponents(true, true)) return;
                }
                // The format follows the filter the user picked, not the extension typed in the
                // file name.
                switch (dialog.FilterIndex)
                {
                    case 1://.csv
                        // The temperature column header names logTemperatureUnit, the unit the
                        // rows were converted to when downloaded, not the unit selected now.
                        string header = string.Format("Datetime{0}Pressure{0}Unit{0}Temperature({1}){0}Interval(s)\r\n", currentInfoListSeparator, logTemperatureUnit);
                        File.WriteAllText(dialog.FileName, header + string.Join("\r\n", raw.ToArray()), Encoding.UTF8);
                        break;
                    case 2://.xls
                        Excel excel = new Excel();
                        excel.ExportExcel(dialog.FileName, raw.ToArray(), currentInfoListSeparator, logTemperatureUnit, node, name);
                        break;
                    case 3://.pdf
                        Excel excel2 = new Excel();
                        // PDF output first writes an xls with the same name next to the target,
                        // converts it, then deletes it after a short pause.
                        string path = System.IO.Path.ChangeExtension(dialog.FileName, "xls");
                        excel2.ExportExcel(path, raw.ToArray(), currentInfoListSeparator, logTemperatureUnit, node, name);
						ExcelToPDF.XLSConvertToPDF(path, dialog.FileName);
                        //延时
                        Thread.Sleep(100);
                        File.Delete(path);
                        break;
                }
                MessageBoxResult ret = MessageBox.Show(string.Format("{0}\r\n{1}", ZigBeeDemo.Properties.Resources.ExportDataSucceed, ZigBeeDemo.Properties.Resources.OpenFile), ZigBeeDemo.Properties.Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Opens the exported file with its associated program only when the user answers
                // Yes.
                if (ret == MessageBoxResult.Yes) System.Diagnostics.Process.Start(dialog.FileName);
            }
            catch (Exception ex)
            {
                ErrorLog.Exception(ex);
                MessageBox.Show(ex.Message, ZigBeeDemo.Properties.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        private void Chart_Click(object sender, RoutedEventArgs e)
        {
            List<PressureData> pointList = new List<PressureData>();
            for (int i = 0; i < this.ListBox1.Items.Count; i++)
            {
                ZigBeeDemo.Data.Item item = (ZigBeeDemo.Data.Item)ListBox1.Items[i];
                // Pressure and temperature are stored as text and parsed with the current culture,
                // so text that does not parse throws out of this handler.
                PressureData pressureData = new PressureData(item.DateTime, float.Parse(item.Pressure), item.Unit, float.Parse(item.Temperature), item.Interval, item.OriTValue);
                pointList.Add(pressureData);
            }
            // The chart gets the same unit and segment indexes that the last download produced.
            ChartPreview chartPreview = new ChartPreview(pointList, logTemperatureUnit, (this.DataContext as Node), this.ItemsDevideInfo);
            chartPreview.ShowDialog();
        }
        private void btnSetup_Click(object sender, RoutedEventArgs e)
        {
            // While a download runs the setup button does nothing; otherwise it opens the context
            // menu below the button.
            if (GlobalParameters.IsUploadThreadRunning)
            {

            }
            else
            {
                contextMenu1.PlacementTarget = this.btnSetup;
                contextMenu1.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                contextMenu1.IsOpen = true;
            }
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Node node = (this.DataContext as Node);
            string profilePath = GlobalParameters.ProfileFilePath;
            // Reads the current name to pre-fill the dialog; on OK the new text is written to the
            // profile and shown at once.
            string name = iProfile.GetValue("GaugeName", node.UniqueAddress, profilePath);
            GaugeName gaugeNameDialog = new GaugeName(name);
            bool? result = gaugeNameDialog.ShowDialog();
            if (result == true)
            {
                iProfile.SetValue("GaugeName", node.UniqueAddress, gaugeNameDialog.txtGaugeName.Text, profilePath);
                this.runGaugeName.Text = gaugeNameDialog.txtGaugeName.Text;
            }
        }
        private void cbTemperatureUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!double.IsNaN(currentTemperature))
            {
                // The index-to-unit mapping matches TemperaturePropertyChanged; besides updating
                // the text it records the unit symbol that the next download converts into.
                switch (this.cbTemperatureUnit.SelectedIndex)
                {
                    case 0:
                        currentTemperatureUnit = "℃";
                        this.tbTemperature.Text = currentTemperature.ToString("F1");
                        break;
                    case 1:
                        currentTemperatureUnit = "℉";
                        this.tbTemperature.Text = (currentTemperature * 9 / 5 + 32).ToString("F1");
                        break;
                    case 2:
                        currentTemperatureUnit = "K";
                        this.tbTemperature.Text = (currentTemperature + 273.15).ToString("F1");
                        break;
                    default:
                        currentTemperatureUnit = "℃";
                        this.tbTemperature.Text = currentTemperature.ToString("F1");
                        break;
                }
            }
        }
        private void Shield_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Always marks the event handled, so the context menu never opens over this element.
            e.Handled = true;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Starts the StoryboardHideData resource; FindResource throws if the resource is not
            // defined.
            Storyboard story = (Storyboard)this.FindResource("StoryboardHideData");
            story.Begin();
        }
        /// <summary>
        /// Indexes in the last download's rows where a new recording time starts. AsynExport
        /// rebuilds it and ChartPreview receives it from both AsynExport and Chart_Click.
        /// </summary>
        public List<int> ItemsDevideInfo = new List<int>();
        //异步上传
        private void AsynExport(object module)
        {
            bool ok = true;
            try
            {
                // The handler only feeds the progress bar during the package download. Removing it
                // in the finally keeps repeated exports from stacking handlers on the shared
                // device.
                _device.DataReceiveEvent += _device_DataReceiveEvent;
                List<ZigBeeDemo.Data.DataItem> items;
                try
                {
                    items = Export((IModule)module);
                }
                finally
                {
                    _device.DataReceiveEvent -= _device_DataReceiveEvent;
                }
                // Each DataItem is turned into an Item using the pressure range read here, and
                // only items marked Valid are kept.
                PressureRange range = _device.ReadRange((IModule)module);
                if (items == null) { ok = false; } else
                {
                    IEnumerable<ZigBeeDemo.Data.Item> fragment = items.Select(item => new ZigBeeDemo.Data.Item(item, range));
                    fragment = fragment.Where(t => t.Valid);
                    ZigBeeDemo.Data.Item[] gather = fragment.ToArray();
                    DateTime lastTime = gather[0].DateTime;
                    int totalInterval = 0;
                    double temperature = 0;
                    // The unit is frozen for this download, so the conversion, the CSV header and
                    // the chart all use the same unit even if the selection changes later.
                    logTemperatureUnit = currentTemperatureUnit;
                    // Segment indexes of an earlier download are dropped.
                    ItemsDevideInfo.Clear();
                    for (int i = 0; i < gather.Length; i++)
                    {
                        // Each record's temperature text is parsed and rewritten in the chosen
                        // unit. Text that fails to parse is left as it is, and for ℃ nothing
                        // changes.
                        switch (logTemperatureUnit)
                        {
                            case "℃":
                                break;
                            case "℉":
                                if (double.TryParse(gather[i].Temperature, out temperature))
                                {
                                    gather[i].Temperature = (temperature * 9 / 5 + 32).ToString("F1");
                                }
                                break;
                            case "K":
                                if (double.TryParse(gather[i].Temperature, out temperature))
                                {
                                    gather[i].Temperature = (temperature + 273.15).ToString("F1");
                                }
                                break;
                            default:
                                break;
                        }
                        // The first row starts the first segment and keeps its time, so index 0 is
                        // never added to ItemsDevideInfo.
                        if (i == 0) continue;
                        // Rows that share the segment's start time get the running sum of
                        // intervals added. Three rows stamped 10:00:00 with a 5 s interval become
                        // 10:00:00, 10:00:05 and 10:00:10. The flag on each row picks milliseconds
                        // or seconds.
                        if (gather[i].DateTime == lastTime)
                        {
                            totalInterval += gather[i].Interval;
                            if (gather[i].IsIntervalMillisecond)
                            {
                                gather[i].DateTime = gather[i].DateTime.AddMilliseconds(totalInterval);//毫秒
                            }
                            else
                            {
                                gather[i].DateTime = gather[i].DateTime.AddSeconds(totalInterval);//秒
                            }
                        }
                        else
                        {
                            // A different stamp starts a new segment: its index is recorded, the
                            // new stamp becomes the base and the interval sum restarts from zero.
                            ItemsDevideInfo.Add(i);
                            lastTime = gather[i].DateTime;
                            totalInterval = 0;
                        }
                    }
                    ObservableCollection<ZigBeeDemo.Data.Item> pressures = new ObservableCollection<ZigBeeDemo.Data.Item>(gather);
                    List<PressureData> pointList = new List<PressureData>();
                    for (int i = 0; i < pressures.Count; i++)
                    {
                        ZigBeeDemo.Data.Item item = pressures[i];
                        PressureData pressureData = new PressureData(item.DateTime, float.Parse(item.Pressure), item.Unit, float.Parse(item.Temperature), item.Interval, item.OriTValue);
                        pointList.Add(pressureData);
                    }
                    //用一个入口打开显示
                    ThreadStart threadStart = new ThreadStart(() => {
                        var row = new ChartPreview(pointList, logTemperatureUnit, this.DataContext as Node, this.ItemsDevideInfo);
                        row.ShowDialog();
                    });
                    // Dispatcher.Invoke is synchronous and ShowDialog blocks, so this worker waits
                    // until the chart window closes. Only then do the finally block and the reset
                    // of IsUploadThreadRunning run.
                    Dispatcher.Invoke(threadStart);
                }
            }
            catch (Exception er) {
                ErrorLog.Exception(er);
            }
            finally {
                ThreadStart threadStart = new ThreadStart(() =>
                {
                    // When Export returned null, the progress controls stay visible so tbReading
                    // keeps showing the failure text Export put there. The menu item is re-enabled
                    // in both cases.
                    if (ok)
                    {
                        tbReading.Visibility = Visibility.Hidden;
                        pbPercent.Visibility = Visibility.Hidden;
                        tbPercent.Visibility = Visibility.Hidden;
                    }
                    cmItemDataExport.IsEnabled = true;
                });
                Dispatcher.Invoke(threadStart);
                //结束线程
                GlobalParameters.IsUploadThreadRunning = false;
            }
        }

        /// <summary>
        /// 用于上传异常数据的时候
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private string Test20190111(string filename)
        {
#region 20190111  上传异常数据的问题
            //上传的数据是常
            List<byte> bytes = new List<byte>();
            //将测试数据导入进来
            using (StreamReader sr = new StreamReader(filename, System.Text.Encoding.Default))
            {
                // Each line of the file must hold one decimal byte value; byte.Parse throws on
                // anything else.
                string values;
                while ((values = sr.ReadLine()) != null)
                {
                    bytes.Add(byte.Parse(values.Trim()));
                }
            }
            // ISO-8859-1 maps each byte 0 to 255 to exactly one char, so the bytes become a string
            // that the later GetBytes calls turn back into the same bytes.
            return Encoding.GetEncoding("iso-8859-1").GetString(bytes.ToArray());
#endregion            
        }
        private List<ZigBeeDemo.Data.DataItem> Export(IModule module)
        {
            // Without an enabled device only a message is set and the method falls through to
            // return null.
            if (this._device == null || this._device.Enabled == false)
            {
                this.Dispatcher.Invoke(
                new ThreadStart(() =>
                {
                    tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_NoMaster;
                }));
            }
            else
            {
                bool IsStartLogging = false;
                // Log info must have four fields, and field 1 equal to "1" means logging was on
                // before the download; that decides whether the finally block restarts it.
                string[] li = _device.GetLogInfo(module);
                if (li.Length == 4)
                {
                    IsStartLogging = li[1] == "1" ? true : false;
                }
                // Written through the exception logger to leave a timestamped trace; it does not
                // stop the export.
                ErrorLog.Exception(new Exception(string.Format("Get the original logging state : {0}", DateTime.Now)));
                // Upload must be stopped and logging switched off before counting and reading
                // packages. If either step fails, only a message is set and nothing after them
                // runs.
                if (!_device.StopLogUpload(module))
                {
                    this.Dispatcher.Invoke(
                    new ThreadStart(() =>
                    {
                        tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_StopUploadFailed;
                    }));
                }
                else if (!_device.SetLogStatus(module, 0))
                {
                    this.Dispatcher.Invoke(
                    new ThreadStart(() =>
                    {
                        tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_StopLogFailed;
                    }));
                }
                // Once logging is stopped, the finally below restarts it on every way out.
                else try
                {
                    // The count reply must have three fields, all parsing as int: a step value,
                    // the number of packages and the number of records.
                    string[] info = _device.GetLogDataCount(module);
                    if (info.Length != 3)
                    {
                        this.Dispatcher.Invoke(
                        new ThreadStart(() =>
                        {
                            tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_GetDataCountFailed;
                        }));
                    }
                    else
                    {
                        int dataStep = 0;
                        int packageCount = 0;
                        int dataCount = 0;
                        if (!(int.TryParse(info[0], out dataStep) && int.TryParse(info[1], out packageCount) && int.TryParse(info[2], out dataCount)))
                        {
                            this.Dispatcher.Invoke(
                            new ThreadStart(() =>
                            {
                                tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_AnalysisDataCountFailed;
                            }));
                        }
                        else
                        {
                            if (IsNoteOriData)//异常数据记录
                            {
                                // Parameters are appended, never overwritten, so the file grows
                                // with every download while the option is on.
                                string str = GlobalParameters.OriDataFilePath;
                                File.AppendAllText(str, "----------------------------------------------------------------------------");
                                File.AppendAllText(str, DateTime.Now + "_Parameter:" + Environment.NewLine);
                                File.AppendAllLines(str, new List<string>() { "packageCount:" + packageCount.ToString(), "packageCount:" + module.MAC, " module.Address:" + module.Address});
                                File.AppendAllText(str, "----------------------------------------------------------------------------");
                            }
                            // Set only once counting has succeeded; AsynExport's finally clears it
                            // on every way out.
                            GlobalParameters.IsUploadThreadRunning = true;
                            string data = string.Empty;
                            if (IsDetectUploadMode)//为了检测上传数据
                            {
                                // A hard-coded test file replaces the device reply. With MAC,
                                // address and count cleared, the expected head and the
                                // missing-package search use empty values.
                                data = Test20190111(@"C:\Users\tester\Desktop\Test.txt");
                                module.MAC = "";
                                module.Address = "";
                                packageCount = 0;
                            }
                            else
                            {
                                data = _device.GetLogData(module, packageCount);
                            }

                            // A valid reply starts with the module's MAC and address followed by a
                            // fixed marker and a NUL char. A reply without this head is rejected
                            // with a message.
                            string head = string.Format("{0}:{1}:F:OFSAP:1\0", module.MAC, module.Address);
                            if (!data.StartsWith(head) || data.Length < head.Length)
                            {
                                this.Dispatcher.Invoke(
                                new ThreadStart(() =>
                                {
                                    tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_GetLogDataFailed;
                                }));
                            }
                            else
                            {
                                // Every "MAC:" after the head becomes the ┋ separator, so
                                // splitting yields one piece per package. Piece 0 is whatever came
                                // before the first marker and is skipped by the loop below.
                                string content = data.Substring(head.Length, data.Length - head.Length).Replace(module.MAC + ":", "┋");
                                string[] Strs = content.Split('┋');
                                Dictionary<int, Package> packages = new Dictionary<int, Package>();
                                byte[] arrayData = null;
                                var myType = typeof(Package);
                                var currentMemoryBlockSize = Marshal.SizeOf(myType);
                                for (int i = 1; i < Strs.Length; i++)
                                {
                                    arrayData = Encoding.GetEncoding("iso-8859-1").GetBytes(Strs[i]);
                                    // Pieces must be exactly 123 bytes to count, except the last
                                    // piece, which is kept even if shorter.
                                    if ((arrayData.Length != 123) && (i != Strs.Length - 1))
                                    {
                                        continue;
                                    }
                                    // Only the first 82 bytes are laid into the Package structure;
                                    // a shorter piece leaves the rest zero.
                                    byte[] buffer = new byte[80 + 2];
                                    if (arrayData.Length > 80 + 2)
                                    {
                                        Array.Copy(arrayData, buffer, buffer.Length);
                                    }
                                    else
                                    {
                                        Array.Copy(arrayData, buffer, arrayData.Length);
                                    }
                                    try
                                    {
                                        // The unmanaged block is sized by the Package layout,
                                        // filled from the buffer and freed in the finally even
                                        // when marshalling throws.
                                        IntPtr DataPtr = Marshal.AllocHGlobal(currentMemoryBlockSize);
                                        try
                                        {
                                            Marshal.Copy(buffer, 0, DataPtr, buffer.Length);
                                            ZigBeeDemo.Data.Package dataPackage = (ZigBeeDemo.Data.Package)Marshal.PtrToStructure(DataPtr, typeof(ZigBeeDemo.Data.Package));
                                            // The first package with a given number wins and later
                                            // copies are ignored. A piece whose marshalling throws
                                            // is dropped by the empty catch.
                                            if (!packages.ContainsKey((int)dataPackage.PackageNum))
                                            {
                                                packages.Add((int)dataPackage.PackageNum, dataPackage);
                                            }
                                        }
                                        finally
                                        {
                                            Marshal.FreeHGlobal(DataPtr);
                                        }
                                    }
                                    catch 
                                    { 
                                                
                                    }                                   
                                }
                                bool receiveAppoint = true;
                                //找出缺少的包序号
                                List<int> noDataIndexs = new List<int>();
                                // Package numbers run from 1 to packageCount; every number not in
                                // the dictionary is listed for a re-request.
                                for (int i = 1; i <= packageCount; i++)
                                {
                                    if (!packages.ContainsKey(i))
                                    {
                                        noDataIndexs.Add(i);
                                    }
                                }
                                if (noDataIndexs.Count > 0)
                                {
                                    // More than 1000 gaps aborts the download with the gap count
                                    // shown; the finally still restarts logging if needed.
                                    if (noDataIndexs.Count > 1000)
                                    {
                                        this.Dispatcher.Invoke(
                                        new ThreadStart(() =>
                                        {
                                            tbReading.Text = string.Format(ZigBeeDemo.Properties.Resources.Message_Export_LostDataPackage, noDataIndexs.Count);
                                        }));
                                        return null;
                                    }
                                    Node node = module as Node;
                                    // Firmware 1.8 or later can return several packages per
                                    // request; older nodes are asked one package at a time in the
                                    // else branch.
                                    if ((node.VersionInfo.Major > 1) || ((node.VersionInfo.Major == 1) && (node.VersionInfo.Minor >= 8)))
                                    {
                                        //一次请求多个缺少的包
                                        List<int> requestIndexs = noDataIndexs.ToList();
                                        // retry starts at -1 and is raised before each pass, so
                                        // the loop makes at most six passes (retry 0 to 5) and
                                        // stops early once every package is present.
                                        int retry = -1;
                                        do
                                        {
                                            retry++;
                                            StringBuilder sb = new StringBuilder();
                                            List<string> liststr = new List<string>();
                                            for (int i = 0; i < requestIndexs.Count; i++)
                                            {
                                                // Requests are ":n" lists of at most 47 chars. With
                                                // three-digit numbers each entry takes 4 chars, so
                                                // after 11 entries (44 chars) a 12th would make 48,
                                                // and the 11 are sent first.
                                                if (sb.Length + (":" + requestIndexs[i].ToString()).Length > 47)
                                                {
                                                    // The count passed in is the packages held plus the
                                                    // pieces gathered in this pass, alongside the total.
                                                    string reply = _device.GetLogDataByPackageNumber(module, sb.ToString(), packages.Count + liststr.Count, packageCount);
                                                    string separated = reply.Replace(module.MAC + ":", "┋");
                                                    liststr.AddRange(separated.Split('┋').ToList<string>());
                                                    // Empty pieces are removed from the end backwards,
                                                    // so none is skipped.
                                                    for (int j = liststr.Count - 1; j >= 0; j--)
                                                    {
                                                        if (string.IsNullOrEmpty(liststr[j]))
                                                        {
                                                            liststr.RemoveAt(j);
                                                        }
                                                    }
                                                    sb.Clear();
                                                }
                                                sb.Append(":" + requestIndexs[i].ToString());
                                                // The last index is always sent after it is
                                                // appended, so the final partial batch is not lost.
                                                if (i == requestIndexs.Count - 1)
                                                {
                                                    string reply = _device.GetLogDataByPackageNumber(module, sb.ToString(), packages.Count + liststr.Count, packageCount);
                                                    string separated = reply.Replace(module.MAC + ":", "┋");
                                                    liststr.AddRange(separated.Split('┋').ToList<string>());
                                                    for (int j = liststr.Count - 1; j >= 0; j--)
                                                    {
                                                        if (string.IsNullOrEmpty(liststr[j]))
                                                        {
                                                            liststr.RemoveAt(j);
                                                        }
                                                    }
                                                }
                                            }
                                            // The pieces returned in this pass go through the same
                                            // length check, 82-byte cut and marshalling as the
                                            // first reply, and duplicates are again ignored.
                                            for (int i = 0; i < liststr.Count; i++)
                                            {
                                                byte[] pieceBytes = Encoding.GetEncoding("iso-8859-1").GetBytes(liststr[i]);
                                                // A wrong-length piece is dropped unless tolerance
                                                // mode is on. Then a short piece is zero-padded to
                                                // 123 bytes and a long one is used as is.
                                                if (pieceBytes.Length != 123)
                                                {
                                                    if (IsEnterTolerenceState)
                                                    {
                                                        //不足的数据后面补零
                                                        if (pieceBytes.Length < 123)
                                                        {
                                                            byte[] padded = new byte[123];
                                                            pieceBytes.CopyTo(padded, 0);
                                                            pieceBytes = padded;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }
                                                byte[] buffer = new byte[80 + 2];
                                                if (pieceBytes.Length > 80 + 2)
                                                {
                                                    Array.Copy(pieceBytes, buffer, buffer.Length);
                                                }
                                                else
                                                {
                                                    Array.Copy(pieceBytes, buffer, pieceBytes.Length);
                                                }
                                                try
                                                {
                                                    IntPtr DataPtr = Marshal.AllocHGlobal(currentMemoryBlockSize);
                                                    try
                                                    {
                                                        Marshal.Copy(buffer, 0, DataPtr, buffer.Length);
                                                        ZigBeeDemo.Data.Package dataPackage = (ZigBeeDemo.Data.Package)Marshal.PtrToStructure(DataPtr, typeof(ZigBeeDemo.Data.Package));
                                                        if (!packages.ContainsKey((int)dataPackage.PackageNum))
                                                        {
                                                            packages.Add((int)dataPackage.PackageNum, dataPackage);
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        Marshal.FreeHGlobal(DataPtr);
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                            }
                                            // The next pass asks only for numbers still missing,
                                            // so each retry shrinks the request.
                                            requestIndexs = new List<int>();
                                            for (int i = 0; i < noDataIndexs.Count; i++)
                                            {
                                                if (!packages.ContainsKey(noDataIndexs[i]))
                                                {
                                                    requestIndexs.Add(noDataIndexs[i]);
                                                }
                                            }
                                            if (packages.Count == packageCount)
                                            {
                                                break;
                                            }
                                        } while (retry < 5);
                                        // After the passes, every package from 1 to packageCount
                                        // must be present, or the download fails with a message.
                                        if (packages.Count != packageCount)
                                        {
                                            this.Dispatcher.Invoke(
                                            new ThreadStart(() =>
                                            {
                                                tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_GetAppointedDataFailed;
                                            }));
                                            return null;
                                        }
                                    }
                                    else
                                    {
                                        //逐个请求缺少的包
                                        for (int i = 0; i < noDataIndexs.Count; i++)
                                        {
                                            if (!receiveAppoint)
                                            {
                                                break;
                                            }
                                            // j goes 0 to 4 for five requests; when it reaches 5
                                            // the download fails. A wrong-length reply or an
                                            // already-held package number leads to another request
                                            // for the same index.
                                            int j = -1;
                                            while (j <= 5)
                                            {
                                                j++;
                                                if (j == 5)
                                                {
                                                    this.Dispatcher.Invoke(
                                                    new ThreadStart(() =>
                                                    {
                                                        tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_GetAppointedDataFailed;
                                                    }));
                                                    return null;
                                                }
                                                // Each request names one missing number. The reply
                                                // is stripped of its per-package head and of the
                                                // "MAC:" marker before its bytes are checked.
                                                data = _device.GetLogDataByPackageNumber(module, string.Format(":{0}", noDataIndexs[i]), packages.Count, packageCount);
                                                head = string.Format("{0}:{1}:F:OFSSP:{2}", module.MAC, module.Address, noDataIndexs[i]);
                                                content = data.Replace(head, string.Empty).Replace(module.MAC + ":", string.Empty);
                                                byte[] pieceBytes = Encoding.GetEncoding("iso-8859-1").GetBytes(content);
                                                if (pieceBytes.Length != 123)
                                                {
                                                    if (IsEnterTolerenceState)
                                                    {
                                                        //不足的数据后面补零
                                                        if (pieceBytes.Length < 123)
                                                        {
                                                            byte[] padded = new byte[123];
                                                            pieceBytes.CopyTo(padded, 0);
                                                            pieceBytes = padded;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }

                                                byte[] buffer = new byte[80 + 2];
                                                // Here the piece holds at least 123 bytes, either
                                                // exactly or through padding or being longer, so
                                                // copying the first 82 stays in range.
                                                Array.Copy(pieceBytes, buffer, buffer.Length);
                                                try
                                                {
                                                    IntPtr DataPtr = Marshal.AllocHGlobal(currentMemoryBlockSize);
                                                    try
                                                    {
                                                        Marshal.Copy(buffer, 0, DataPtr, buffer.Length);
                                                        ZigBeeDemo.Data.Package dataPackage = (ZigBeeDemo.Data.Package)Marshal.PtrToStructure(DataPtr, typeof(ZigBeeDemo.Data.Package));
                                                        // Success ends the retries for this index. An
                                                        // exception here logs, shows a message and aborts
                                                        // the whole download.
                                                        if (!packages.ContainsKey((int)dataPackage.PackageNum))
                                                        {
                                                            packages.Add((int)dataPackage.PackageNum, dataPackage);//重复的Key不能添加
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        Marshal.FreeHGlobal(DataPtr);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    ErrorLog.Exception(ex);
                                                    this.Dispatcher.Invoke(
                                                    new ThreadStart(() =>
                                                    {
                                                        tbReading.Text = ZigBeeDemo.Properties.Resources.Message_Export_AnalysisAppointedDataFailed;
                                                    }));
                                                    return null;
                                                }
                                            }
                                        }
                                    }
                                }
                                try
                                {
                                    // Each package carries 80 payload bytes placed in number
                                    // order: package 3 fills bytes 160 to 239. The lookup needs
                                    // keys to be exactly 1 to Count; otherwise the catch below
                                    // shows the error.
                                    byte[] ByteData = new byte[80 * packages.Count];//每条压力数据的大小是80
                                    for (int i = 1; i <= packages.Count; i++)
                                    {
                                        Package package = packages[i];
                                        Array.Copy(package.Data, 0, ByteData, (i - 1) * 80, package.Data.Length);
                                    }
                                    List<ZigBeeDemo.Data.DataItem> items = new List<ZigBeeDemo.Data.DataItem>();

                                    byte[] last = null;
                                    myType = typeof(ZigBeeDemo.Data.DataItem);
                                    currentMemoryBlockSize = Marshal.SizeOf(myType);
                                    // The payload is walked as a stream of 12-byte headers, made
                                    // of a 4-byte marker and an 8-byte stamp, and 7-byte records.
                                    // The walk stops when fewer than 7 bytes remain.
                                    for (int i = 0; i < ByteData.Length && i + 7 <= ByteData.Length; )
                                    {
                                        if (ByteData[i] == 235 && ByteData[i + 1] == 165 && ByteData[i + 2] == 165 && ByteData[i + 3] == 167)
                                        {
                                            // A header cut off by the end of the data has no
                                            // readings after it.
                                            if (i + 12 > ByteData.Length) break;
                                            last = new byte[8];//日期格式
                                            Array.Copy(ByteData, i + 4, last, 0, last.Length);
                                            // Bytes 2 to 7 of the stamp are turned from packed
                                            // two-digit form into plain numbers: 0x59 gives 5 * 10
                                            // + 9 = 59. Bytes 0 and 1 are kept as they are.
                                            for (int x = 2; x < last.Length; x++)
                                            {
                                                int lastValue = last[x];
                                                int day = (lastValue >> 4) * 10 + (lastValue & 0x0F);
                                                last[x] = (byte)day;
                                            }
                                            // A header is skipped as a whole, so the next record
                                            // is read right after its stamp.
                                            i += 12;
                                        }
                                        else
                                        {
                                            IntPtr DataPtr = Marshal.AllocHGlobal(currentMemoryBlockSize);
                                            try
                                            {
                                                // Each record is prefixed with the latest stamp,
                                                // giving a 15-byte buffer that maps onto DataItem.
                                                // Every record between two headers carries the
                                                // earlier header's stamp.
                                                byte[] buffer = new byte[7 + last.Length];
                                                Array.Copy(last, buffer, last.Length);
                                                Array.Copy(ByteData, i, buffer, last.Length, 7);
                                                Marshal.Copy(buffer, 0, DataPtr, buffer.Length);
                                                ZigBeeDemo.Data.DataItem item = (ZigBeeDemo.Data.DataItem)Marshal.PtrToStructure(DataPtr, typeof(ZigBeeDemo.Data.DataItem));
                                                items.Add(item);
                                            }
                                            catch (Exception ex)
                                            {
                                                ErrorLog.Exception(ex);
                                                System.Console.WriteLine(ex.Message);
                                            }
                                            finally
                                            {
                                                Marshal.FreeHGlobal(DataPtr);
                                            }
                                            // The index moves on by 7 even when building the
                                            // record threw, so one bad record does not stop the
                                            // walk.
                                            i += 7;
                                        }
                                    }
                                    while (items.Count > dataCount && items.Count > 0) items.RemoveAt(items.Count - 1);
                                    // Records beyond dataCount, such as padding read from the last
                                    // package, have been cut from the end before the list is
                                    // returned.
                                    return items;
                                }
                                catch (Exception ex)
                                {
                                    ErrorLog.Exception(ex);
                                    this.Dispatcher.Invoke(
                                    new ThreadStart(() =>
                                    {
                                        tbReading.Text = ex.Message;
                                    }));
                                }
                            }
                        }
                    }
                }
                finally
                {
                    //原来正在记录时，重新开启记录
                    if (IsStartLogging)
                    {
                        // Logging is switched back on only if it was on at the start; a failure is
                        // only logged and does not change the result.
                        if (!_device.SetLogStatus(module, 1))
                        {
                            ErrorLog.Exception(new Exception(string.Format("Fail to restart logging : {0}", DateTime.Now)));
                        }
                    }
                }
            }
            return null;
        }
        void _device_DataReceiveEvent(double currentPackageCount, double totalPackageCount)
        {
            // Gives the share of packages received, clamped to 0 to 100; 3 of 12 gives 25. This
            // event is raised on the download thread, so the UI update goes through the
            // Dispatcher.
            double percent = currentPackageCount * 100 / totalPackageCount;
            if (percent >= 100f) percent = 100;
            if (percent < 0f) percent = 0;
            this.Dispatcher.Invoke(
            new ThreadStart(() =>
            {
                pbPercent.Value = (int)percent;
                // The shown count is capped at the total, so an overshoot reads as 12/12  100%.
                tbPercent.Text = string.Format("{0}/{1}  {2}%", currentPackageCount < totalPackageCount ? currentPackageCount : totalPackageCount, totalPackageCount, (int)percent);
            }));
        }
    }
}
