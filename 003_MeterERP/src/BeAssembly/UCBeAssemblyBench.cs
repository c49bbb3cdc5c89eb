/*
 * Base panel for an assembly bench screen: it holds the submodule collection of the module being
 * assembled and paints a rounded gray background with a lighter left panel and an optional tip
 * line. Subclasses override _AddModule to take in a scanned code and ShowTip to supply the tip
 * text. AddModule runs the subclass hook, then re-evaluates the parent's assembly time and saves
 * it, while SystemAddModule runs only the hook. SetModule has to come first, because
 * UpdateBeAssemblyTime does nothing while the collection is null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using MeterERP.Authorization;
using MeterERP.Core;

namespace MeterERP.BeAssembly
{
    public class UCBeAssemblyBench:UserControl
    {
        private Label lblMessage;

        private IContainer components = null;

        public UCBeAssemblyBench()
        {
            // Double-buffered user painting avoids flicker; UpdateStyles after InitializeComponent
            // applies the flags.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
            this.UpdateStyles();
        }

        #region "属性变量"
        private ModuleCollection _moduleCollection;
        #endregion

        #region "属性"
        protected ModuleCollection ModuleCollection
        {
            get { return _moduleCollection; }
            private set { _moduleCollection = value; }
        }
        #endregion

        #region "方法"

        /// <summary>
        /// 增加模块
        /// </summary>
        /// <param name="elementCode"></param>
        public void AddModule(string elementCode)
        {
            _AddModule(elementCode);
            UpdateBeAssemblyTime();
        }
        
        /// <summary>
        /// Adds without touching the assembly time or saving the parent.
        /// </summary>
        protected void SystemAddModule(string elementCode) 
        {
            _AddModule(elementCode);
        }

        protected virtual void _AddModule(string moduleCode) { }

        /// <summary>
        /// 更新组装时间
        /// </summary>
        protected void UpdateBeAssemblyTime() 
        {
            // When the collection reports full, the parent gets the current time and a trace entry
            // under the current role's person, so Role.CurrentRole must be set; otherwise the time
            // is reset to MyDateTime.Min, and the parent is saved either way.
            if (this.ModuleCollection == null) return;
            string message = null;
            if (this.ModuleCollection.IsFull(out message))
            {
                this.ModuleCollection.Parent.BeAssemblyTime = DateTime.Now;
                Trace.Save(this.ModuleCollection.Parent.Code, Role.CurrentRole.PersonInfo, NoteType.BeAssembly, "组装完毕");
            }
            else {
                this.ModuleCollection.Parent.BeAssemblyTime = MyDateTime.Min;
            }
            this.ModuleCollection.Parent.Save();
        }


        public virtual void SetModule(Module module) 
        {
            // A null module throws here.
            this.ModuleCollection = module.GetSubmoduleCollection();
        }
        #endregion

        #region "重载事件"
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The designer text stays visible in design mode and is cleared at run time.
            if (!this.DesignMode)
                lblMessage.Text = string.Empty;  
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            // The outer path is the client area inflated by 1 pixel on each side with 100-pixel
            // corner circles; the inner path covers the left 40 percent, e.g. (int)(676 * 0.4) =
            // 270 pixels, without inflation.
            using (GraphicsPath path = GetChamferPath(this.ClientRectangle, 1, 100, true))
            {
                Rectangle region = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * 0.4), this.ClientRectangle.Height);
                GraphicsPath path2 = GetChamferPath(region,0,100,false);
                try
                {
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(183, 183, 183)))
                        g.FillPath(brush, path);
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(190, 190, 190)))
                        g.FillPath(brush, path2);
                }
                finally
                {
                    if (path2 != null) path2.Dispose();
                }


            }
            // At the default height of 522 the tip is drawn from y = 489, inside the bottom band
            // the message label occupies.
            string tip = ShowTip();
            if (!string.IsNullOrEmpty(tip)) 
            {
                using (Font f = new Font("Verdana", 22, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))))
                    g.DrawString(tip, f, Brushes.Yellow, 20, this.Height - 33);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The painted shapes depend on the size, so the whole control is redrawn.
            this.Refresh();
        }


        protected virtual string ShowTip()
        {
            return string.Empty;
        }
        #endregion

        #region "协助方法"
        protected void ShowMessage(string message, bool isErr)
        {
            // Red for errors, green otherwise; ForeColor is only assigned when it differs.
            if (isErr)
            {
                if (lblMessage.ForeColor != Color.Red)
                    lblMessage.ForeColor = Color.Red;
            }
            else {
                if (lblMessage.ForeColor != Color.Green)
                    lblMessage.ForeColor = Color.Green;
            }
            lblMessage.Text = message;
        }
        /// <summary>
        /// 构造倒角路径
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="diameter"></param>
        /// <returns></returns>
        private GraphicsPath GetChamferPath(Rectangle rectangle,int extend, int diameter,bool  all)
        {
            Rectangle tempRectangle = rectangle;
            // Inflation only happens when diameter is non-zero, and then by extend pixels on each
            // side.
            if (diameter != 0)
                tempRectangle.Inflate(extend, extend);
            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            int d = diameter;
            if (all)
            {
                // Four corner circles plus a horizontal and a vertical bar, filled in winding
                // mode, merge into one rounded rectangle: a 676 by 522 area inflated by 1 starts
                // at (-1,-1) with size 678 by 524, the horizontal bar runs from x = 49 for 578
                // pixels and the vertical bar from y = 49 for 424.
                path.AddEllipse(tempRectangle.X, tempRectangle.Y, d, d);
                path.AddEllipse(tempRectangle.Right - d, tempRectangle.Y, d, d);
                path.AddEllipse(tempRectangle.X, tempRectangle.Bottom - d, d, d);
                path.AddEllipse(tempRectangle.Right - d, tempRectangle.Bottom - d, d, d);
                path.AddRectangle(new Rectangle(tempRectangle.X + d / 2, tempRectangle.Y, tempRectangle.Width - d, tempRectangle.Height));
                path.AddRectangle(new Rectangle(tempRectangle.X, tempRectangle.Y + d / 2, tempRectangle.Width, tempRectangle.Height - d));
                path.CloseAllFigures();
            }
            else {
                path.AddEllipse(tempRectangle.X, tempRectangle.Y, d, d);
                path.AddEllipse(tempRectangle.X, tempRectangle.Bottom - d, d, d);
                // Only the left corners get circles; this bar starts at d/2 and runs to the right
                // edge, leaving the right corners square.
                path.AddRectangle(new Rectangle(tempRectangle.X + d / 2, tempRectangle.Y, tempRectangle.Width - d / 2, tempRectangle.Height));
                path.AddRectangle(new Rectangle(tempRectangle.X, tempRectangle.Y + d / 2, tempRectangle.Width, tempRectangle.Height - d));
                path.CloseAllFigures();
            }
            return path;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Bottom;
            this.lblMessage.Font = new Font("微软雅黑", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(0, 472);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(676, 50);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "确认将[811YJ12000001]号显示板更换为[811YJ12000002]号显示板，请再次扫描！";
            this.lblMessage.TextAlign = ContentAlignment.TopCenter;
            this.lblMessage.UseCompatibleTextRendering = true;
            // 
            // UCBeAssemblyBench
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.lblMessage);
            this.Name = "UCBeAssemblyBench";
            this.Size = new Size(676, 522);
            this.ResumeLayout(false);
        }
    }
}
