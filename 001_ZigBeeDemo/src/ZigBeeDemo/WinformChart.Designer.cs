namespace ZigBeeDemo
{
    partial class WinformChart
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinformChart));
            this.chart = new CalneVia.Windows.Drawing.Chart();
            this.ScanGroupbox = new System.Windows.Forms.GroupBox();
            this.btnExportAll = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbInterval = new System.Windows.Forms.TextBox();
            this.tbCount = new System.Windows.Forms.TextBox();
            this.tbUnit = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbTime = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ScanGroupbox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chart
            // 
            resources.ApplyResources(this.chart, "chart");
            this.chart.AutoTraceLineTimerEnabled = false;
            this.chart.AutoTraceLineTimerInterval = 15;
            this.chart.AxisColor = System.Drawing.Color.RoyalBlue;
            this.chart.AxisFont = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chart.AxisWidth = 1F;
            this.chart.BackColor = System.Drawing.Color.White;
            this.chart.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.chart.CaptionFont = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chart.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.chart.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.chart.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chart.GridCellHeight = 30;
            this.chart.GridCellWidth = 30;
            this.chart.GridLineColor = System.Drawing.Color.Gainsboro;
            this.chart.GridLineVisible = true;
            this.chart.GridLineWidth = 1F;
            this.chart.ImportButtonVisible = true;
            this.chart.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            this.chart.Language = CalneVia.Windows.Drawing.Language.English;
            this.chart.MapEnabled = false;
            this.chart.MapSize = new System.Drawing.Size(150, 100);
            this.chart.MapVisible = true;
            this.chart.MouseCrossLineVisible = true;
            this.chart.Name = "chart";
            this.chart.PaletteMovingSpeed = 1;
            this.chart.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
            this.chart.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.chart.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.chart.XCaption = "Time";
            this.chart.XCoordinateDirectionVertical = false;
            this.chart.XDecimalPalces = 0;
            this.chart.XOriginValue = 0D;
            this.chart.XScale = 1D;
            this.chart.XZoomScale = 10;
            this.chart.YCaption = "Pressure";
            this.chart.YDecimalPalces = 2;
            this.chart.YOriginValue = 0D;
            this.chart.YScale = 1D;
            this.chart.YZoomScale = 10;
            // 
            // ScanGroupbox
            // 
            resources.ApplyResources(this.ScanGroupbox, "ScanGroupbox");
            this.ScanGroupbox.Controls.Add(this.btnExportAll);
            this.ScanGroupbox.Controls.Add(this.btnExport);
            this.ScanGroupbox.Controls.Add(this.label7);
            this.ScanGroupbox.Controls.Add(this.label4);
            this.ScanGroupbox.Controls.Add(this.label3);
            this.ScanGroupbox.Controls.Add(this.label2);
            this.ScanGroupbox.Controls.Add(this.tbInterval);
            this.ScanGroupbox.Controls.Add(this.tbCount);
            this.ScanGroupbox.Controls.Add(this.tbUnit);
            this.ScanGroupbox.Controls.Add(this.label1);
            this.ScanGroupbox.Controls.Add(this.cbTime);
            this.ScanGroupbox.Name = "ScanGroupbox";
            this.ScanGroupbox.TabStop = false;
            // 
            // btnExportAll
            // 
            resources.ApplyResources(this.btnExportAll, "btnExportAll");
            this.btnExportAll.Name = "btnExportAll";
            this.btnExportAll.UseVisualStyleBackColor = true;
            this.btnExportAll.Click += new System.EventHandler(this.btnExportAll_Click);
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbInterval
            // 
            resources.ApplyResources(this.tbInterval, "tbInterval");
            this.tbInterval.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.tbInterval.ForeColor = System.Drawing.Color.Blue;
            this.tbInterval.Name = "tbInterval";
            this.tbInterval.ReadOnly = true;
            // 
            // tbCount
            // 
            resources.ApplyResources(this.tbCount, "tbCount");
            this.tbCount.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.tbCount.ForeColor = System.Drawing.Color.Blue;
            this.tbCount.Name = "tbCount";
            this.tbCount.ReadOnly = true;
            // 
            // tbUnit
            // 
            resources.ApplyResources(this.tbUnit, "tbUnit");
            this.tbUnit.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.tbUnit.ForeColor = System.Drawing.Color.Blue;
            this.tbUnit.Name = "tbUnit";
            this.tbUnit.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbTime
            // 
            resources.ApplyResources(this.cbTime, "cbTime");
            this.cbTime.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.cbTime.ForeColor = System.Drawing.Color.Blue;
            this.cbTime.FormattingEnabled = true;
            this.cbTime.Name = "cbTime";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.chart);
            this.panel1.Name = "panel1";
            // 
            // WinformChart
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ScanGroupbox);
            this.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.KeyPreview = true;
            this.Name = "WinformChart";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.WinformChart_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.WinformChart_KeyPress);
            this.ScanGroupbox.ResumeLayout(false);
            this.ScanGroupbox.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private CalneVia.Windows.Drawing.Chart chart;
        private System.Windows.Forms.GroupBox ScanGroupbox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbInterval;
        private System.Windows.Forms.TextBox tbCount;
        private System.Windows.Forms.TextBox tbUnit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbTime;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnExportAll;
        private System.Windows.Forms.Button btnExport;
    }
}
