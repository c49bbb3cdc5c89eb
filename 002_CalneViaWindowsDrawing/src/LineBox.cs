using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// This class provides the ability to let the user alter the pen size.
    /// </summary>
    [DefaultEvent("SelectedItemChanged")]
    class LineBox : UserControl
    {
        #region " Constructor "

        /// <summary>
        /// This constructor is used to initialize the object.
        /// </summary>
        public LineBox()
        {
            InitializeComponent();

            // Seeds widths 1 to 4. Items and _WidthCollection are filled in the same order,
            // because drawing and selection look widths up by combo index.
            for (float width = 1; width < 5; width++)
            {
                cboLineWidth.Items.Add(width);
                _WidthCollection.Add(width);
            }
        }

        #endregion

        #region " Events "

        private SelectedEventHandler SelectedItemChangedEvent;

        /// <summary>
        /// This event is raised when the user changes the pen size.
        /// </summary>
        public event SelectedEventHandler SelectedItemChanged
        {
            add { SelectedItemChangedEvent = (SelectedEventHandler)System.Delegate.Combine(SelectedItemChangedEvent, value); }
            remove { SelectedItemChangedEvent = (SelectedEventHandler)System.Delegate.Remove(SelectedItemChangedEvent, value); }
        }

        #endregion

        #region " Public Properties "

        /// <summary>
        /// This property gets or sets the selected pen width.
        /// </summary>
        public Single PenWidth
        {
            set
            {
                // Items holds boxed floats, so Contains matches by value and a repeated width is
                // not added twice.
                if (!cboLineWidth.Items.Contains(value))
                {
                    // Both lists must grow together to keep their indexes aligned.
                    _WidthCollection.Add(value);
                    cboLineWidth.Items.Add(value);
                }
                // Setting SelectedItem raises SelectedIndexChanged, which updates _Width and
                // notifies listeners. If the width is already selected, nothing is raised.
                cboLineWidth.SelectedItem = value;
                cboLineWidth.Refresh();
            }
            get { return _Width; }
        }

        /// <summary>
        /// This property gets or sets the pen color used to draw the lines.
        /// </summary>
        public Color PenColor
        {
            set
            {
                _Color = value;
                cboLineWidth.Refresh();
            }
            get { return _Color; }
        }

        #endregion

        #region " Private Properties "

        private System.ComponentModel.IContainer components = null;
        private ComboBox cboLineWidth;
        private Button btnColor;
        private Pen _Pen = new Pen(Color.Black, 1);
        private Color _Color = Color.Black;
        /// <summary>
        /// Starts at 1 even though the combo has no selection until PenWidth is set or the user
        /// picks.
        /// </summary>
        private Single _Width = 1;
        private List<Single> _WidthCollection = new List<Single>();

        #endregion

        #region " Private Methods "

        /// <summary>
        /// This method is used to dispose of the object resources.
        /// </summary>
        /// <param name="disposing">True to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                _Pen.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is used to create and lay out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LineBox));
            this.cboLineWidth = new ComboBox();
            this.btnColor = new Button();
            this.SuspendLayout();

            this.cboLineWidth.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cboLineWidth.DrawMode = DrawMode.OwnerDrawFixed;
            this.cboLineWidth.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboLineWidth.FormattingEnabled = true;
            this.cboLineWidth.Location = new Point(0, 0);
            this.cboLineWidth.Name = "cboLineWidth";
            this.cboLineWidth.Size = new Size(262, 22);
            this.cboLineWidth.TabIndex = 1;
            this.cboLineWidth.DrawItem += new DrawItemEventHandler(this.cboLineWidth_DrawItem);
            this.cboLineWidth.SelectedIndexChanged += new EventHandler(this.cboLineWidth_SelectedIndexChanged);

            this.btnColor.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnColor.Enabled = false;
            this.btnColor.Image = (Image)resources.GetObject("btnColor.Image");
            this.btnColor.Location = new Point(262, 0);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new Size(22, 22);
            this.btnColor.TabIndex = 2;
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new EventHandler(this.btnColor_Click);

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnColor);
            this.Controls.Add(this.cboLineWidth);
            this.MaximumSize = new Size(1024, 22);
            this.MinimumSize = new Size(0, 22);
            this.Name = "LineBox";
            this.Size = new Size(284, 22);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// This method is used to draw the pen size.
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="e">Event Arguments</param>
        void cboLineWidth_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g;

            try
            {
                // The index is -1 when the closed box has no selection, so nothing is drawn then.
                if (e.Index >= 0 && e.Index < _WidthCollection.Count)
                {
                    g = e.Graphics;
                    _Pen.Width = _WidthCollection[e.Index];
                    // The colour is read on every draw, so a PenColor change shows after a
                    // repaint.
                    _Pen.Color = PenColor;

                    e.DrawBackground();

                    // The sample line runs 8 pixels below the item top. With X 0 and Width 262, it
                    // spans x 10 to 252.
                    g.DrawLine(_Pen, e.Bounds.X + 10, e.Bounds.Y + 8, e.Bounds.Width - 10, e.Bounds.Y + 8);

                    e.DrawFocusRectangle();
                }
            }
            catch { }
        }

        /// <summary>
        /// This method is used to update the selected pen.
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="e">Event Arguments</param>
        void cboLineWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            _Width = _WidthCollection[cboLineWidth.SelectedIndex];

            if (SelectedItemChangedEvent != null)
                SelectedItemChangedEvent(this, _Width);

            this.Refresh();
        }

        #region Color button click event

        /// <summary>
        /// This method is used to show the color selection dialog.
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="e">Event Arguments</param>
        private void btnColor_Click(object sender, EventArgs e)
        {
            ColorDialog dlgColor = new ColorDialog();

            if (dlgColor.ShowDialog() == DialogResult.OK)
            {
                _Color = dlgColor.Color;
                _Pen.Color = dlgColor.Color;

                // A colour change raises the same event with the unchanged width. Listeners must
                // read PenColor themselves.
                if (SelectedItemChangedEvent != null)
                    SelectedItemChangedEvent(this, _Width);

                this.Refresh();
            }
            dlgColor.Dispose();
        }

        #endregion

        #endregion
    }
}
