/*
 * A text box that swallows typed characters which could not be part of a number in the current
 * culture, and exposes its text as a double.
 */
using System.Globalization;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 只能输入数字的文本框,Value由Text解析得到,不是数字时为0
    /// </summary>
    internal class NumericBox : TextBox
    {
        public double Value
        {
            get
            {
                double value;
                return double.TryParse(this.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : 0d;
            }
            set { this.Text = value.ToString(); }
        }
        /// <summary>
        /// Builds the text as it would read after the key replaces the selection. It then lets
        /// through control keys, digits, a minus sign only when it ends up as the single one at
        /// position 0, and the culture's decimal separator only when it would occur once. For
        /// example, typing '-' after "12" gives "12-", so the key is dropped.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string text = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, e.KeyChar.ToString());
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
                && !(e.KeyChar == '-' && text.IndexOf('-') == 0 && text.LastIndexOf('-') == 0)
                && !(separator.IndexOf(e.KeyChar) >= 0 && text.IndexOf(separator) == text.LastIndexOf(separator)))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
    }
}
