/*
 * Base user control for a device tile in the self-check view. A 400 ms timer from the designer
 * repaints its background from its flash, pass and selection state. Clicks on the tile or its
 * panels and labels select it and raise SelectChanged. Subclasses supply the bench through
 * OnSelfCheckBench and can end the repaint loop through IsStop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeterERP.SelfCheck
{
    public partial class ucSelfCheckDevice : UserControl
    {
        #region 公共成员

        #region 公共事件
        public event EventHandler SelectChanged;
        public virtual event EventHandler Closed;
        #endregion

        public ucSelfCheckDevice()
        {
            InitializeComponent();
        }

        private Boolean? _IsPass = null;
        public virtual Boolean? IsPass
        {
            get { return _IsPass; }
            set
            {
                // Does not repaint; the new colour shows on the next timer tick.
                _IsPass = value;
            }
        }

        private Boolean _IsFlash = false;
        public virtual Boolean IsFlash
        {
            get { return _IsFlash; }
            set
            {
                _IsFlash = value;
            }
        }

        private Color _selectedBackgroundColor = Color.FromArgb(201, 218, 241);
        private Color _unSelectedBackgroundColor = Color.FromArgb(224, 224, 224);

        private bool _isWorking = false;
        public bool IsWorking
        {
            get { return _isWorking; }
            protected set { _isWorking = value; }
        }

        private bool _isStop = false;
        public bool IsStop
        {
            get { return _isStop; }
            protected set { _isStop = value; }
        }

        private Boolean _flash = false;

        /// <summary>
        /// Each tick picks a colour by priority. Flashing alternates SandyBrown with the unselected
        /// grey. Otherwise a null IsPass shows the selection colours, true shows green and false
        /// yellow. The timer is stopped during the tick and restarted in finally, even after the
        /// early returns, unless IsStop is set. Once stopped, nothing here restarts it.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                timer1.Stop();
                if (this.IsFlash)
                {
                    _flash = !_flash;
                    if (_flash)
                    {
                        this.BackColor = Color.SandyBrown;
                        return;
                    }
                    else
                    {
                        this.BackColor = this._unSelectedBackgroundColor;
                        return;
                    }
                }
                if (_IsPass == null)
                {
                    if (_isSelected)
                    {
                        if (this.BackColor != _selectedBackgroundColor)
                            this.BackColor = this._selectedBackgroundColor;
                    }
                    else
                    {
                        if (this.BackColor != _unSelectedBackgroundColor)
                            this.BackColor = this._unSelectedBackgroundColor;
                    }
                }
                else if (_IsPass.Value)
                {
                    this.BackColor = Color.Green;
                }
                else
                {
                    this.BackColor = Color.Yellow;
                }
            }
            finally
            {
                if (!this.IsStop)
                    timer1.Start();
            }
        }

        /// <summary>
        /// Subclasses must override this; SelfCheckBench only forwards here.
        /// </summary>
        protected virtual UCSelfCheckBench OnSelfCheckBench()
        {
            throw new Exception("未实现。");
        }

        public UCSelfCheckBench SelfCheckBench()
        {
            return OnSelfCheckBench();
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// Walks the whole child tree and attaches the click handler to this control and every
        /// Panel and Label in it. Calling it twice attaches the handler twice, raising
        /// SelectChanged twice per click.
        /// </summary>
        protected void RegisterClickEvent_Panel_SubLable(Control parent)
        {
            if (parent is ucSelfCheckDevice || parent is Panel || parent is Label)
                parent.Click += new EventHandler(parent_Click);
            foreach (Control c in parent.Controls)
                RegisterClickEvent_Panel_SubLable(c);
        }

        private void parent_Click(object sender, EventArgs e)
        {
            // The sender is always this tile, not the clicked child, and handlers run before
            // IsSelected becomes true.
            if (SelectChanged != null)
                SelectChanged(this, e);
            this.IsSelected = true;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Repaints at once; a later tick overrides this while the tile is flashing or
                // IsPass has a value.
                _isSelected = value;
                if (_isSelected)
                {
                    if (this.BackColor != this._selectedBackgroundColor)
                        this.BackColor = this._selectedBackgroundColor;
                }
                else
                {
                    if (this.BackColor != this._unSelectedBackgroundColor)
                        this.BackColor = this._unSelectedBackgroundColor;
                }
            }

        }
        #endregion

    }
}
