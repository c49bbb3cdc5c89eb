/*
 * LineMarkBox is an owner-drawn drop-down list whose items are line mark styles. Each item is
 * painted as a short sample line with marks in the current Color, and a selection change raises
 * SelectedItemChanged. The Styles table fixes the item order, and OnDrawItem maps each item index
 * back through it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing.LineMarkBox
{
    /// <summary>
    /// 标记样式改变事件
    /// </summary>
    internal delegate void SelectedEventHandler(object sender, EventArgs e);
    /// <summary>
    /// 曲线坐标标记选择框,顺序:无、方框、实心方框、圆、实心圆
    /// </summary>
    internal class LineMarkBox : ComboBox
    {
        /// <summary>
        /// Must stay in step with Items, since OnDrawItem indexes this array by item index rather
        /// than reading the item.
        /// </summary>
        private static readonly LineMarkingStyle[] Styles = new LineMarkingStyle[] {
            LineMarkingStyle.None, LineMarkingStyle.Rectangle, LineMarkingStyle.SolidRectangle,
            LineMarkingStyle.Circle, LineMarkingStyle.SolidCircle };
        private Color _Color = Color.Black;
        /// <summary>
        /// 用户选择了新的标记样式
        /// </summary>
        public event SelectedEventHandler SelectedItemChanged;
        public LineMarkBox()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (LineMarkingStyle style in Styles)
                this.Items.Add(style);
        }
        /// <summary>
        /// 绘制标记使用的颜色
        /// </summary>
        public Color Color
        {
            get { return _Color; }
            // Invalidate repaints so that every sample shows the new color at once.
            set { _Color = value; this.Invalidate(); }
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Also raised for selections made in code.
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, e);
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when there is no item, leaving only the background and focus.
            if (e.Index >= 0)
            {
                float y = e.Bounds.Y + e.Bounds.Height / 2f;
                using (Pen pen = new Pen(_Color, 1f))
                {
                    // The sample line runs across the item with 5 px margins; None draws only this
                    // line.
                    e.Graphics.DrawLine(pen, e.Bounds.X + 5, y, e.Bounds.Right - 5, y);
                    // Marks start 20 px in and repeat every 40 px while more than 10 px from the
                    // right edge, so a 120 px item at X=0 gets marks at 20, 60 and 100.
                    for (float x = e.Bounds.X + 20; x < e.Bounds.Right - 10; x += 40)
                    {
                        PointF p = new PointF(x, y);
                        switch (Styles[e.Index])
                        {
                            case LineMarkingStyle.Rectangle:
                                // Side 6 and radius 3 give marks of equal size.
                                GDI.DrawSquare(e.Graphics, pen, p, 6f);
                                break;
                            case LineMarkingStyle.SolidRectangle:
                                GDI.FillSquare(e.Graphics, _Color, p, 6f);
                                break;
                            case LineMarkingStyle.Circle:
                                GDI.DrawCircle(e.Graphics, pen, p, 3f);
                                break;
                            case LineMarkingStyle.SolidCircle:
                                GDI.FillCircle(e.Graphics, _Color, p, 3f);
                                break;
                        }
                    }
                }
            }
            e.DrawFocusRectangle();
        }
    }
}
