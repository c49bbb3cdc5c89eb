//------------------------------------------------------------------------------
// 强类型资源类,对应 Properties/Resources.resx
//------------------------------------------------------------------------------
namespace CalneVia.Windows.Drawing.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("CalneVia.Windows.Drawing.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        internal static Icon Navigate_Show
        {
            get { return (Icon)ResourceManager.GetObject("Navigate_Show", resourceCulture); }
        }
        internal static Icon Navigate_Hide
        {
            get { return (Icon)ResourceManager.GetObject("Navigate_Hide", resourceCulture); }
        }
        internal static Bitmap bk1
        {
            get { return (Bitmap)ResourceManager.GetObject("bk1", resourceCulture); }
        }
        /// <summary>
        /// 全屏显示|Fit to Window
        /// </summary>
        internal static string MenuFitScreen
        {
            get { return ResourceManager.GetString("MenuFitScreen", resourceCulture); }
        }
        /// <summary>
        /// 适应宽度|Fit Width
        /// </summary>
        internal static string MenuFitWidth
        {
            get { return ResourceManager.GetString("MenuFitWidth", resourceCulture); }
        }
        /// <summary>
        /// 适应高度|Fit Height
        /// </summary>
        internal static string MenuFitHeight
        {
            get { return ResourceManager.GetString("MenuFitHeight", resourceCulture); }
        }
        /// <summary>
        /// 蓝色经典|Classic Blue
        /// </summary>
        internal static string Theme_01
        {
            get { return ResourceManager.GetString("Theme_01", resourceCulture); }
        }
        /// <summary>
        /// 红粉|Pink
        /// </summary>
        internal static string Theme_02
        {
            get { return ResourceManager.GetString("Theme_02", resourceCulture); }
        }
        /// <summary>
        /// 天蓝|Sky Blue
        /// </summary>
        internal static string Theme_03
        {
            get { return ResourceManager.GetString("Theme_03", resourceCulture); }
        }
        /// <summary>
        /// 绿色|Green
        /// </summary>
        internal static string Theme_04
        {
            get { return ResourceManager.GetString("Theme_04", resourceCulture); }
        }
        /// <summary>
        /// 黑夜|Night
        /// </summary>
        internal static string Theme_05
        {
            get { return ResourceManager.GetString("Theme_05", resourceCulture); }
        }
        /// <summary>
        /// 粉色背景图|Pink Picture
        /// </summary>
        internal static string Theme_06
        {
            get { return ResourceManager.GetString("Theme_06", resourceCulture); }
        }
        /// <summary>
        /// 设置|Settings
        /// </summary>
        internal static string FormCaption
        {
            get { return ResourceManager.GetString("FormCaption", resourceCulture); }
        }
        /// <summary>
        /// 坐标轴参数|Axes
        /// </summary>
        internal static string TabPageAxis
        {
            get { return ResourceManager.GetString("TabPageAxis", resourceCulture); }
        }
        /// <summary>
        /// 曲线属性|Lines
        /// </summary>
        internal static string TabPageLineProperty
        {
            get { return ResourceManager.GetString("TabPageLineProperty", resourceCulture); }
        }
        /// <summary>
        /// 绘图面板|Drawing Panel
        /// </summary>
        internal static string TabPagePalette
        {
            get { return ResourceManager.GetString("TabPagePalette", resourceCulture); }
        }
        /// <summary>
        /// 单位刻度值:|Unit scale:
        /// </summary>
        internal static string lblXScale
        {
            get { return ResourceManager.GetString("lblXScale", resourceCulture); }
        }
        /// <summary>
        /// 单位刻度值:|Unit scale:
        /// </summary>
        internal static string lblYScale
        {
            get { return ResourceManager.GetString("lblYScale", resourceCulture); }
        }
        /// <summary>
        /// 原点坐标值:|Origin value:
        /// </summary>
        internal static string lblXOriginValue
        {
            get { return ResourceManager.GetString("lblXOriginValue", resourceCulture); }
        }
        /// <summary>
        /// 原点坐标值:|Origin value:
        /// </summary>
        internal static string lblYOriginValue
        {
            get { return ResourceManager.GetString("lblYOriginValue", resourceCulture); }
        }
        /// <summary>
        /// 放大、缩小比例(%):|Zoom ratio (%):
        /// </summary>
        internal static string lblXZoom
        {
            get { return ResourceManager.GetString("lblXZoom", resourceCulture); }
        }
        /// <summary>
        /// 放大、缩小比例(%):|Zoom ratio (%):
        /// </summary>
        internal static string lblYZoom
        {
            get { return ResourceManager.GetString("lblYZoom", resourceCulture); }
        }
        /// <summary>
        /// 垂直显示刻度|Vertical labels
        /// </summary>
        internal static string chkXCoordinateDirectionVertical
        {
            get { return ResourceManager.GetString("chkXCoordinateDirectionVertical", resourceCulture); }
        }
        /// <summary>
        /// 曲线名称:|Line name:
        /// </summary>
        internal static string lblLinesList
        {
            get { return ResourceManager.GetString("lblLinesList", resourceCulture); }
        }
        /// <summary>
        /// 曲线颜色:|Line color:
        /// </summary>
        internal static string lblLinesColor
        {
            get { return ResourceManager.GetString("lblLinesColor", resourceCulture); }
        }
        /// <summary>
        /// 曲线宽度:|Line width:
        /// </summary>
        internal static string lblLinesWidth
        {
            get { return ResourceManager.GetString("lblLinesWidth", resourceCulture); }
        }
        /// <summary>
        /// 曲线坐标标记:|Point mark:
        /// </summary>
        internal static string lblLinesMark
        {
            get { return ResourceManager.GetString("lblLinesMark", resourceCulture); }
        }
        /// <summary>
        /// 显示当前曲线|Show line
        /// </summary>
        internal static string chkShowLine
        {
            get { return ResourceManager.GetString("chkShowLine", resourceCulture); }
        }
        /// <summary>
        /// 显示曲线名称|Show line name
        /// </summary>
        internal static string chkShowLineName
        {
            get { return ResourceManager.GetString("chkShowLineName", resourceCulture); }
        }
        /// <summary>
        /// 显示曲线上的点坐标|Show point coordinates
        /// </summary>
        internal static string chkShowLineCooridate
        {
            get { return ResourceManager.GetString("chkShowLineCooridate", resourceCulture); }
        }
        /// <summary>
        /// 坐标轴颜色:|Axis color:
        /// </summary>
        internal static string lblAxisColor
        {
            get { return ResourceManager.GetString("lblAxisColor", resourceCulture); }
        }
        /// <summary>
        /// 坐标轴宽度:|Axis width:
        /// </summary>
        internal static string lblAxisWidth
        {
            get { return ResourceManager.GetString("lblAxisWidth", resourceCulture); }
        }
        /// <summary>
        /// 网格颜色:|Grid color:
        /// </summary>
        internal static string lblGridColor
        {
            get { return ResourceManager.GetString("lblGridColor", resourceCulture); }
        }
        /// <summary>
        /// 背景颜色:|Background:
        /// </summary>
        internal static string lblBgColor
        {
            get { return ResourceManager.GetString("lblBgColor", resourceCulture); }
        }
        /// <summary>
        /// 颜色主题:|Color theme:
        /// </summary>
        internal static string lblColorTheme
        {
            get { return ResourceManager.GetString("lblColorTheme", resourceCulture); }
        }
        /// <summary>
        /// 显示网格|Show grid
        /// </summary>
        internal static string chkShowGrid
        {
            get { return ResourceManager.GetString("chkShowGrid", resourceCulture); }
        }
        /// <summary>
        /// 自动保存当前颜色主题|Save the color theme
        /// </summary>
        internal static string chkSaveTheme
        {
            get { return ResourceManager.GetString("chkSaveTheme", resourceCulture); }
        }
        /// <summary>
        /// 应 用|Apply
        /// </summary>
        internal static string btnApply
        {
            get { return ResourceManager.GetString("btnApply", resourceCulture); }
        }
        /// <summary>
        /// 确 定|OK
        /// </summary>
        internal static string btnOk
        {
            get { return ResourceManager.GetString("btnOk", resourceCulture); }
        }
        /// <summary>
        /// 取 消|Cancel
        /// </summary>
        internal static string btnCancel
        {
            get { return ResourceManager.GetString("btnCancel", resourceCulture); }
        }
    }
}
