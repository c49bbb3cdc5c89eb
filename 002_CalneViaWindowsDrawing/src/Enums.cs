using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 界面语言,值为资源字符串 "中文|English" 中的序号
    /// </summary>
    public enum Language
    {
        Chinese = 0,
        English = 1
    }
    /// <summary>
    /// 绘图面板的显示状态
    /// </summary>
    internal enum DrawingState
    {
        Normal,
        AutoTrace,
        FullScreen,
        FitWidth,
        FitHeight
    }
    /// <summary>
    /// 曲线上点的标记样式
    /// </summary>
    public enum LineMarkingStyle
    {
        None,
        Rectangle,
        SolidRectangle,
        Circle,
        SolidCircle
    }
    /// <summary>
    /// 曲线的极值点:Left X最小,Right X最大,Bottom Y最小,Top Y最大;X为float.MinValue表示未设置
    /// </summary>
    internal struct LineLimitingPoints
    {
        public PointF Left;
        public PointF Right;
        public PointF Top;
        public PointF Bottom;
    }
    /// <summary>
    /// 线宽改变事件
    /// </summary>
    internal delegate void SelectedEventHandler(object sender, float width);
    /// <summary>
    /// 滑动条滚动事件
    /// </summary>
    internal delegate void ScrollHandle(object sender, EventArgs e);
    /// <summary>
    /// 颜色改变事件
    /// </summary>
    internal delegate void SelectedColorChangedHandler(object sender, EventArgs e);
}
