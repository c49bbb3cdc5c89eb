/*
 * Holds the cursors the drawing panel shows for right-button, rotation and move states, all mapped
 * to standard Windows Forms cursors; InitializeMyCursors loads nothing and always returns true.
 */
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 绘图面板使用的光标;没有自定义光标文件,使用对应的标准光标
    /// </summary>
    internal static class MyCursors
    {
        public static Cursor MouseRightKey = Cursors.Cross;
        public static Cursor Clockwise = Cursors.PanNorth;
        public static Cursor AntiClockwise = Cursors.PanSouth;
        public static Cursor Moving = Cursors.SizeAll;
        public static bool InitializeMyCursors()
        {
            return true;
        }
    }
}
