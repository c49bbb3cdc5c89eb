/*
 * ColorBox is an owner-drawn drop-down list of opaque, non-system named colors, each shown as a
 * swatch and its name. Setting Color selects a matching item or appends a new one, and any
 * selection change raises SelectedItemChanged. LineColorBox picks from the same color list to
 * return a random dark, saturated color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 颜色选择框:列出已知颜色
    /// </summary>
    internal class ColorBox : ComboBox
    {
        /// <summary>
        /// 用户选择了新的颜色
        /// </summary>
        public event SelectedColorChangedHandler SelectedItemChanged;
        public ColorBox()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // Items hold Color values in KnownColor enum order, and the Color getter and
            // OnDrawItem cast them back.
            foreach (Color c in KnownColors)
                this.Items.Add(c);
        }
        /// <summary>
        /// 非系统的已知颜色
        /// </summary>
        internal static List<Color> KnownColors
        {
            // A new list is built on each access, and the alpha test drops Transparent.
            get
            {
                List<Color> colors = new List<Color>();
                foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
                {
                    Color c = Color.FromKnownColor(k);
                    if (!c.IsSystemColor && c.A == 255)
                        colors.Add(c);
                }
                return colors;
            }
        }
        public Color Color
        {
            get { return this.SelectedItem is Color ? (Color)this.SelectedItem : Color.Empty; }
            set
            {
                // IndexOf uses Color equality, which also compares the name, so an ARGB-built red
                // misses the named Red item. The loop then takes the first item with the same ARGB
                // value, but only for opaque colors that are not known colors; FromArgb(255,0,0),
                // for example, selects Red. A color that still has no match is appended and then
                // drawn as A,R,G,B text.
                int index = this.Items.IndexOf(value);
                for (int i = 0; index < 0 && i < this.Items.Count; i++)
                {
                    if (value.IsKnownColor == false && ((Color)this.Items[i]).ToArgb() == value.ToArgb() && value.A == 255)
                        index = i;
                }
                if (index < 0)
                    index = this.Items.Add(value);
                this.SelectedIndex = index;
            }
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Also raised when the Color setter changes the selection.
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, e);
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when there is no item to draw, so only the background and focus are
            // painted.
            if (e.Index >= 0)
            {
                Color c = (Color)this.Items[e.Index];
                Rectangle box = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 24, e.Bounds.Height - 5);
                using (Brush brush = new SolidBrush(c))
                    e.Graphics.FillRectangle(brush, box);
                e.Graphics.DrawRectangle(Pens.Black, box);
                string text = c.IsNamedColor ? c.Name : string.Format("{0},{1},{2},{3}", c.A, c.R, c.G, c.B);
                using (Brush brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(text, e.Font, brush, box.Right + 4, e.Bounds.Y + 1);
            }
            e.DrawFocusRectangle();
        }
    }
    /// <summary>
    /// 曲线颜色
    /// </summary>
    internal static class LineColorBox
    {
        private static Random _Random = new Random();
        /// <summary>
        /// 随机取一个在白色背景上看得清的已知颜色
        /// </summary>
        public static Color GetRandomColor()
        {
            // Keeps colors with brightness below 0.6 and saturation above 0.3.
            List<Color> colors = ColorBox.KnownColors.FindAll(c => c.GetBrightness() < 0.6f && c.GetSaturation() > 0.3f);
            // Random is not thread-safe, so the shared instance is locked.
            lock (_Random)
            {
                return colors[_Random.Next(colors.Count)];
            }
        }
    }
}
