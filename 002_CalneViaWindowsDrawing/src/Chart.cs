/*
 * Draws a grid-and-axes drawing surface, held in a Palette, plus a dictionary of named lines, with
 * an optional mini-map overlay on top. Mouse, wheel, keyboard and toolbar input change the
 * palette's origin, scale or the drawing state, then call Refresh. OnPaint applies that state on
 * every repaint: auto-tracing a line or refitting to all lines. It then draws the grid, the lines,
 * the right-button crosshair and the map. A one-second timer counts idle ticks and, after the
 * configured interval, switches to auto-tracing the first line in the adjust drop-down; every
 * interaction resets that count. Charts are persisted with BinaryFormatter through SerializeChart,
 * colour themes through SerializeTheme and line/axis settings through iProfile; Reset depends on
 * SaveDefaultPalette having filled the palette clone first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using CalneVia.Windows.Drawing.Properties;
namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 图表绘制控件
    /// </summary>
    [ToolboxBitmap(typeof(Chart), "CalneVia.Windows.Drawing.Chart.Chart.bmp"), ToolboxItem(true)]
    public class Chart : System.Windows.Forms.UserControl
    {
        #region members


        /// <summary>
        /// Gates every map branch in painting and mouse handling; whether the map is shown is kept
        /// separately on the Map object through MapVisible.
        /// </summary>
        private bool mapEnabled = true;
        /// <summary>
        /// Only read by LoadLanguage, where its integer value picks a segment of the '|'-separated
        /// menu texts in the resources.
        /// </summary>
        private Language language = Language.Chinese;
        /// <summary>
        /// Number of grid cells a plain arrow key pans the origin; with the default 1 and a
        /// GridCellWidth of 40, one Left press moves the origin 40 pixels left.
        /// </summary>
        private int _PaletteMovingSpeed = 1;
        //绘图线条
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias; //指定是否将平滑处理（消除锯齿）应用于直线、曲线和已填充区域的边缘。默认为AntiAlias
        /// <summary>
        /// These renderer settings are copied onto e.Graphics at each OnPaint; SaveBitmap and
        /// SnapShot ignore them and set their own smoothing and compositing quality.
        /// </summary>
        private CompositingMode _CompositingMode = CompositingMode.SourceOver; //指定如何将合成图像绘制到 Graphics 中。默认为SourceOver，表示当呈现颜色时，它与背景颜色混合。
        private CompositingQuality _CompositingQuality = CompositingQuality.Default;  //指定在向此 Graphics 绘制合成图像时使用的呈现质量。 
        private InterpolationMode _InterpolationMode = InterpolationMode.Bilinear;  //指定在此绘图图面中缩放图像和调整其大小时使用的算法。
        private PixelOffsetMode _PixelOffsetMode = PixelOffsetMode.Default;  //默认为DefaultPixelOffsetMode
        private System.Drawing.Text.TextRenderingHint _TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;//指定如何将呈现文本的个别字符反走样

        /// <summary>
        /// Set at mouse down; during a left drag it stays at the press point and acts as the drag
        /// anchor, during a right drag it follows the cursor and marks where the crosshair is
        /// drawn.
        /// </summary>
        private System.Drawing.Point _MouseMovePoint = new Point(0, 0);//临时记录鼠标的坐标点
        /// <summary>
        /// True only between a right-button press and the next mouse up; OnPaint draws the
        /// crosshair while it is set.
        /// </summary>
        private bool _RightMouseDown = false;//右键是否按下
        /// <summary>
        /// Also decides who owns a gesture: MouseMove and MouseUp test this stored press point, not
        /// the current cursor, against the map rectangle.
        /// </summary>
        private Point _MouseDownPoint = new Point(0, 0);//鼠标按下点
        /// <summary>
        /// Origin pixel captured at press time, so a left drag computes the new origin from the
        /// press state rather than adding up per-event deltas.
        /// </summary>
        private Point _OnMouseDownPaletteOriginPoint = new Point(0, 0);//鼠标按下时的坐标原点位置
        /// <summary>
        /// Draws grid, axes and lines and converts between pixel and data coordinates; all scale,
        /// origin and cell-size properties of the control forward to it.
        /// </summary>
        private Palette _Palette = new Palette();//绘制网格线
        /// <summary>
        /// Filled by SaveDefaultPalette; ReSetPalette restores scale values and decimal places from
        /// it, so until it is filled Reset restores its construction values.
        /// </summary>
        private Palette _Palette_Clone = new Palette();//存储原始的绘制网格线    
        /// <summary>
        /// Keyed by line name, so names are unique; holds plain Line objects and the
        /// CrossLineNS/CrossLineWE markers, but only objects whose exact type is Line get a
        /// drop-down entry or are auto-traced.
        /// </summary>
        private Dictionary<string, Line> _LineCollection = new Dictionary<string, Line>();       //曲线集合
        /// <summary>
        /// May name a line that no longer exists; AutoTraceLine and ReSetPalette then replace it
        /// with the first plain Line found in the dictionary.
        /// </summary>
        private string _AutoTraceLineName = string.Empty;//自动跟踪的曲线的名称
        /// <summary>
        /// Copied into the saved theme; on load, a theme's colours are applied only when its stored
        /// flag is true.
        /// </summary>
        private bool _IsSaveTheme = false;//是否在皮肤中保存背景色和坐标轴的设置
        /// <summary>
        /// Chooses what OnPaint does before drawing: Normal nothing, AutoTrace re-centres on a
        /// line, the Fit states refit to the lines; since this runs on every paint, a non-Normal
        /// state keeps overriding manual panning until SetNormalState runs.
        /// </summary>
        private DrawingState _DrawingState = DrawingState.Normal;
        /// <summary>
        /// Shown while the left button is held; Chart_Load swaps both press cursors for MyCursors
        /// ones when those initialise.
        /// </summary>
        private Cursor _LeftMouseDownCursor = Cursors.NoMove2D;
        private Cursor _RightMouseDownCursor = MyCursors.MouseRightKey;

        /// <summary>
        /// While false, ToolSrtipSwitch forces the import button hidden instead of toggling it.
        /// </summary>
        private bool _ImportButtonVisible = false;//导入按钮是否可见

        /// <summary>
        /// Idle tick count; mouse moves, key presses and shortcut actions reset it to 0, and
        /// tmrCounter_Tick compares it to the interval.
        /// </summary>
        private int _TimeCounterTraceLine = 0;//计时器自动跟踪计时器用
        /// <summary>
        /// Measured in timer ticks; with tmrCounter.Interval at 1000 ms each tick is one second, so
        /// 15 starts auto-tracing after 15 idle ticks.
        /// </summary>
        private int _AutoTraceLineTimerInterval = 15;//自动跟踪曲线计时器的时间间隔(单位：秒)

        /// <summary>
        /// Overlay that takes mouse events whenever the press lands inside its ClientRectangle, and
        /// paints after the lines.
        /// </summary>
        private Map map = new Map();//地图

        /// <summary>
        /// Remembers whether the idle timer was running at mouse down, so MouseUp re-enables it
        /// only in that case; the timer is paused for the length of the press.
        /// </summary>
        private bool _AutoTraceLineFlag = false;//自动跟踪标记位
        /// <summary>
        /// Last visible-point count seen by ReSetMapPosition; a different count on a later paint
        /// triggers a map reposition.
        /// </summary>
        private int _PalettePointCount = 0;
        /// <summary>
        /// Set by KeepLineInWindow when it moves an origin value; the next ReSetMapPosition
        /// repositions the map because of it and clears it.
        /// </summary>
        private bool _HappenAutoTrace = false;//自动追踪在鼠标移动中的分发

        #endregion
        /// <summary>
        /// 初始化
        /// </summary>
        public Chart()
        {
            // Must run first: the following lines touch txtShortKeys and the toolbar items it
            // creates.
            InitializeComponent();
            // With user painting confined to WM_PAINT and double buffering, the many Refresh calls
            // made on every mouse move repaint into a back buffer instead of flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
            this.UpdateStyles();
            // Parks the shortcut text box left of the client area: it stays out of sight yet can
            // still take focus and receive KeyDown and MouseWheel, which drive the keyboard and
            // wheel commands.
            txtShortKeys.Left = -txtShortKeys.Width - 100;
            // ToolSrtipSwitch flips each toolbar item's visibility and syncs toolBtn_Ctrl's check
            // state and image, which sets the toolbar's starting state.
            ToolSrtipSwitch();
        }
        #region protected methods
        /// <summary>
        /// Paint order matters: renderer settings, then state-driven repositioning, then grid,
        /// lines, crosshair and map last so it sits on top; the outer catch swallows any exception
        /// so a failed step leaves a partial frame rather than throwing out of painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)//响应绘制事件
        {
            try
            {
                DateTime dtBegin = DateTime.Now;//测试时间使用 计算绘制图形需要消耗的时间用
                // In the designer the origin is centred so the grid shows in the middle of the
                // design surface.
                if (this.DesignMode)
                    this.Palette.OriginLocation = new Point(this.Width / 2, this.Height / 2);

                Graphics g = e.Graphics;

                #region 绘图优化

                // Applied on every paint because e.Graphics is a new object for each paint event.
                g.SmoothingMode = _SmoothingMode;
                g.CompositingMode = _CompositingMode;
                g.CompositingQuality = _CompositingQuality;
                g.InterpolationMode = _InterpolationMode;
                g.PixelOffsetMode = _PixelOffsetMode;
                g.TextRenderingHint = _TextRenderingHint;

                #endregion



                #region 自动跟踪
                // Because repositioning happens inside paint, any Refresh in AutoTrace or a Fit
                // state re-applies it; handlers that pan or zoom therefore call SetNormalState
                // first.
                switch (_DrawingState)
                {
                    case DrawingState.AutoTrace:
                        // May change _AutoTraceLineName when the stored name is missing from the
                        // dictionary.
                        AutoTraceLine(_AutoTraceLineName);
                        break;
                    case DrawingState.FullScreen:
                        // FitSize adjusts the palette to the lines; the FitType value picks which
                        // axes are fitted.
                        Fit.FitSize(_Palette, _LineCollection, FitType.Full);
                        break;
                    case DrawingState.FitWidth:
                        Fit.FitSize(_Palette, _LineCollection, FitType.Width);
                        break;
                    case DrawingState.FitHeight:
                        Fit.FitSize(_Palette, _LineCollection, FitType.Height);
                        break;
                }
                #endregion

                // Grid and axes go first so lines are drawn over them.
                _Palette.Draw(g);//绘制面板
                //如果绘制线条发生异常,先TRY到,以免影响面板的基本绘制
                try
                {
                    _Palette.DrawLines(g, _LineCollection);//绘制连线
                }
                catch { }
                // The crosshair position comes from _MouseMovePoint, which MouseMove updates while
                // the right button is held.
                if (_RightMouseDown)
                {
                    this.Palette.DrawCrossLines(g, _MouseMovePoint.X, _MouseMovePoint.Y);//绘制交叉坐标轴
                }

                // Map handling runs last so the overlay covers the lines beneath it.
                if (MapEnabled)
                {
                    if (MapVisible)
                    {
                        // ReSetMapPosition can itself call Refresh the first time points become
                        // visible, which causes one nested repaint.
                        ReSetMapPosition();//两种状态   1、chart当前的屏幕可视点有变化   2、手动修改了视图（非拖拽），例如鼠标滚轮缩放或绘图面板上的两个缩放按钮等。
                    }
                    // Called whenever the map is enabled, whatever MapVisible says.
                    map.OnPaint(g, _Palette, _LineCollection);//地图
                }

            }
            catch { }
            // Raises the Paint event after the chart is drawn, so subscribers draw on top of it.
            base.OnPaint(e);
        }
        /// <summary>
        /// Keeps the toolbar pinned to the top-right corner, 4 pixels from the edge, and sizes the
        /// palette to the whole control before repainting.
        /// </summary>
        private void Palette_Resize(object sender, System.EventArgs e)//响应窗口大小变化事件
        {
            toolDrawer.Top = 1;
            toolDrawer.Left = this.Width - toolDrawer.Width - 4;
            _Palette.Width = this.Width;
            _Palette.Height = this.Height;
            this.Refresh();
        }
        private void Palette_MouseDown(object sender, MouseEventArgs e) //响应鼠标按下事件
        {
            // The timer state is recorded before pausing it so MouseUp restores exactly what was
            // running.
            _AutoTraceLineFlag = this.AutoTraceLineTimerEnabled;
            if (_AutoTraceLineFlag)
                this.AutoTraceLineTimerEnabled = false;
            _MouseDownPoint = e.Location;//记录按下时的坐标点

            #region map
            if (MapEnabled)
            {
                // A press inside the map leaves any auto-trace or fit state, so the map's
                // navigation is not undone on the next paint, then hands the event to the map and
                // skips chart drag setup.
                if (Map.IsInRectangle(e.Location, map.ClientRectangle))////在地图内时的操作
                {
                    SetNormalState();
                    map.OnMouseDown(e, this, _Palette);
                    this.Refresh();
                    return;////map里按下操作
                }
                // Only when some line point is in view: the press pixel is converted to data
                // coordinates with PPoint2UPoint and passed to the map.
                if (this.Palette.GetPalettePointCount(Lines) > 0)//linesCollection里的点可见时，设置map的可见区域
                    map.OnChartMouseDown_SetMapViewPosition(_Palette.PPoint2UPoint(_MouseDownPoint));
            }


            #endregion

            // Anchor for a left drag and first crosshair position for a right drag.
            _MouseMovePoint = e.Location;

            _OnMouseDownPaletteOriginPoint.X = _Palette.OriginLocation.X;//记录按下时的坐标纸心
            _OnMouseDownPaletteOriginPoint.Y = _Palette.OriginLocation.Y;

            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = _LeftMouseDownCursor;
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Makes OnPaint draw the crosshair until MouseUp clears it.
                _RightMouseDown = true;
                this.Cursor = _RightMouseDownCursor;
            }
            this.Refresh();
        }
        private void Palette_MouseUp(object sender, MouseEventArgs e)//响应鼠标抬起事件
        {
            // _AutoTraceLineFlag is not cleared here; the next MouseDown overwrites it.
            if (_AutoTraceLineFlag)
                this.AutoTraceLineTimerEnabled = true;

            #region map
            if (MapEnabled)
            {
                // Tests where the press started, so a drag begun in the map and released outside
                // it still reaches the map.
                if (Map.IsInRectangle(_MouseDownPoint, map.ClientRectangle))
                {
                    map.OnMouseUp(e);
                }
            }
            #endregion

            // Runs for every button: clears the crosshair and restores the default cursor.
            _RightMouseDown = false;
            this.Cursor = Cursors.Default;
            this.Refresh();
        }
        private void Palette_MouseMove(object sender, MouseEventArgs e)//响应鼠标移动事件
        {
            #region map
            //按下map时不能再响应绘图面板操作
            if (MapEnabled)
            {
                // A press that began in the map captures the gesture: the chart never pans, and
                // the map gets moves only while the cursor stays inside it. _MouseDownPoint is
                // kept after release, so later buttonless moves after a map click also return here
                // without resetting the idle counter.
                if (Map.IsInRectangle(_MouseDownPoint, map.ClientRectangle))
                {
                    if (Map.IsInRectangle(e.Location, map.ClientRectangle))
                    {
                        map.OnMouseMove(e);
                        this.Refresh();
                    }
                    return;
                }
            }
            #endregion

            if (e.Button == MouseButtons.Left)
            {
                // Example: origin at press (100,200), anchor (50,50), cursor now (80,40) gives a
                // new origin of (130,190).
                int originX = _OnMouseDownPaletteOriginPoint.X + (e.X - _MouseMovePoint.X);
                int originY = _OnMouseDownPaletteOriginPoint.Y + (e.Y - _MouseMovePoint.Y);
                _Palette.OriginLocation = new Point(originX, originY);//移动绘图面板

                #region  update mini-map's position
                if (MapEnabled)
                {
                    // Uses the press point, not the current cursor, when telling the map which
                    // data position to show.
                    if (this.Palette.GetPalettePointCount(Lines) > 0)//linesCollection里的点可见时，设置map的可见区域
                        map.OnChartMouseDown_SetMapViewPosition(_Palette.PPoint2UPoint(_MouseDownPoint));
                }
                #endregion update mini map's position
                // Dragging ends auto-trace or fit mode; otherwise the next paint would put the
                // view back.
                SetNormalState();
                this.Refresh();
            }
            // A right drag only moves the crosshair; the view itself is unchanged.
            if (e.Button == MouseButtons.Right)
            {
                _MouseMovePoint.X = e.X;
                _MouseMovePoint.Y = e.Y;
                this.Refresh();
            }
            // Reached for every move not captured by the map, so pointer activity over the chart
            // postpones the idle auto-trace.
            _TimeCounterTraceLine = 0;
        }
        private void Palette_MouseDoubleClick(object sender, MouseEventArgs e)//响应双击事件
        {
            #region map
            if (MapEnabled)
            {
                // A double-click inside the map goes only to the map.
                if (Map.IsInRectangle(e.Location, map.ClientRectangle))
                {
                    map.OnMouseDoubleClick(e);
                    this.Refresh();
                    return;
                }
            }


            #endregion

            // A left double-click changes nothing beyond the repaint at the end.
            if (e.Button == MouseButtons.Left)
            {

            }
            else if (e.Button == MouseButtons.Right)//变更坐标原点
            {
                // A right double-click re-bases the axes at the clicked pixel: its data value,
                // rounded to the configured decimals, becomes the origin value and the origin
                // moves there; e.g. a click mapping to X 12.346 with XDecimalPalces 2 sets
                // XOriginValue 12.35.
                PointF clickedPoint = _Palette.PPoint2UPoint(new PointF(e.X, e.Y));
                _Palette.XOriginValue = Math.Round(clickedPoint.X, XDecimalPalces);
                _Palette.YOriginValue = Math.Round(clickedPoint.Y, YDecimalPalces);
                _Palette.OriginLocation = new Point(e.X, e.Y);
            }
            this.Refresh();
        }
        /// <summary>
        /// Arrows pan or zoom depending on Shift and Control; space and F1 to F5 plus the '+' and
        /// '-' keys forward to chartShortButton_Click tags.
        /// </summary>
        private void txtShortKeys_KeyDown(object sender, KeyEventArgs e)//键盘快捷键
        {
            switch (e.KeyCode)
            {
                #region left
                case Keys.Left:
                    // Shift moves the origin pixel one cell and its value one scale step together;
                    // with 40-pixel cells and XScaleValue 0.5, Shift+Left moves the origin 40
                    // pixels left and lowers XOriginValue by 0.5.
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X - _Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        _Palette.XOriginValue -= _Palette.XScaleValue;
                        SetMapPosition((int)e.KeyCode);
                    }
                    else if (e.Control)
                    {
                        // Control+Left zooms X out and Control+Right zooms in, then the traced
                        // line is kept in view; these branches do not call SetMapPosition.
                        _Palette.ZoomOutX();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        // A plain arrow moves only the origin pixel, by PaletteMovingSpeed cells,
                        // leaving origin values unchanged.
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X - PaletteMovingSpeed * this.Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        SetMapPosition((int)e.KeyCode);
                    }
                    this.Refresh();
                    break;
                #endregion
                #region up
                // Screen Y grows downward, so Up lowers the origin's Y pixel while Shift+Up raises
                // YOriginValue; Down mirrors both signs.
                case Keys.Up:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y - _Palette.GridCellHeight);
                        _Palette.YOriginValue += _Palette.YScaleValue;
                        SetMapPosition((int)e.KeyCode);
                    }
                    else if (e.Control)
                    {
                        // Control+Up zooms Y in and Control+Down zooms it out.
                        _Palette.ZoomInY();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y - PaletteMovingSpeed * this.Palette.GridCellHeight);
                        SetMapPosition((int)e.KeyCode);
                    }
                    this.Refresh();
                    break;
                #endregion
                #region right
                case Keys.Right:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X + _Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        _Palette.XOriginValue += _Palette.XScaleValue;
                        SetMapPosition((int)e.KeyCode);
                    }
                    else if (e.Control)
                    {
                        _Palette.ZoomInX();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X + PaletteMovingSpeed * this.Palette.GridCellWidth, _Palette.OriginLocation.Y);
                        SetMapPosition((int)e.KeyCode);
                    }
                    this.Refresh();
                    break;
                #endregion
                #region down
                case Keys.Down:
                    if (e.Shift)
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y + _Palette.GridCellHeight);
                        _Palette.YOriginValue -= _Palette.YScaleValue;
                        SetMapPosition((int)e.KeyCode);
                    }
                    else if (e.Control)
                    {
                        _Palette.ZoomOutY();
                        AutoTraceLine(_AutoTraceLineName);
                    }
                    else
                    {
                        _Palette.OriginLocation = new Point(_Palette.OriginLocation.X, _Palette.OriginLocation.Y + PaletteMovingSpeed * this.Palette.GridCellHeight);
                        SetMapPosition((int)e.KeyCode);
                    }
                    this.Refresh();
                    break;
                #endregion
                #region space
                // Space does the same as the reset toolbar button.
                case Keys.Space://space
                    chartShortButton_Click("reset");
                    break;
                #endregion
                #region F1:show/hide
                // F1 shows or hides the toolbar buttons.
                case Keys.F1:
                    chartShortButton_Click("switch");
                    break;
                #endregion
                #region F2:save chart
                // F2 opens the save dialog, which writes either chart data or an image.
                case Keys.F2://F2保存图表
                    chartShortButton_Click("save");
                    break;
                #endregion
                #region F3 Import
                case Keys.F3://import
                    chartShortButton_Click("import");
                    break;
                #endregion
                #region F4 window
                case Keys.F4://window
                    chartShortButton_Click("window");
                    break;
                #endregion
                #region F5 Config
                // F5 opens the settings dialog on its own thread.
                case Keys.F5:///F5配置项
                    chartShortButton_Click("config");
                    break;
                #endregion
                #region +
                // The '+' and '-' keys zoom both axes, like the toolbar buttons and the mouse
                // wheel.
                case Keys.Oemplus:// +
                    chartShortButton_Click("zoomin");
                    break;
                #endregion
                #region F6
                case Keys.F6:
                    break;
                #endregion
                #region -
                case Keys.OemMinus:
                    chartShortButton_Click("zoomout");
                    break;
                #endregion
                #region F9 fitALL
                case Keys.F9://F9 
                    break;
                #endregion
                #region pgup
                case Keys.PageUp:
                    break;
                #endregion
                #region pgdown
                case Keys.PageDown:
                    break;
                #endregion
                #region end

                case Keys.End:
                    break;
                #endregion
                #region home

                case Keys.Home:
                    break;
                #endregion
                #region F7
                case Keys.F7:
                    break;
                #endregion
                #region F8
                case Keys.F8:
                    break;
                #endregion
                #region '<'
                case Keys.Oemcomma:
                    break;
                #endregion
                default:
                    break;
            }
            // Clearing after every key stops typed characters collecting in the hidden text box.
            txtShortKeys.Clear();
            _TimeCounterTraceLine = 0;
        }
        /// <summary>
        /// Only a delta of exactly +120 or -120, one wheel notch, is handled; larger or finer
        /// deltas are ignored. The rotation cursor set here stays until the next mouse up.
        /// </summary>
        private void txtFocus_MouseWheel(object sender, MouseEventArgs e)//响应鼠标滚轮
        {
            if (e.Delta == 120)//z轴向上滚动
            {
                this.Cursor = MyCursors.Clockwise;
                chartShortButton_Click("zoomin");
            }
            if (e.Delta == -120)//向下滚动
            {
                this.Cursor = MyCursors.AntiClockwise;
                chartShortButton_Click("zoomout");
            }
        }

        #endregion 绘图响应事件
        #region 上部工具条响应事件
        /// <summary>
        /// The item's Tag is trimmed and lower-cased, so the designer tags "Config" and "Window"
        /// become "config" and "window"; "window" and "adjust" have no case in the dispatcher, so
        /// those buttons act only through their drop-downs.
        /// </summary>
        private void toolBtn_Ctrl_Click(object sender, EventArgs e)
        {
            object tag = (sender as ToolStripItem).Tag;
            if (tag != null)
            {
                chartShortButton_Click(tag.ToString().Trim().ToLower());
            }

        }
        /// <summary>
        /// 绘图面板顶部快捷按钮事件
        /// </summary>
        /// <param name="tag"></param>
        private void chartShortButton_Click(string tag)
        {
            // Unknown tags fall through the switch and only reset the idle counter at the end.
            switch (tag)
            {
                case "zoomin"://放大图
                    _Palette.ZoomIn();
                    // SetMapPosition leaves any auto-trace or fit state before the repaint, so the
                    // new zoom is not overridden.
                    SetMapPosition(tag);
                    this.Refresh();
                    break;
                case "zoomout"://缩小图
                    _Palette.ZoomOut();
                    SetMapPosition(tag);
                    this.Refresh();
                    break;
                case "switch"://显示/关闭工具按钮
                    ToolSrtipSwitch();
                    break;
                // The replace warning appears only when lines already exist, with No as the
                // default button.
                case "import"://导入

                    OpenFileDialog ofD = new OpenFileDialog();
                    ofD.Filter = "Charting Data(*.Cht)|*.Cht";
                    if (ofD.ShowDialog() == DialogResult.OK)
                    {
                        string filename = ofD.FileName;
                        if (this._LineCollection.Count > 0)
                        {
                            if (MessageBox.Show("导入新文件会替换掉绘图面板内已有的曲线,是否仍然继续？", "导入", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                return;
                        }
                        // LoadChart returns false for a missing file or any failure while reading
                        // or applying it.
                        if (!this.LoadChart(filename))
                        {
                            MessageBox.Show("导入数据文件出错,非法的数据文件或数据被破坏！");
                        }
                    }
                    break;
                case "save"://保存图像
                    // SaveBitmap decides between chart data and image from the chosen file
                    // extension.
                    this.SaveBitmap();
                    this.Refresh();
                    break;
                case "reset":
                    // ReSetPalette already repaints; the map is then repositioned and the chart
                    // repainted again.
                    ReSetPalette();
                    SetMapPosition(tag);
                    this.Refresh();
                    break;
                case "config":
                    ShowSetting(); //设置颜色
                    break;
            }

            // Every shortcut action, recognised or not, postpones the idle auto-trace.
            _TimeCounterTraceLine = 0;
        }
        /// <summary>
        /// Acts only for "zoomin", "zoomout" and "reset"; other tags are ignored.
        /// </summary>
        private void SetMapPosition(string tag)//响应4个放大缩小等改变view的操作
        {
            List<string> listTags = new List<string>();
            listTags.AddRange(new string[] { "zoomin", "zoomout", "reset" });
            if (listTags.Contains(tag))
            {
                SetNormalState();
                if (MapEnabled && MapVisible)
                {
                    this._Palette.Reset_SetMapPosition(_LineCollection, map);
                }
            }
        }
        /// <summary>
        /// 设定MAP的位置
        /// </summary>
        /// <param name="keyValue">键盘改变方向值</param>
        private void SetMapPosition(int keyValue)
        {
            // Acts only for the four arrow key codes; the key is passed on so Reset_SetMapPosition
            // receives the direction as well as the lines and map.
            List<int> listKeyValue = new List<int>();
            listKeyValue.AddRange(new int[] { (int)Keys.Left, (int)Keys.Up, (int)Keys.Right, (int)Keys.Down });
            if (listKeyValue.Contains(keyValue))
            {
                SetNormalState();
                if (MapEnabled && MapVisible)
                {
                    this._Palette.Reset_SetMapPosition(_LineCollection, map, keyValue);
                }
            }
        }
        /// <summary>
        /// Runs on every paint while the map is visible; repositions the map only when the
        /// visible-point count changed or an auto-trace moved the view.
        /// </summary>
        private void ReSetMapPosition()
        {
            if (_PalettePointCount != this.Palette.GetPalettePointCount(Lines) || _HappenAutoTrace)
            {
                // After an auto-trace move the stored count is left as it was, so a count change
                // is still caught on a later paint.
                if (!_HappenAutoTrace)
                {
                    if (_PalettePointCount == 0)
                    {
                        _PalettePointCount = this.Palette.GetPalettePointCount(Lines);
                        // The first time points appear, the count is stored and the chart
                        // repainted at once; the nested paint finds equal counts and skips this
                        // block unless an auto-trace flag is pending.
                        this.Refresh();
                    }
                    else
                    {
                        _PalettePointCount = this.Palette.GetPalettePointCount(Lines);
                    }
                }
                // Cleared before repositioning so each KeepLineInWindow move triggers at most one
                // reposition.
                _HappenAutoTrace = false;
                this.Palette.Reset_SetMapPosition(Lines, map);
            }

        }
        /// <summary>
        /// The settings dialog runs on a new thread, so this returns immediately and the chart
        /// keeps painting; the dialog reports back through RefreshPalette.
        /// </summary>
        private void ShowSetting()
        {
            Thread settingThread = new Thread(new ThreadStart(ShowSettingDialog));
            settingThread.Start();
        }
        /// <summary>
        /// 单线程显示配置窗口
        /// </summary>
        private void ShowSettingDialog()
        {
            // The named mutex's out value tells whether this call created it; if not, another
            // dialog holds it and this call closes its handle and returns, so at most one settings
            // dialog is open per mutex name at a time, across every Chart sharing that name.
            bool first = false;
            Mutex singleDialog = new Mutex(false, "___", out first);
            try
            {
                if (!first)
                {
                    singleDialog.Close();
                    return;
                }
            }
            catch { }
            // The dialog receives this chart; OK repaints through RefreshPalette because this code
            // runs off the UI thread.
            frmSetting setting = new frmSetting(this);
            if (setting.ShowDialog() == DialogResult.OK)
            {
                RefreshPalette();
            }
            // Closing the handle frees the name for the next dialog once no other handle remains.
            singleDialog.Close();

        }
        /// <summary>
        /// 刷新绘图面板
        /// </summary>
        public void RefreshPalette()
        {
            //强制跨线程刷新Invoke
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run RefreshPalette again, where
                // InvokeRequired is false and Refresh runs directly.
                RefreshPaletteEventHandler d = new RefreshPaletteEventHandler(RefreshPalette);
                this.Invoke(d);
            }
            else
            {
                this.Refresh();
            }
        }
        /// <summary>
        /// Parameterless delegate used only to marshal RefreshPalette onto the UI thread.
        /// </summary>
        private delegate void RefreshPaletteEventHandler();
        /// <summary>
        ///工具条快捷切换
        /// </summary>
        private void ToolSrtipSwitch()
        {
            // Each call flips every button and separator; toolBtn_Ctrl itself is never hidden, so
            // the toolbar can always be toggled back.
            toolStripButton1.Visible = !toolStripButton1.Visible;
            toolStripButton2.Visible = !toolStripButton2.Visible;
            toolStripButton3.Visible = !toolStripButton3.Visible;
            if (_ImportButtonVisible)
                tbtnImport.Visible = !tbtnImport.Visible;
            else
                tbtnImport.Visible = false;
            tbtnAdjust.Visible = !tbtnAdjust.Visible;
            toolStripButton6.Visible = !toolStripButton6.Visible;
            toolStripButton7.Visible = !toolStripButton7.Visible;
            tbtnWindow.Visible = !tbtnWindow.Visible;

            toolStripSeparator2.Visible = !toolStripSeparator2.Visible;
            toolStripSeparator3.Visible = !toolStripSeparator3.Visible;
            toolStripSeparator5.Visible = !toolStripSeparator5.Visible;
            toolStripSeparator6.Visible = !toolStripSeparator6.Visible;
            toolStripSeparator7.Visible = !toolStripSeparator7.Visible;
            // The toggle button's check state and icon follow toolStripButton1's visibility.
            if (toolStripButton1.Visible)
            {
                toolBtn_Ctrl.CheckState = CheckState.Checked;
                toolBtn_Ctrl.Image = Resources.Navigate_Show.ToBitmap();
            }
            else
            {
                toolBtn_Ctrl.CheckState = CheckState.Unchecked;
                toolBtn_Ctrl.Image = Resources.Navigate_Hide.ToBitmap();
            }
            // Hiding or showing items changes the toolbar width, so its left edge is re-anchored
            // to the right side.
            toolDrawer.Left = this.Width - toolDrawer.Width - 4;
        }
        #endregion
        private void Palette_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking the chart gives focus to the hidden text box, which is how arrow keys,
            // function keys and the wheel reach their handlers.
            txtShortKeys.Select();
        }
        #region public methods

        /// <summary>
        /// 绘制曲线
        /// </summary>
        public void AddLine(Line line)
        {
            // Lines that are null or have a blank name are ignored. A line with an existing name
            // replaces the old one, and DeleteLine drops the old drop-down entry first, so the
            // entry is rebuilt. No repaint happens here.
            if (line == null || line.Name.Trim() == string.Empty)
                return;
            if (_LineCollection.ContainsKey(line.Name))
            {
                DeleteLine(line.Name);
            }
            _LineCollection.Add(line.Name, line);
            AddLineItem(this.tbtnAdjust, line.Name);
            // Pans the view toward the new line only when its exact type is Line; for cross-line
            // markers the name exists but the type check fails, so nothing moves.
            AutoTraceLine(line.Name);//绘制线条后根据线条自动调整坐标系，使能最好的绘制曲线
        }
        /// <summary>
        /// 绘制曲线
        /// </summary>
        public void AddLine(string linename, PointF[] points)
        {
            // Builds a plain Line from the points and goes through AddLine, so replacement and
            // auto-trace rules apply.
            Line line = new Line(linename);
            line.AddPoints(points);
            AddLine(line);
        }
        /// <summary>
        /// 绘制曲线
        /// </summary>
        public void AddLine(string linename, PointF[] points, Pen pen)
        {
            Line line = new Line(linename);
            line.AddPoints(points);
            line.Pen = pen;
            AddLine(line);
        }
        /// <summary>
        /// 绘制固定X坐标线
        /// </summary>
        public void AddCrossLineNS(string linename, float x1, float x2)
        {
            // CrossLineNS is a Line subtype, so it is stored and drawn but gets no drop-down entry
            // and is never auto-traced.
            CrossLineNS cl = new CrossLineNS(linename);
            cl.X1 = x1;
            cl.X2 = x2;
            AddLine(cl);
        }
        /// <summary>
        /// 绘制固定X坐标线
        /// </summary>
        public void AddCrossLineNS(string linename, float x)
        {
            // A single X value draws a marker whose two X coordinates are equal.
            AddCrossLineNS(linename, x, x);
        }
        /// <summary>
        /// 绘制固定X坐标线
        /// </summary>
        public void AddCrossLineNS(string linename, float x1, float x2, Pen pen)
        {
            // The Pen is set by looking the name up after AddLine; a blank name makes AddLine skip
            // the line and this lookup throws KeyNotFoundException.
            AddCrossLineNS(linename, x1, x2);
            _LineCollection[linename].Pen = pen;
        }
        /// <summary>
        /// 绘制固定X坐标线
        /// </summary>
        public void AddCrossLineNS(string linename, float x, Pen pen)
        {
            AddCrossLineNS(linename, x, x, pen);
        }
        /// <summary>
        /// 绘制固定Y坐标线
        /// </summary>
        public void AddCrossLineWE(string linename, float y1, float y2)
        {
            // CrossLineWE holds Y1 and Y2 and, like the NS marker, is excluded from the drop-down
            // and from auto-tracing.
            CrossLineWE cl = new CrossLineWE(linename);
            cl.Y1 = y1;
            cl.Y2 = y2;
            AddLine(cl);
        }
        /// <summary>
        /// 绘制固定Y坐标线
        /// </summary>
        public void AddCrossLineWE(string linename, float y)
        {
            AddCrossLineWE(linename, y, y);
        }
        /// <summary>
        /// 绘制固定Y坐标线
        /// </summary>
        public void AddCrossLineWE(string linename, float y1, float y2, Pen pen)
        {
            // Same lookup as the NS overload, so a blank name throws here too.
            AddCrossLineWE(linename, y1, y2);
            _LineCollection[linename].Pen = pen;
        }
        /// <summary>
        /// 绘制固定Y坐标线
        /// </summary>
        public void AddCrossLineWE(string linename, float y, Pen pen)
        {
            AddCrossLineWE(linename, y, y, pen);
        }
        /// <summary>
        /// 删除固定坐标轴
        /// </summary>
        public void DeleteCrossLines()
        {
            // Keys are gathered first because removing from a Dictionary while enumerating it
            // throws; drop-down items are untouched since cross lines never get one, and no
            // repaint is made.
            List<string> keys = new List<string>();
            if (_LineCollection != null)
            {
                foreach (string key in _LineCollection.Keys)
                {
                    if (_LineCollection[key] is CrossLineWE || _LineCollection[key] is CrossLineNS)
                    {
                        keys.Add(key);
                    }
                }
            }
            foreach (string key in keys)
            {
                _LineCollection.Remove(key);
            }
        }
        /// <summary>
        /// 绘制追加曲线
        /// </summary>
        public void AppendPoints(string linename, PointF[] points)
        {
            // For an existing line the points are appended and its pen and tip kept, with no
            // auto-trace or repaint; only a new line goes through AddLine and its auto-trace.
            Line line;
            if (ContainLine(linename))
            {
                line = _LineCollection[linename];
                line.AddPoints(points);
            }
            else
            {
                line = new Line(linename);
                line.AddPoints(points);
                AddLine(line);
            }
        }
        /// <summary>
        /// 绘制追加曲线
        /// </summary>
        public void AppendPoints(string linename, PointF[] points, string tip)
        {
            Line line;
            if (ContainLine(linename))
            {
                line = _LineCollection[linename];
                // The tip is overwritten on every call, not only when the line is created.
                line.Tip = tip;
                line.AddPoints(points);
            }
            else
            {
                line = new Line(linename);
                line.Tip = tip;
                line.AddPoints(points);
                AddLine(line);
            }
        }
        /// <summary>
        /// 绘制曲线(追加一个点)
        /// </summary>
        public void AppendPoints(string linename, PointF point)
        {
            // Single-point overloads wrap the point in a one-element array and reuse the array
            // versions.
            AppendPoints(linename, new PointF[] { point });
        }
        /// <summary>
        /// 绘制曲线（追加一个点）
        /// </summary>
        public void AppendPoints(string linename, float x, float y)
        {
            AppendPoints(linename, new PointF[] { new PointF(x, y) });
        }
        /// <summary>
        /// 绘制曲线（追加一个点）
        /// </summary>
        public void AppendPoints(string linename, float x, float y, string tip)
        {
            AppendPoints(linename, new PointF[] { new PointF(x, y) }, tip);
        }
        /// <summary>
        /// 删除曲线
        /// </summary>
        public void DeleteLine(string linename)
        {
            // Removing a missing name does nothing; the drop-down entry is found by key because
            // AddLineItem sets each item's Name to the raw line name.
            _LineCollection.Remove(linename);
            if (tbtnAdjust.DropDownItems.ContainsKey(linename))
            {
                tbtnAdjust.DropDownItems.RemoveByKey(linename);
            }
        }
        /// <summary>
        /// 删除所有曲线
        /// </summary>
        public void DeleteLine()
        {
            // Removes cross-line markers as well, and every drop-down entry.
            _LineCollection.Clear();
            tbtnAdjust.DropDownItems.Clear();
        }
        /// <summary>
        /// 判断是否已存在曲线
        /// </summary>
        public bool ContainLine(string linename)
        {
            // Equivalent to ContainsKey; a null name throws ArgumentNullException from the
            // dictionary.
            if (_LineCollection.ContainsKey(linename))
                return true;
            return false;

        }
        /// <summary>
        /// 用于保存图表,输出图片等操作之前， 备份默认的绘图板属性。
        /// </summary>
        public void SaveDefaultPalette()
        {
            // Copies the palette's properties into the clone that ReSetPalette later restores
            // from; Chart_Load calls it after loading the theme.
            Serialize.CopyPropertyValue(this._Palette, this._Palette_Clone, true);
        }
        /// <summary>
        /// 保存当前的chart到指定的文件
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveChart(string filename)
        {
            // The cursor is restored in the finally block, so it resets on success and on failure
            // alike.
            this.Cursor = Cursors.WaitCursor;

            try
            {
                SerializeChart sc = new SerializeChart();
                sc.FromChart(this);
                BinaryFormatter binFormat = new BinaryFormatter();
                if (File.Exists(filename))
                {
                    // Deleting first means OpenOrCreate writes into an empty file, so no bytes of
                    // a longer old file remain.
                    File.Delete(filename);
                }

                using (Stream fstream = new FileStream(filename, FileMode.OpenOrCreate))
                {
                    binFormat.Serialize(fstream, sc);
                }
                return true;
            }
            catch
            {
                // Any failure while capturing, deleting or writing is reported only as false.
                return false;
            }
            finally { this.Cursor = Cursors.Default; }
        }
        /// <summary>
        /// 加载指定的chart文件
        /// 注意：加载chart文件会清除当前Chart所有数据
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadChart(string filename)
        {
            // The missing-file check sits before the try, so it restores the cursor itself.
            this.Cursor = Cursors.WaitCursor;
            if (!File.Exists(filename))
            {
                this.Cursor = Cursors.Default;
                return false;
            }
            try
            {
                BinaryFormatter binFormat = new BinaryFormatter();
                // Type lookups during deserialization go through SerializeChartBinder.
                binFormat.Binder = new SerializeChartBinder();
                SerializeChart sc;
                using (Stream fstream = new FileStream(filename, FileMode.Open))
                {
                    sc = (SerializeChart)binFormat.Deserialize(fstream);
                }
                // Applied only after the whole file has been read, so a read failure leaves the
                // chart's current lines and settings in place.
                sc.ToChart(this);
                this.Refresh();
                return true;
            }
            catch
            {
                return false;
            }
            finally { this.Cursor = Cursors.Default; }
        }
        /// <summary>
        /// 系统用户自定义颜色方案到指定的文件，包括背景颜色，坐标轴颜色，网格颜色
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveUserSetting(string filename)
        {
            // The values come from the line named "PressureLine"; if it is absent the indexer
            // throws and false is returned, possibly after the Theme folder and empty file were
            // already created.
            try
            {
                // The Theme folder is created under the startup path whatever folder filename
                // points to.
                if (!Directory.Exists(Application.StartupPath + "\\Theme")) Directory.CreateDirectory(Application.StartupPath + "\\Theme");
                if (!File.Exists(filename)) File.Create(filename).Close();
                // Each value is written through a new iProfile instance for the same file, under
                // section and key names that must match what a reader expects.
                iProfile.CreateInstance(filename).SetValue("LineProperty", "LineColor", this.Lines["PressureLine"].Pen.Color.Name);
                iProfile.CreateInstance(filename).SetValue("LineProperty", "LineWidth", this.Lines["PressureLine"].Pen.Width.ToString());
                iProfile.CreateInstance(filename).SetValue("LineProperty", "LineMark", this.Lines["PressureLine"].MarkStyle.ToString());
                iProfile.CreateInstance(filename).SetValue("LineProperty", "ShowLine", this.Lines["PressureLine"].Visible.ToString());
                iProfile.CreateInstance(filename).SetValue("LineProperty", "ShowName", this.Lines["PressureLine"].ShowName.ToString());
                iProfile.CreateInstance(filename).SetValue("LineProperty", "ShowCoordinates", this.Lines["PressureLine"].ShowPointCoordinate.ToString());
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "XScale", this.XScale.ToString());
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "XCooridnateOrigin", this.XOriginValue.ToString());
                // The zoom scales are written as the integer percentages the XZoomScale and
                // YZoomScale properties return.
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "XZoomScale", this.XZoomScale.ToString());
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "XCoordinateVertical", this.XCoordinateDirectionVertical.ToString());
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "YScale", this.YScale.ToString());
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "YCoordianteOrigin", this.YOriginValue.ToString());
                iProfile.CreateInstance(filename).SetValue("AxisProperty", "YZoomScale", this.YZoomScale.ToString());
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// 用户自定义颜色方案到指定的文件，包括背景颜色，坐标轴颜色，网格颜色
        /// </summary>
        /// <returns></returns>
        public bool SavePaletteTheme(string filename)
        {
            // Saves only the IsSaveTheme flag, back colour, axis colour and width and grid colour,
            // which LoadPaletteTheme reads back.
            try
            {
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                if (!Directory.Exists(Application.StartupPath + "\\Theme"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Theme");
                }
                SerializeTheme st = new SerializeTheme();
                st.IsSaveTheme = this.IsSaveTheme;
                st.BackColor = this.BackColor;
                st.AxisColor = this.Palette.AxisPen.Color;
                st.GridColor = this.Palette.GridPen.Color;
                st.AxisWidth = this.Palette.AxisPen.Width;

                BinaryFormatter binFormat = new BinaryFormatter();
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                Stream fstream = new FileStream(filename, FileMode.OpenOrCreate);
                binFormat.Serialize(fstream, st);
                fstream.Close();
                fstream.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 加载自定义颜色方案。
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadPaletteTheme(string filename)
        {
            // True means the file was read, even when its flag was false and nothing was applied;
            // false only for a missing file or a failure.
            if (!File.Exists(filename))
                return false;
            try
            {

                BinaryFormatter binFormat = new BinaryFormatter();
                SerializeTheme st;
                using (Stream fstream = new FileStream(filename, FileMode.Open))
                {
                    st = (SerializeTheme)binFormat.Deserialize(fstream);
                }
                // Colours are applied only when the theme was saved with its flag set, and the
                // chart then keeps the flag set.
                if (st.IsSaveTheme)
                {
                    this.IsSaveTheme = true;
                    this.BackColor = st.BackColor;
                    this.Palette.AxisPen.Color = st.AxisColor;
                    this.Palette.AxisPen.Width = st.AxisWidth;
                    this.Palette.GridPen.Color = st.GridColor;
                    this.Refresh();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 保存绘图板图像
        /// </summary>
        private void SaveBitmap()
        {
            #region save bmp or save chart
            // The dialog's filter offers chart data and JPEG images; the choice is then made from
            // the typed extension.
            SaveFileDialog saveFD = new SaveFileDialog();
            saveFD.Filter = "Charting Data(*.Cht)|*.Cht|Images(*.Jpeg)|*.Jpeg";
            if (saveFD.ShowDialog() == DialogResult.OK)
            {
                string filename = saveFD.FileName;
                // The extension is the text after the last '.', lower-cased; a name with no dot
                // yields the whole name, which then falls to the image branch.
                string[] parts = filename.Split('.');
                string extension = parts[parts.Length - 1];
                extension = extension.ToLower();
                if (extension == "cht")
                {
                    if (!this.SaveChart(filename))
                    {
                        MessageBox.Show("保存数据文件出错！");
                    }
                }
                else
                {
                    ImageFormat format = ImageFormat.Jpeg;

                    // The extension is matched case-insensitively against ImageFormat's static
                    // property names, so "jpeg" selects Jpeg and "png" would select Png; anything
                    // unmatched keeps the Jpeg default.
                    foreach (PropertyInfo prop in typeof(ImageFormat).GetProperties())
                    {
                        if (prop.Name.ToLower() == extension)
                        {
                            // Static properties are read with a null target.
                            format = (ImageFormat)prop.GetValue(null, null);
                            break;
                        }
                    }
                    // Renders off-screen at palette size on a white background with the grid and
                    // lines only; the map and crosshair are left out.
                    Bitmap bitmap = new Bitmap(this._Palette.Width, this._Palette.Height);
                    Graphics g = Graphics.FromImage(bitmap);

                    #region 绘图优化

                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.CompositingQuality = CompositingQuality.HighQuality;

                    #endregion

                    g.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
                    this._Palette.Draw(g);
                    //绘制曲线
                    this._Palette.DrawLines(g, this._LineCollection);
                    try
                    {
                        // A failed save shows a message; the bitmap and graphics are disposed
                        // afterwards either way.
                        bitmap.Save(filename, format);
                    }
                    catch
                    {
                        MessageBox.Show("保存图像文件出错！");
                    }
                    bitmap.Dispose();
                    g.Dispose();
                    saveFD.Dispose();
                }
            }
            #endregion
        }
        /// <summary>
        /// 返回快照
        /// </summary>
        /// <returns></returns>
        public Bitmap SnapShot()
        {
            // Same off-screen rendering as image export; the caller owns the returned bitmap and
            // must dispose it, while the Graphics is disposed here.
            Bitmap bitmap = new Bitmap(this._Palette.Width, this._Palette.Height);
            Graphics g = Graphics.FromImage(bitmap);

            #region 绘图优化

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.CompositingQuality = CompositingQuality.HighQuality;

            #endregion

            g.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
            this._Palette.Draw(g);
            //绘制曲线
            this._Palette.DrawLines(g, this._LineCollection);
            g.Dispose();
            return bitmap;
        }

        /// <summary>
        /// 自动跟踪曲线。
        /// </summary>
        /// <param name="linename">曲线名</param>
        public void AutoTraceLine(string linename)
        {
            //图表中没有存在指定的曲线名把linename赋值成第一个曲线的名
            if (!this.Lines.ContainsKey(linename))
            {
                // When the name is unknown, the first entry of exact type Line in enumeration
                // order is used and stored as the traced name; with no such entry nothing changes.
                foreach (string s in this.Lines.Keys)
                {
                    if (this.Lines[s].GetType().Equals(typeof(Line)))
                    {
                        linename = s;
                        _AutoTraceLineName = s;
                        break;
                    }
                }
            }
            // The type test excludes subclasses such as the cross-line markers.
            if (_LineCollection.ContainsKey(linename) && _LineCollection[linename].GetType().Equals(typeof(Line)))
            {
                Line line = _LineCollection[linename];
                // Called twice because KeepLineInWindow fixes only X or only Y per call (else-if),
                // so a point off both axes needs a second pass for Y.
                KeepLineInWindow(line);
                KeepLineInWindow(line);
            }

        }
        /// <summary>
        /// 当前控件状态重置为缺省值
        /// </summary>
        private void ReSetPalette()
        {
            // Reset returns to Normal, restores scale and decimal places from the clone and picks
            // a traced line; origin values are not restored from the clone.
            _DrawingState = DrawingState.Normal;
            ClearAllAutoTracingChecked();
            _Palette.XScaleValue = _Palette_Clone.XScaleValue;
            _Palette.YScaleValue = _Palette_Clone.YScaleValue;
            _Palette.XDecimalPalces = _Palette_Clone.XDecimalPalces;
            _Palette.YDecimalPalces = _Palette_Clone.YDecimalPalces;

            // Same fallback as AutoTraceLine: a missing traced name becomes the first plain Line.
            if (!this.Lines.ContainsKey(_AutoTraceLineName))
            {
                foreach (string s in this.Lines.Keys)
                {
                    if (this.Lines[s].GetType().Equals(typeof(Line)))
                    {
                        _AutoTraceLineName = s;
                        break;
                    }
                }
            }
            PositionLine();//first positionline to ensure the ReferenceLine is in the window
            PositionLine();//second positionline to ensure the ReferenceLine is in the window left corner

            // The origin ends three cells in from the left and three cells up from the bottom;
            // with 40×30 cells and a height of 297 that is (120, 207).
            _Palette.OriginLocation = new Point(3 * this._Palette.GridCellWidth, this.Height - 3 * this._Palette.GridCellHeight);
            this.Refresh();
        }
        /// <summary>
        ///  自动跟踪最上层的曲线
        /// </summary>
        private void PositionLine()
        {
            // Acts only on the traced line's last point, and only when it is within one scale step
            // of an edge or beyond it.
            if (_LineCollection.ContainsKey(_AutoTraceLineName))
            {
                Line line = _LineCollection[_AutoTraceLineName];
                if (line.Points != null)
                {
                    // Data extremes within 1 space unit of graph edges.
                    if (line.Points.Count > 0)
                    {
                        // If X is near an edge the origin value is set so the end point sits three
                        // scale steps right of it, e.g. end X 20 with XScaleValue 0.5 gives
                        // XOriginValue 18.5; Y is checked only when X is fine and uses two steps.
                        if (line.EndPoint.X < this.Palette.MiniX + this.Palette.XScaleValue ||
                            line.EndPoint.X > this.Palette.MaxiX - this.Palette.XScaleValue)
                        {
                            _Palette.XOriginValue = line.EndPoint.X - 3 * _Palette.XScaleValue;
                        }
                        else if (line.EndPoint.Y < this.Palette.MiniY + this.Palette.YScaleValue ||
                            line.EndPoint.Y > this.Palette.MaxiY - this.Palette.YScaleValue)
                        {
                            _Palette.YOriginValue = line.EndPoint.Y - 2 * _Palette.YScaleValue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Like PositionLine, but it places the end point using the origin's current pixel position
        /// and sets _HappenAutoTrace so the map follows.
        /// </summary>
        private void KeepLineInWindow(Line line)
        {
            // A line with no points or a null point list leaves the view unchanged.
            if (line.Points != null)
            {
                // Data extremes within 1 space unit of graph edges.
                if (line.Points.Count > 0)
                {
                    if (line.EndPoint.X < this.Palette.MiniX + this.Palette.XScaleValue ||
                        line.EndPoint.X > this.Palette.MaxiX - this.Palette.XScaleValue)
                    {
                        // The cell count is integer division because OriginLocation.X and
                        // GridCellWidth are ints; origin at x=130 with 40-pixel cells gives
                        // (130−80)/40 = 1, so XOriginValue = EndPoint.X + XScaleValue.
                        _Palette.XOriginValue = line.EndPoint.X + ((_Palette.OriginLocation.X - 2 * _Palette.GridCellWidth) / _Palette.GridCellWidth) * _Palette.XScaleValue;
                        _HappenAutoTrace = true;
                    }
                    else if (line.EndPoint.Y < this.Palette.MiniY + this.Palette.YScaleValue ||
                        line.EndPoint.Y > this.Palette.MaxiY - this.Palette.YScaleValue)
                    {
                        // Counts the origin's distance up from the bottom edge, Height −
                        // OriginLocation.Y, in whole cells after subtracting two cells, the same
                        // way as the X case.
                        _Palette.YOriginValue = line.EndPoint.Y + ((_Palette.Height - _Palette.OriginLocation.Y - 2 * _Palette.GridCellHeight) / _Palette.GridCellHeight) * _Palette.YScaleValue;
                        _HappenAutoTrace = true;
                    }

                }

            }
        }
        /// <summary>
        /// Adds an entry only for exact Line objects with no entry yet; the text shows the name in
        /// square brackets while Name keeps the raw name, which DeleteLine uses as its key.
        /// </summary>
        private void AddLineItem(ToolStripDropDownButton dropbutton, string linename)
        {
            if (_LineCollection.ContainsKey(linename))
            {
                Line line = _LineCollection[linename];
                if (line.GetType().Equals(typeof(Line)) && !dropbutton.DropDownItems.ContainsKey(linename))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem("[" + linename + "]");
                    item.Name = linename;
                    item.Click += new EventHandler(toolStripMenuItem_Click);
                    dropbutton.DropDownItems.Add(item);
                }
            }
        }
        /// <summary>
        /// Also called by the timer with null event args and the first entry as sender. The name is
        /// recovered from the text by removing every '[' and ']' and trimming, so text "[a[1]]"
        /// yields "a1".
        /// </summary>
        private void toolStripMenuItem_Click(object sender, EventArgs e)
        {
            string linename = (sender as ToolStripItem).Text;
            linename = linename.Replace("[", "").Replace("]", "").Trim();
            _AutoTraceLineName = linename;

            // Works like a radio group that can be all off: every check is cleared, then this
            // entry takes the opposite of its old state, and the drawing state follows.
            bool wasChecked = (sender as ToolStripMenuItem).Checked;
            ClearAllAutoTracingChecked();
            (sender as ToolStripMenuItem).Checked = !wasChecked;
            if ((sender as ToolStripMenuItem).Checked)
            {
                _DrawingState = DrawingState.AutoTrace;
            }
            else
            {
                _DrawingState = DrawingState.Normal;
            }
            this.Refresh();
        }
        /// <summary>
        /// The cast assumes every drop-down entry is a ToolStripMenuItem, which holds because
        /// AddLineItem adds only those.
        /// </summary>
        private void ClearAllAutoTracingChecked()//clear all tracingSettingMenuItem checked state
        {
            for (int i = 0; i < this.tbtnAdjust.DropDownItems.Count; i++)
                (this.tbtnAdjust.DropDownItems[i] as ToolStripMenuItem).Checked = false;
        }
        /// <summary>
        /// Called before manual view changes so auto-trace or fit mode stops overriding them; it
        /// only clears the menu checks when the state was not already Normal.
        /// </summary>
        private void SetNormalState()//设置绘图区为普通状态
        {
            if (_DrawingState != DrawingState.Normal)
            {
                ClearAllAutoTracingChecked();
                _DrawingState = DrawingState.Normal;
            }
        }
        /// <summary>
        /// Each resource string holds one text per language separated by '|', and the language's
        /// enum value picks the segment; only the three window menu items are translated.
        /// </summary>
        private void LoadLanguage(Language language)
        {
            int index = (int)language;
            menuFullScreen.Text = Resources.MenuFitScreen.Split('|')[index];
            menuFitWidth.Text = Resources.MenuFitWidth.Split('|')[index];
            menuFitHeight.Text = Resources.MenuFitHeight.Split('|')[index];
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Map visibility is kept on the Map object; the setter repaints immediately.
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置地图是否可见")]
        public bool MapVisible
        {
            set
            {
                map.Visible = value;
                this.Refresh();
            }
            get
            {
                return map.Visible;
            }
        }
        /// <summary>
        /// Disabling skips map painting and mouse routing but leaves the map's own visibility as it
        /// is.
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置地图是否可用")]
        public bool MapEnabled
        {
            set
            {
                mapEnabled = value;
                this.Refresh();
            }
            get
            {
                return mapEnabled;
            }
        }

        /// <summary>
        /// The map size is kept on the Map object; the setter repaints.
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置地图的大小")]
        public Size MapSize
        {
            set
            {
                map.Size = value;
                this.Refresh();
            }
            get
            {
                return map.Size;
            }
        }
        /// <summary>
        /// The setter does not retranslate anything; LoadLanguage runs only in Chart_Load.
        /// </summary>
        public Language Language
        {
            set { this.language = value; }
            get { return language; }
        }
        /// <summary>
        /// Returns the live palette; changes made through it are not repainted until something
        /// calls Refresh.
        /// </summary>
        [Category("Chart"), Browsable(false)]
        public Palette Palette
        {
            get { return this._Palette; }
        }

        [Category("Chart"), Browsable(true), Description("绘图面板随键盘移动的速度(每按一下方向键，移动的单元格的数量)")]
        public int PaletteMovingSpeed
        {
            get { return _PaletteMovingSpeed; }
            set { _PaletteMovingSpeed = value; }
        }
        /// <summary>
        /// 获取Chart控件内的线集合
        /// </summary>
        [Category("Chart"), Browsable(false), Description("获取Chart控件内的线集合")]
        public Dictionary<string, Line> Lines
        {
            // Returns the live dictionary; entries added or removed directly skip the drop-down
            // upkeep and auto-trace done by AddLine and DeleteLine.
            get { return _LineCollection; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置坐标轴的颜色")]
        public Color AxisColor
        {
            // Colour setters repaint immediately; the width setters below do not, so width changes
            // show on the next paint.
            set { this._Palette.AxisPen.Color = value; this.Refresh(); }
            get { return this._Palette.AxisPen.Color; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置坐标轴的宽度")]
        public float AxisWidth
        {
            get { return this._Palette.AxisPen.Width; }
            set { this._Palette.AxisPen.Width = value; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置网格线的颜色")]
        public Color GridLineColor
        {
            set { this._Palette.GridPen.Color = value; this.Refresh(); }
            get { return this._Palette.GridPen.Color; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置网格线的宽度")]
        public float GridLineWidth
        {
            set { this._Palette.GridPen.Width = value; }
            get { return this._Palette.GridPen.Width; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置一个值，指示网格是否可见.")]
        public bool GridLineVisible
        {
            set { this._Palette.GirdLineVisible = value; this.Refresh(); }
            get { return this._Palette.GirdLineVisible; }
        }
        [Category("Chart"), Browsable(true), Description(" 获取或设置标题字体")]
        public Font CaptionFont
        {
            set { this._Palette.CaptionFont = value; this.Refresh(); }
            get { return this._Palette.CaptionFont; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置坐标轴字体")]
        public Font AxisFont
        {
            set { this._Palette.AxisFont = value; this.Refresh(); }
            get { return this._Palette.AxisFont; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置一个值，指示是否显示鼠标右键交叉线")]
        public bool MouseCrossLineVisible
        {
            set { this._Palette.ShowMouseCrossLine = value; }
            get { return this._Palette.ShowMouseCrossLine; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置X轴标题")]
        public string XCaption
        {
            set { this._Palette.XCaption = value; this.Refresh(); }
            get { return this._Palette.XCaption; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置Y轴标题")]
        public string YCaption
        {
            set { this._Palette.YCaption = value; this.Refresh(); }
            get { return this._Palette.YCaption; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置X轴刻度")]
        public double XScale
        {
            // Changing a scale repaints at once, but ReSetPalette brings back the value stored in
            // the clone.
            set { this._Palette.XScaleValue = value; this.Refresh(); }
            get { return this._Palette.XScaleValue; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置Y轴刻度")]
        public double YScale
        {
            set { this._Palette.YScaleValue = value; this.Refresh(); }
            get { return this._Palette.YScaleValue; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置X轴原点值")]
        public double XOriginValue
        {
            set { this._Palette.XOriginValue = value; this.Refresh(); }
            // Origin value setters repaint but do not move the origin pixel.
            get { return this._Palette.XOriginValue; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置Y轴原点值")]
        public double YOriginValue
        {
            get { return this._Palette.YOriginValue; }
            set { this._Palette.YOriginValue = value; this.Refresh(); }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置网格单元的高度(像素)")]
        public int GridCellHeight
        {
            set { this._Palette.GridCellHeight = value; this.Refresh(); }
            get { return this._Palette.GridCellHeight; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置网格单元的宽度(像素)")]
        public int GridCellWidth
        {
            set { this._Palette.GridCellWidth = value; this.Refresh(); }
            get { return this._Palette.GridCellWidth; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置一个值，指示X轴的显示刻度坐标是否垂直显示")]
        public bool XCoordinateDirectionVertical
        {
            set { this._Palette.XCoordinateDirectionVertical = value; this.Refresh(); }
            get { return this._Palette.XCoordinateDirectionVertical; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置X轴小数点位数")]
        public int XDecimalPalces
        {
            set { this._Palette.XDecimalPalces = value; this.Refresh(); }
            get { return this._Palette.XDecimalPalces; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置Y轴小数点位数")]
        public int YDecimalPalces
        {
            set { this._Palette.YDecimalPalces = value; this.Refresh(); }
            get { return this._Palette.YDecimalPalces; }
        }
        /// <summary>
        /// Stored on the palette as a fraction: setting 25 stores 0.25, and reading truncates, so
        /// 0.257 reads back as 25.
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置X轴缩放比例:范围(0～99)")]
        public int XZoomScale
        {
            get { return (int)(_Palette.XZoomScale * 100); }
            set { _Palette.XZoomScale = value / 100.0; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置Y轴缩放比例:范围(0～99)")]
        public int YZoomScale
        {
            get { return (int)(_Palette.YZoomScale * 100); }
            set { _Palette.YZoomScale = value / 100.0; }
        }
        [Category("Chart"), Browsable(true), Description("获取或设置导入按钮是否可见")]
        public bool ImportButtonVisible
        {
            // Takes effect the next time ToolSrtipSwitch runs.
            set { _ImportButtonVisible = value; }
            get { return _ImportButtonVisible; }
        }
        [Category("Chart"), Browsable(true), Description("自动跟踪曲线计时器是否开启")]
        public bool AutoTraceLineTimerEnabled
        {
            // Maps directly onto tmrCounter, which the designer starts enabled with a 1000 ms
            // interval.
            set
            {
                this.tmrCounter.Enabled = value;
            }
            get { return this.tmrCounter.Enabled; }
        }
        /// <summary>
        /// Counted in timer ticks, which are one second each at the designer's interval.
        /// </summary>
        [Category("Chart"), Browsable(true), Description("自动跟踪曲线计时器的时间间隔(单位：秒)")]
        public int AutoTraceLineTimerInterval
        {
            get { return _AutoTraceLineTimerInterval; }
            set { _AutoTraceLineTimerInterval = value; }
        }
        /// <summary>
        /// 获取或设置绘图面板的背景颜色
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置绘图面板的背景颜色")]
        public override Color BackColor
        {
            // Overridden only to attach Chart designer attributes; the base control stores the
            // value, and themes save and restore it.
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }
        /// <summary>
        /// 获取或设置控件边框样式
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置控件边框样式")]
        public BorderStyle BorderStyle
        {
            // Re-exposes the base border style under the Chart category.
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }
        /// <summary>
        /// 获取或设置平滑处理方式。
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置此 Graphics 的呈现质量")]
        public SmoothingMode SmoothingMode
        {
            // The renderer property setters store the value only; it applies on the next OnPaint.
            get
            {
                return this._SmoothingMode;
            }
            set
            {
                this._SmoothingMode = value;
            }
        }
        /// <summary>
        /// 获取或设置合成图像绘制方式。
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取一个值，该值指定如何将合成图像绘制到此 Graphics")]
        public CompositingMode CompositingMode
        {
            get { return _CompositingMode; }
            set { _CompositingMode = value; }
        }
        /// <summary>
        /// 获取或设置合成图像的呈现质量。
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置绘制到此 Graphics 的合成图像的呈现质量")]
        public CompositingQuality CompositingQuality
        {
            get { return _CompositingQuality; }
            set { _CompositingQuality = value; }
        }
        /// <summary>
        /// 获取或设置缩放图像和调整大小的方式。 
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置与此 Graphics 关联的插补模式")]
        public InterpolationMode InterpolationMode
        {
            get { return _InterpolationMode; }
            set { _InterpolationMode = value; }
        }
        /// <summary>
        /// 获取或设置对象绘制方式。
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置一个值，该值指定在呈现此 Graphics 的过程中像素如何偏移")]
        public PixelOffsetMode PixelOffsetMode
        {
            get { return _PixelOffsetMode; }
            set { _PixelOffsetMode = value; }
        }
        /// <summary>
        /// 获取或设置将呈现文本个别字符反锯齿方式。
        /// </summary>
        [Category("Chart"), Browsable(true), Description("获取或设置与此 Graphics 关联的文本的呈现模式")]
        public System.Drawing.Text.TextRenderingHint TextRenderingHint
        {
            get { return _TextRenderingHint; }
            set { _TextRenderingHint = value; }
        }
        /// <summary>
        /// Lets code in the same assembly read or set the traced line's name without changing the
        /// drawing state.
        /// </summary>
        internal string AutoTraceLineName
        {
            set
            {
                _AutoTraceLineName = value;
            }
            get
            {
                return _AutoTraceLineName;
            }
        }
        #endregion
        #region Internal properties
        /// <summary>
        /// Read by SavePaletteTheme and set to true by LoadPaletteTheme when a theme is applied.
        /// </summary>
        internal bool IsSaveTheme
        {
            get { return _IsSaveTheme; }
            set { _IsSaveTheme = value; }
        }
        /// <summary>
        /// Sets the state without clearing the menu checks or repainting; the change applies on the
        /// next paint.
        /// </summary>
        internal DrawingState DrawingState
        {
            set
            {
                _DrawingState = value;
            }
            get
            {
                return _DrawingState;
            }
        }
        #endregion

        /// <summary>
        /// Forces a synchronous full repaint through Refresh.
        /// </summary>
        public void Update()
        {
            this.Refresh();
        }
        /// <summary>
        /// Skipped in the designer. The theme path is built from the parent form's full type name
        /// and this control's name, e.g. "App.MainForm.chart1.Theme" under the Theme folder. Any
        /// exception, such as a null ParentForm, skips the rest, including SaveDefaultPalette.
        /// </summary>
        private void Chart_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
                return;
            LoadLanguage(this.Language);//load language
            try
            {
                string themefilename = this.ParentForm.GetType().FullName + "." + this.Name + ".Theme";
                LoadPaletteTheme(Application.StartupPath + "\\Theme\\" + themefilename);
                if (MyCursors.InitializeMyCursors())
                {
                    _LeftMouseDownCursor = MyCursors.Moving;
                    _RightMouseDownCursor = MyCursors.MouseRightKey;
                }
                // Runs after the theme load, so Reset later restores the palette as it stood after
                // startup.
                SaveDefaultPalette();
            }
            catch { }
        }
        /// <summary>
        /// Once the idle count reaches the interval and the first drop-down entry is unchecked,
        /// that entry is clicked, switching to auto-tracing the first listed line; the count resets
        /// only then, so with the entry already checked it keeps rising and the check repeats every
        /// tick.
        /// </summary>
        private void tmrCounter_Tick(object sender, EventArgs e)
        {
            _TimeCounterTraceLine++;
            if (_TimeCounterTraceLine >= _AutoTraceLineTimerInterval)
            {
                if (tbtnAdjust.DropDownItems.Count > 0 && !(tbtnAdjust.DropDownItems[0] as ToolStripMenuItem).Checked)
                {
                    toolStripMenuItem_Click(tbtnAdjust.DropDownItems[0], null);
                    _TimeCounterTraceLine = 0;
                }
            }
        }

        /// <summary>
        /// 控件全屏显示
        /// </summary>
        public void FullScreen()
        {
            // Public fit and reset methods route through the same handlers as the menu and
            // toolbar.
            menuFullScreen_Click(null, null);
        }
        /// <summary>
        /// 控件适应宽度显示。
        /// </summary>
        public void FitWidth()
        {
            menuFitWidth_Click(null, null);
        }
        /// <summary>
        /// 控件适应高度显示。
        /// </summary>
        public void FitHeight()
        {
            menuFitHeight_Click(null, null);
        }
        /// <summary>
        /// 控件缺省显示。
        /// </summary>
        public void Reset()
        {
            chartShortButton_Click("reset");
        }

        /// <summary>
        /// Clears the auto-trace checks and sets the state; the fit itself happens in OnPaint on
        /// every repaint until something calls SetNormalState.
        /// </summary>
        private void menuFullScreen_Click(object sender, EventArgs e)
        {
            ClearAllAutoTracingChecked();
            _DrawingState = DrawingState.FullScreen;
            this.Refresh();
        }

        private void menuFitWidth_Click(object sender, EventArgs e)
        {
            ClearAllAutoTracingChecked();
            _DrawingState = DrawingState.FitWidth;
            this.Refresh();
        }

        private void menuFitHeight_Click(object sender, EventArgs e)
        {
            ClearAllAutoTracingChecked();
            _DrawingState = DrawingState.FitHeight;
            this.Refresh();
        }

        #region Component Designer generated code

        /// <summary>
        /// Container that disposes tmrCounter together with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolDrawer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripDropDownButton tbtnAdjust;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton toolBtn_Ctrl;
        private System.Windows.Forms.ToolStripButton tbtnImport;
        /// <summary>
        /// One-second tick source for the idle auto-trace countdown.
        /// </summary>
        private System.Windows.Forms.Timer tmrCounter;
        private System.Windows.Forms.ToolStripDropDownButton tbtnWindow;
        private System.Windows.Forms.ToolStripMenuItem menuFullScreen;
        private System.Windows.Forms.ToolStripMenuItem menuFitWidth;
        private System.Windows.Forms.ToolStripMenuItem menuFitHeight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Hidden focus target that receives the keyboard shortcuts and the mouse wheel.
        /// </summary>
        private System.Windows.Forms.TextBox txtShortKeys;

        /// <summary>
        /// Disposes the component container, then the control and its child controls through the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each toolbar item's Tag is the command string passed to chartShortButton_Click; the
        /// hidden text box is wired to the key and wheel handlers and the control itself to the
        /// mouse, resize and load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Chart));
            this.txtShortKeys = new System.Windows.Forms.TextBox();
            this.toolDrawer = new System.Windows.Forms.ToolStrip();
            this.tbtnWindow = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuFullScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFitWidth = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFitHeight = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnAdjust = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtn_Ctrl = new System.Windows.Forms.ToolStripButton();
            this.tmrCounter = new System.Windows.Forms.Timer(this.components);
            this.toolDrawer.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtShortKeys
            // 
            this.txtShortKeys.BackColor = System.Drawing.Color.White;
            this.txtShortKeys.Location = new System.Drawing.Point(26, 131);
            this.txtShortKeys.Name = "txtShortKeys";
            this.txtShortKeys.Size = new System.Drawing.Size(37, 22);
            this.txtShortKeys.TabIndex = 7;
            this.txtShortKeys.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.txtFocus_MouseWheel);
            this.txtShortKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtShortKeys_KeyDown);
            // 
            // toolDrawer
            // 
            this.toolDrawer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolDrawer.Dock = System.Windows.Forms.DockStyle.None;
            this.toolDrawer.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolDrawer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolDrawer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnWindow,
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripSeparator6,
            this.tbtnAdjust,
            this.toolStripSeparator2,
            this.toolStripButton3,
            this.toolStripSeparator3,
            this.tbtnImport,
            this.toolStripButton6,
            this.toolStripSeparator5,
            this.toolStripButton7,
            this.toolStripSeparator7,
            this.toolBtn_Ctrl});
            this.toolDrawer.Location = new System.Drawing.Point(11, 18);
            this.toolDrawer.Name = "toolDrawer";
            this.toolDrawer.Size = new System.Drawing.Size(283, 25);
            this.toolDrawer.TabIndex = 9;
            this.toolDrawer.Text = "toolStrip1";
            // 
            // tbtnWindow
            // 
            this.tbtnWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFullScreen,
            this.toolStripSeparator1,
            this.menuFitWidth,
            this.menuFitHeight});
            this.tbtnWindow.Image = ((System.Drawing.Image)(resources.GetObject("tbtnWindow.Image")));
            this.tbtnWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnWindow.Name = "tbtnWindow";
            this.tbtnWindow.Size = new System.Drawing.Size(29, 22);
            this.tbtnWindow.Tag = "Window";
            this.tbtnWindow.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // menuFullScreen
            // 
            this.menuFullScreen.Image = ((System.Drawing.Image)(resources.GetObject("menuFullScreen.Image")));
            this.menuFullScreen.Name = "menuFullScreen";
            this.menuFullScreen.Size = new System.Drawing.Size(122, 22);
            this.menuFullScreen.Text = "全屏显示";
            this.menuFullScreen.Click += new System.EventHandler(this.menuFullScreen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(119, 6);
            // 
            // menuFitWidth
            // 
            this.menuFitWidth.Image = ((System.Drawing.Image)(resources.GetObject("menuFitWidth.Image")));
            this.menuFitWidth.Name = "menuFitWidth";
            this.menuFitWidth.Size = new System.Drawing.Size(122, 22);
            this.menuFitWidth.Text = "适应宽度";
            this.menuFitWidth.Click += new System.EventHandler(this.menuFitWidth_Click);
            // 
            // menuFitHeight
            // 
            this.menuFitHeight.Image = ((System.Drawing.Image)(resources.GetObject("menuFitHeight.Image")));
            this.menuFitHeight.Name = "menuFitHeight";
            this.menuFitHeight.Size = new System.Drawing.Size(122, 22);
            this.menuFitHeight.Text = "适应高度";
            this.menuFitHeight.Click += new System.EventHandler(this.menuFitHeight_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Tag = "zoomin";
            this.toolStripButton1.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton2.Tag = "zoomout";
            this.toolStripButton2.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tbtnAdjust
            // 
            this.tbtnAdjust.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnAdjust.Image = ((System.Drawing.Image)(resources.GetObject("tbtnAdjust.Image")));
            this.tbtnAdjust.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnAdjust.Name = "tbtnAdjust";
            this.tbtnAdjust.Size = new System.Drawing.Size(29, 22);
            this.tbtnAdjust.Tag = "adjust";
            this.tbtnAdjust.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton3.Tag = "reset";
            this.toolStripButton3.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tbtnImport
            // 
            this.tbtnImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnImport.Image = ((System.Drawing.Image)(resources.GetObject("tbtnImport.Image")));
            this.tbtnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnImport.Name = "tbtnImport";
            this.tbtnImport.Size = new System.Drawing.Size(23, 22);
            this.tbtnImport.Tag = "import";
            this.tbtnImport.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton6.Image")));
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton6.Tag = "save";
            this.toolStripButton6.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton7.Image")));
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton7.Tag = "Config";
            this.toolStripButton7.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBtn_Ctrl
            // 
            this.toolBtn_Ctrl.Checked = true;
            this.toolBtn_Ctrl.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolBtn_Ctrl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_Ctrl.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_Ctrl.Image")));
            this.toolBtn_Ctrl.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_Ctrl.Name = "toolBtn_Ctrl";
            this.toolBtn_Ctrl.Size = new System.Drawing.Size(23, 22);
            this.toolBtn_Ctrl.Tag = "switch";
            this.toolBtn_Ctrl.Click += new System.EventHandler(this.toolBtn_Ctrl_Click);
            // 
            // tmrCounter
            // 
            this.tmrCounter.Enabled = true;
            this.tmrCounter.Interval = 1000;
            this.tmrCounter.Tick += new System.EventHandler(this.tmrCounter_Tick);
            // 
            // Chart
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.toolDrawer);
            this.Controls.Add(this.txtShortKeys);
            this.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Chart";
            this.Size = new System.Drawing.Size(464, 297);
            this.Load += new System.EventHandler(this.Chart_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseMove);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseDoubleClick);
            this.Resize += new System.EventHandler(this.Palette_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Palette_MouseUp);
            this.toolDrawer.ResumeLayout(false);
            this.toolDrawer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
