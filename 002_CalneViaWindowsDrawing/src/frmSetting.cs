/*
 * Edits a Chart's axis, line and palette settings in a dialog, filling every control from the
 * chart in the constructor. Line changes go onto the chart's Line objects as soon as a control
 * changes. Axis and palette values reach the chart only through btnApply_Click, which OK also
 * runs. Apply checks the scales, writes the palette, saves a theme file and a profile under the
 * Theme folder beside the executable, and then refreshes the chart. Choosing a palette template
 * fills the colour pickers and sets the chart's background image at once, and all visible text
 * comes from '|'-separated resource strings picked by the chart's language.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalneVia.Windows.Drawing;
using CalneVia.Windows.Drawing.Properties;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// A modal dialog bound to one Chart. It keeps no copy of the chart's starting state, so
    /// nothing here restores line changes when the user cancels.
    /// </summary>
    internal class frmSetting  : Form		
    {
       /// <summary>
       /// The order matters. Controls must exist before LoadLang labels them, and LoadLang must add
       /// the six template items before SelectedIndex is set. The template selection fires
       /// SelectPaletteTemplate, which overwrites the colour pickers, so the chart's real colours
       /// are copied in afterwards and win.
       /// </summary>
       public frmSetting(Chart chart)
        {
            this._Chart = chart;
            this.InitializeComponent();
            // Language text has to be loaded before the template combo gets a selection, because
            // it is LoadLang that adds the combo's items.
            this.LoadLang(chart.Language);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            // NumericUpDown clamps Value to Minimum and Maximum, so both limits are widened to the
            // full decimal range before AxisToUI writes the origins.
            this.numXOriginvalue.Minimum = decimal.MinValue;
            this.numXOriginvalue.Maximum = decimal.MaxValue;
            this.numYOriginvalue.Minimum = decimal.MinValue;
            this.numYOriginvalue.Maximum = decimal.MaxValue;
            // A non-blank caption is added to the group title, so a caption of "Time" gives
            // "X(Time)". A caption that is empty or only spaces keeps the designer title.
            if (chart.XCaption.Trim() != string.Empty)
            {
                this.g1.Text = "X(" + chart.XCaption + ")";
            }
            if (chart.YCaption.Trim() != string.Empty)
            {
                this.g2.Text = "Y(" + chart.YCaption + ")";
            }
            this.AxisToUI();
            this.LinesToUI();
            // Setting the index raises SelectedIndexChanged, which applies template 0 to the
            // pickers and clears the chart's background image.
            this.cboPaletteTemplate.SelectedIndex = 0;
            if (this._Chart.Palette.Tag != null)
            {
                int tagIndex = 0;
                // Apply stores the template index in Palette.Tag as an int, so its text parses
                // back here: Tag 3 gives "3" and then index 3. A Tag that does not parse keeps
                // template 0.
                if (int.TryParse(this._Chart.Palette.Tag.ToString().Trim(), out tagIndex))
                {
                    this.cboPaletteTemplate.SelectedIndex = tagIndex;
                }
            }
            // These lines run after the template selection so they replace the template's colours
            // with the chart's current axis, grid and background values.
            this.chkShowGrid.Checked = this._Chart.Palette.GirdLineVisible;
            this.corAxis.Color = chart.Palette.AxisPen.Color;
            this.corGrid.Color = chart.Palette.GridPen.Color;
            this.corPalette.Color = this._Chart.BackColor;
            this.lineAxis.PenWidth = this._Chart.Palette.AxisPen.Width;
            this.lineAxis.PenColor = this._Chart.Palette.AxisPen.Color;
            this.chkSaveTheme.Checked = chart.IsSaveTheme;
        }

        /// <summary>
        /// Copies both axes from the palette into the controls. DecimalPlaces is set before Value
        /// so the origin is shown at the palette's precision.
        /// </summary>
        private void AxisToUI()
        {
            // The scale text carries the palette's decimal places, and UIToAxis later counts the
            // digits after the point in this text to get the precision back.
            this.numXscale.Text = MyMath.Round45(this._Chart.Palette.XScaleValue, this._Chart.Palette.XDecimalPalces);
            this.numXOriginvalue.DecimalPlaces = this._Chart.Palette.XDecimalPalces;
            // Casting a double outside decimal's range throws, so such an origin is skipped and
            // the control keeps its earlier value.
            if ((this._Chart.Palette.XOriginValue > (double)decimal.MinValue) && (this._Chart.Palette.XOriginValue < (double)decimal.MaxValue))
            {
                this.numXOriginvalue.Value = (decimal) this._Chart.Palette.XOriginValue;
            }
            // Zoom is kept as a fraction and shown as a percent, e.g. 0.35 becomes 35. The track
            // bar is built with range 0..99. The product is rounded to 6 places before the cut, so
            // 0.29 (28.999999999999996 as a product) gives 29, not 28.
            this.trackBar_x.Value = (int) Math.Round(this._Chart.Palette.XZoomScale * 100d, 6);
            this.chkXCoordinateDirectionVertical.Checked = this._Chart.Palette.XCoordinateDirectionVertical;
            this.numYscale.Text = MyMath.Round45(this._Chart.Palette.YScaleValue, this._Chart.Palette.YDecimalPalces);
            this.numYOriginvalue.DecimalPlaces = this._Chart.Palette.YDecimalPalces;
            if ((this._Chart.Palette.YOriginValue > (double)decimal.MinValue) && (this._Chart.Palette.YOriginValue < (double)decimal.MaxValue))
            {
                this.numYOriginvalue.Value = (decimal) this._Chart.Palette.YOriginValue;
            }
            this.trackBar_y.Value = (int) Math.Round(this._Chart.Palette.YZoomScale * 100d, 6);
        }

        /// <summary>
        /// Returns true only when both scales are positive, after it has written every axis field.
        /// Callers must stop when it returns false.
        /// </summary>
        private bool UIToAxis()
        {
            // A zero or negative scale on either axis writes no axis settings at all and returns
            // false, so the caller saves nothing and keeps the dialog open.
            if ((this.numXscale.Value <= 0d) || (this.numYscale.Value <= 0d))
            {
                MessageBox.Show("刻度值不能小于等零!");
                return false;
            }
            else
            {
                // Precision comes from the typed text, not from the value, so "0.50" stores 2
                // places even though it equals 0.5.
                this._Chart.Palette.XDecimalPalces = this.StringDecimalPlaces(this.numXscale.Text);
                this._Chart.Palette.XScaleValue = this.numXscale.Value;
                this._Chart.Palette.XOriginValue =(double) this.numXOriginvalue.Value;
                // Undoes the percent shown on the track bar: a value of 35 is stored as 0.35.
                this._Chart.Palette.XZoomScale = this.trackBar_x.Value / 100d;
                this._Chart.Palette.XCoordinateDirectionVertical = this.chkXCoordinateDirectionVertical.Checked;
                this._Chart.Palette.YDecimalPalces = this.StringDecimalPlaces(this.numYscale.Text);
                this._Chart.Palette.YScaleValue = this.numYscale.Value;
                this._Chart.Palette.YOriginValue = (double) this.numYOriginvalue.Value;
                this._Chart.Palette.YZoomScale = this.trackBar_y.Value / 100d;
            }
            return true;
        }

        /// <summary>
        /// Counts the characters after the first '.'. For "1.00" the index is 1 and the length is
        /// 4, so 4 - 1 - 1 = 2. "5" gives 0, and "1." gives 0 as well.
        /// </summary>
        private int StringDecimalPlaces(string value)
        {
            int index = value.IndexOf(".");
            if (index == -1)
            {
                return 0;
            }
            return ((value.Length - index) - 1);
        }

        /// <summary>
        /// Lists the chart's line keys whose entries are exactly of type Line, so instances of
        /// derived types are left out. Selecting index 0 raises cboLineList_SelectedIndexChanged,
        /// which loads that line into the controls.
        /// </summary>
        private void LinesToUI()
        {
            foreach (string key in this._Chart.Lines.Keys)
            {
                if (this._Chart.Lines[key].GetType().Equals(typeof(Line)))
                {
                    this.cboLineList.Items.Add(key);
                }
            }
            if (this.cboLineList.Items.Count > 0)
            {
                this.cboLineList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog. When Apply fails, it stays unset and the
        /// form stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // OK applies first and closes only when Apply went through, so it saves exactly what
            // Apply would.
            this.btnApply_Click(sender, e);
            if (this._Applied)
            {
                base.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Enter and Esc reach this handler and btnOk_Click through AcceptButton and
            // CancelButton.
            base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// This handler and its neighbours change the selected Line at once, looked up by the combo
        /// text as its key. The count check stops a lookup when the chart has no listed lines.
        /// </summary>
        private void chkShowLine_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                CalneVia.Windows.Drawing.Line line = this._Chart.Lines[this.cboLineList.Text];
                line.Visible = this.chkShowLine.Checked;
            }
        }

        private void chkShowLineName_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                CalneVia.Windows.Drawing.Line line = this._Chart.Lines[this.cboLineList.Text];
                line.ShowName = this.chkShowLineName.Checked;
            }
        }

        private void chkShowLineCooridate_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                CalneVia.Windows.Drawing.Line line = this._Chart.Lines[this.cboLineList.Text];
                line.ShowPointCoordinate = this.chkShowLineCooridate.Checked;
            }		
        }

        /// <summary>
        /// Loads the selected line into the controls. Setting the check boxes raises their
        /// CheckedChanged handlers, which write the same values back to the line.
        /// </summary>
        private void cboLineList_SelectedIndexChanged(object sender, EventArgs e)
        {
            Line line = this._Chart.Lines[this.cboLineList.Text];
            this.chkShowLine.Checked = line.Visible;
            this.chkShowLineName.Checked = line.ShowName;
            this.chkShowLineCooridate.Checked = line.ShowPointCoordinate;
            this.lineLineStyle.PenWidth=line.Pen.Width;
            this.lineLineStyle.PenColor=line.Pen.Color;
            this.corLine.Color = line.Pen.Color;
            // This mapping is the inverse of the one in lineMarkBox_SelectedItemChanged, and the
            // two must change together. A style not listed here leaves the mark box on its
            // previous index.
            switch (line.MarkStyle)
            {
                case LineMarkingStyle.None:
                     this.lineMarkBox.SelectedIndex = 0;
                    break;
                case LineMarkingStyle.Rectangle:
                     this.lineMarkBox.SelectedIndex = 1;
                    break;
                case LineMarkingStyle.SolidRectangle:
                     this.lineMarkBox.SelectedIndex = 2;
                    break;
                case LineMarkingStyle.Circle:
                     this.lineMarkBox.SelectedIndex = 3;
                    break;
                case LineMarkingStyle.SolidCircle:
                     this.lineMarkBox.SelectedIndex =4;
                    break;
            }
            this.Refresh();
        }

        /// <summary>
        /// Copies only the width; the line's colour is set through corLine.
        /// </summary>
        private void lineLineStyle_SelectedPenChanged(object sender, Pen pen)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                Line line = this._Chart.Lines[this.cboLineList.Text];
                line.Pen.Width = pen.Width;
            }
        }

        /// <summary>
        /// Besides recolouring the line, this repaints the width and mark previews in the new
        /// colour so they match the curve.
        /// </summary>
        private void corLine_SelectedColorChanged(object sender, EventArgs e)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                Line line = this._Chart.Lines[this.cboLineList.Text];
                line.Pen.Color = this.corLine.Color;
                this.lineLineStyle.PenColor = this.corLine.Color;
                this.lineMarkBox.Color = this.corLine.Color;
            }
        }

        /// <summary>
        /// Cases 0 to 5 match the six template names in the order LoadLang adds them. Each case
        /// fills the pickers and the grid check box, which reach the chart only on Apply, but it
        /// sets the chart's BackgroundImage at once. Any other index changes nothing.
        /// </summary>
        private void SelectPaletteTemplate(int index)
        {
            switch (index)
            {
                case 0:
                    this.corAxis.Color = Color.Blue;
                    this.corGrid.Color = Color.Gainsboro;
                    this.corPalette.Color = Color.White;
                    this.chkShowGrid.Checked = true;
                    this._Chart.BackgroundImage = null;
                    return;

                case 1:
                    this.corAxis.Color = Color.Red;
                    // The first argument to FromArgb is alpha, so the template grid colours are
                    // drawn partly transparent.
                    this.corGrid.Color = Color.FromArgb(0x64, Color.LightPink);
                    this.corPalette.Color = Color.White;
                    this.chkShowGrid.Checked = true;
                    this._Chart.BackgroundImage = null;
                    return;

                case 2:
                    this.corAxis.Color = Color.Blue;
                    this.corGrid.Color = Color.FromArgb(0x64, Color.LightSkyBlue);
                    this.corPalette.Color = Color.White;
                    this.chkShowGrid.Checked = true;
                    this._Chart.BackgroundImage = null;
                    return;

                case 3:
                    this.corAxis.Color = Color.DarkGreen;
                    this.corGrid.Color = Color.FromArgb(0x64, Color.LightGreen);
                    this.corPalette.Color = Color.White;
                    this.chkShowGrid.Checked = true;
                    this._Chart.BackgroundImage = null;
                    return;

                case 4:
                    this.corAxis.Color = Color.Red;
                    this.corGrid.Color = Color.FromArgb(80, 0x40, 0x40, 0x40);
                    this.corPalette.Color = Color.Black;
                    this.chkShowGrid.Checked = true;
                    this._Chart.BackgroundImage = null;
                    return;

                case 5:
                    this.corAxis.Color = Color.Red;
                    this.corGrid.Color = Color.FromArgb(100, Color.LightPink);
                    this.corPalette.Color = Color.White;
                    this.chkShowGrid.Checked = true;
                    this._Chart.BackgroundImage = CalneVia.Windows.Drawing.Properties.Resources.bk1;
                    return;
            }
        }

        /// <summary>
        /// This also runs during construction, whenever the constructor changes the selected
        /// template.
        /// </summary>
        private void cboPaletteTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SelectPaletteTemplate(this.cboPaletteTemplate.SelectedIndex);
        }

        /// <summary>
        /// The popup text is the sender's Tag, trimmed. Controls whose Tag is null show nothing;
        /// the form's HelpButton is what lets the user ask.
        /// </summary>
        private void ShowControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            object tag = ((Control) sender).Tag;
            if (tag != null)
            {
                string strNotes = tag.ToString().Trim();
                Help.ShowPopup(this, strNotes, hlpevent.MousePos);
            }
        }

        /// <summary>
        /// Shared by both scale boxes. The input language is first reset to the default, so the
        /// default stays if no installed layout name contains the searched text. Otherwise the
        /// first layout that matches is used.
        /// </summary>
        private void numXscale_Enter(object sender, EventArgs e)
        {
            InputLanguage.CurrentInputLanguage = InputLanguage.DefaultInputLanguage;
            foreach (InputLanguage language in InputLanguage.InstalledInputLanguages)
            {
                if (language.LayoutName.IndexOf("美式键盘") >= 0)
                {
                    InputLanguage.CurrentInputLanguage = language;
                    break;
                }
            }
        }

        /// <summary>
        /// Clearing _Applied first means a failed Apply blocks OK even after an earlier Apply
        /// succeeded.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this._Applied = false;
            try
            {
                // An exception in applying or saving is shown in a message box, and the dialog
                // stays open.
                if (!this.UIToAxis())
                {
                    return;
                }
                // These run only after both scales pass, but they change the chart before the
                // theme is saved. If the save then fails, the values stay on the chart, but
                // RefreshPalette does not run and _Applied stays false.
                this._Chart.Palette.AxisPen.Width = this.lineAxis.PenWidth;
                this._Chart.Palette.GirdLineVisible = this.chkShowGrid.Checked;
                this._Chart.Palette.AxisPen.Color = this.corAxis.Color;
                this._Chart.Palette.GridPen.Color = this.corGrid.Color;
                this._Chart.BackColor = this.corPalette.Color;
                // Stored as an int so that the constructor can parse it back and select the same
                // template next time.
                this._Chart.Palette.Tag = this.cboPaletteTemplate.SelectedIndex;
                this._Chart.IsSaveTheme = this.chkSaveTheme.Checked;

                // The file name combines the parent form's full type name and the chart name, so
                // each chart on each form gets its own theme file. A chart without a parent form
                // throws here, and the catch below shows it.
                string strThemFile = this._Chart.ParentForm.GetType().FullName + "." + this._Chart.Name + ".Theme";
                // A false result shows a message and returns, so the profile is not written and
                // the dialog stays open.
                if (!_Chart.SavePaletteTheme(Application.StartupPath + "\\Theme\\" + strThemFile))
                {
                    MessageBox.Show("保存颜色主题出错!");
                    return;
                }
                this._Chart.SaveUserSetting(Application.StartupPath + "\\Theme\\Profile");
                // Refreshing comes last so the chart redraws with every value written above.
                this._Chart.RefreshPalette();
                this._Applied = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the axis width preview drawn in the chosen axis colour.
        /// </summary>
        private void corAxis_SelectedColorChanged(object sender, EventArgs e)
        {
            this.lineAxis.PenColor = this.corAxis.Color;
            this.Refresh();
        }

        /// <summary>
        /// This overload reads the width from the control instead of from its argument.
        /// </summary>
        private void lineLineStyle_SelectedPenChanged(object sender, float width)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                Line line = this._Chart.Lines[this.cboLineList.Text];
                line.Pen.Width = this.lineLineStyle.PenWidth;
            }
        }

        /// <summary>
        /// Maps the box index to a style in the same order as cboLineList_SelectedIndexChanged. An
        /// index outside 0 to 4 leaves the style unchanged.
        /// </summary>
        private void lineMarkBox_SelectedItemChanged(object sender, EventArgs e)
        {
            if (this.cboLineList.Items.Count > 0)
            {
                Line line = this._Chart.Lines[this.cboLineList.Text];
                switch (this.lineMarkBox.SelectedIndex)
                {
                    case 0:
                        line.MarkStyle = LineMarkingStyle.None;
                        break;

                    case 1:
                        line.MarkStyle = LineMarkingStyle.Rectangle;
                        break;

                    case 2:
                        line.MarkStyle = LineMarkingStyle.SolidRectangle;
                        break;

                    case 3:
                        line.MarkStyle = LineMarkingStyle.Circle;
                        break;

                    case 4:
                        line.MarkStyle = LineMarkingStyle.SolidCircle;
                        break;
                }
            }
        }

        /// <summary>
        /// Each resource string holds one entry per language, separated by '|', and the Language
        /// value is the index. For example, value 1 takes the second segment.
        /// </summary>
        private void LoadLang(Language lang)
        {
            int i = (int)lang;
            // The template names are added in case order, so combo index i selects case i in
            // SelectPaletteTemplate.
            this.cboPaletteTemplate.Items.Add(Resources.Theme_01.Split('|')[i]);
            this.cboPaletteTemplate.Items.Add(Resources.Theme_02.Split('|')[i]);
            this.cboPaletteTemplate.Items.Add(Resources.Theme_03.Split('|')[i]);
            this.cboPaletteTemplate.Items.Add(Resources.Theme_04.Split('|')[i]);
            this.cboPaletteTemplate.Items.Add(Resources.Theme_05.Split('|')[i]);
            this.cboPaletteTemplate.Items.Add(Resources.Theme_06.Split('|')[i]);
            this.Text = Resources.FormCaption.Split('|')[i];
            this.tabPageAxisProperty.Text = Resources.TabPageAxis.Split('|')[i];
            this.tabPageLineProperty.Text = Resources.TabPageLineProperty.Split('|')[i];
            this.tabPagePalette.Text = Resources.TabPagePalette.Split('|')[i];
            this.lblXScale.Text = Resources.lblXScale.Split('|')[i];
            this.lblXOriginValue.Text = Resources.lblXOriginValue.Split('|')[i];
            this.lblXZoom.Text = Resources.lblXZoom.Split('|')[i];
            this.lblYScale.Text = Resources.lblYScale.Split('|')[i];
            this.lblYOriginValue.Text = Resources.lblYOriginValue.Split('|')[i];
            this.lblYZoom.Text = Resources.lblYZoom.Split('|')[i];
            this.chkXCoordinateDirectionVertical.Text = Resources.chkXCoordinateDirectionVertical.Split('|')[i];
            this.lblLinesList.Text = Resources.lblLinesList.Split('|')[i];
            this.lblLinesColor.Text = Resources.lblLinesColor.Split('|')[i];
            this.lblLinesWidth.Text = Resources.lblLinesWidth.Split('|')[i];
            this.lblLinesMark.Text = Resources.lblLinesMark.Split('|')[i];
            this.chkShowLine.Text = Resources.chkShowLine.Split('|')[i];
            this.chkShowLineName.Text = Resources.chkShowLineName.Split('|')[i];
            this.chkShowLineCooridate.Text = Resources.chkShowLineCooridate.Split('|')[i];
            this.lblAxisColor.Text = Resources.lblAxisColor.Split('|')[i];
            this.lblAxisWidth.Text = Resources.lblAxisWidth.Split('|')[i];
            this.lblGridColor.Text = Resources.lblGridColor.Split('|')[i];
            this.lblBgColor.Text = Resources.lblBgColor.Split('|')[i];
            this.lblColorTheme.Text = Resources.lblColorTheme.Split('|')[i];
            this.chkShowGrid.Text = Resources.chkShowGrid.Split('|')[i];
            this.chkSaveTheme.Text = Resources.chkSaveTheme.Split('|')[i];
            this.btnApply.Text =Resources.btnApply.Split('|')[i];
            this.btnOk.Text = Resources.btnOk.Split('|')[i];
            this.btnCancel.Text =Resources.btnCancel.Split('|')[i];
        }        

        /// <summary>
        /// Releases the designer container when there is one, then hands on to the Form's own
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires their handlers. Both scale boxes share
        /// numXscale_Enter, and both track bars have the range 0 to 99, which the axis code reads
        /// as a percent.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(frmSetting));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPageAxisProperty = new System.Windows.Forms.TabPage();
            this.g2 = new System.Windows.Forms.GroupBox();
            this.trackBar_y = new CalneVia.Windows.Drawing.TrackBar();
            this.numYOriginvalue = new System.Windows.Forms.NumericUpDown();
            this.numYscale = new CalneVia.Windows.Drawing.NumericBox();
            this.lblYZoom = new System.Windows.Forms.Label();
            this.lblYOriginValue = new System.Windows.Forms.Label();
            this.lblYScale = new System.Windows.Forms.Label();
            this.g1 = new System.Windows.Forms.GroupBox();
            this.trackBar_x = new CalneVia.Windows.Drawing.TrackBar();
            this.chkXCoordinateDirectionVertical = new System.Windows.Forms.CheckBox();
            this.numXOriginvalue = new System.Windows.Forms.NumericUpDown();
            this.numXscale = new CalneVia.Windows.Drawing.NumericBox();
            this.lblXZoom = new System.Windows.Forms.Label();
            this.lblXOriginValue = new System.Windows.Forms.Label();
            this.lblXScale = new System.Windows.Forms.Label();
            this.tabPageLineProperty = new System.Windows.Forms.TabPage();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.lineMarkBox = new CalneVia.Windows.Drawing.LineMarkBox.LineMarkBox();
            this.corLine = new CalneVia.Windows.Drawing.ColorBox();
            this.lineLineStyle = new CalneVia.Windows.Drawing.LineBox();
            this.chkShowLineCooridate = new System.Windows.Forms.CheckBox();
            this.chkShowLineName = new System.Windows.Forms.CheckBox();
            this.chkShowLine = new System.Windows.Forms.CheckBox();
            this.lblLinesColor = new System.Windows.Forms.Label();
            this.lblLinesMark = new System.Windows.Forms.Label();
            this.lblLinesWidth = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.cboLineList = new System.Windows.Forms.ComboBox();
            this.lblLinesList = new System.Windows.Forms.Label();
            this.tabPagePalette = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkSaveTheme = new System.Windows.Forms.CheckBox();
            this.lineAxis = new CalneVia.Windows.Drawing.LineBox();
            this.cboPaletteTemplate = new System.Windows.Forms.ComboBox();
            this.corPalette = new CalneVia.Windows.Drawing.ColorBox();
            this.corGrid = new CalneVia.Windows.Drawing.ColorBox();
            this.corAxis = new CalneVia.Windows.Drawing.ColorBox();
            this.chkShowGrid = new System.Windows.Forms.CheckBox();
            this.lblColorTheme = new System.Windows.Forms.Label();
            this.lblBgColor = new System.Windows.Forms.Label();
            this.lblGridColor = new System.Windows.Forms.Label();
            this.lblAxisWidth = new System.Windows.Forms.Label();
            this.lblAxisColor = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.tableLayoutPanel5.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPageAxisProperty.SuspendLayout();
            this.g2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numYOriginvalue)).BeginInit();
            this.g1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numXOriginvalue)).BeginInit();
            this.tabPageLineProperty.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.tabPagePalette.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(155, 337);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(73, 26);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "确 定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(244, 337);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 26);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取 消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 111F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 271F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Controls.Add(this.label15, 0, 0);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel5.TabIndex = 0;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Location = new System.Drawing.Point(3, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(105, 30);
            this.label15.TabIndex = 0;
            this.label15.Text = "X轴刻度值：";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label16
            // 
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.Location = new System.Drawing.Point(3, 40);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(105, 30);
            this.label16.TabIndex = 0;
            this.label16.Text = "X轴原点值：";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPageAxisProperty);
            this.tabControl2.Controls.Add(this.tabPageLineProperty);
            this.tabControl2.Controls.Add(this.tabPagePalette);
            this.tabControl2.Location = new System.Drawing.Point(7, 8);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(340, 315);
            this.tabControl2.TabIndex = 3;
            // 
            // tabPageAxisProperty
            // 
            this.tabPageAxisProperty.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageAxisProperty.Controls.Add(this.g2);
            this.tabPageAxisProperty.Controls.Add(this.g1);
            this.tabPageAxisProperty.Location = new System.Drawing.Point(4, 23);
            this.tabPageAxisProperty.Name = "tabPageAxisProperty";
            this.tabPageAxisProperty.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAxisProperty.Size = new System.Drawing.Size(332, 288);
            this.tabPageAxisProperty.TabIndex = 1;
            this.tabPageAxisProperty.Text = "坐标轴参数";
            // 
            // g2
            // 
            this.g2.Controls.Add(this.trackBar_y);
            this.g2.Controls.Add(this.numYOriginvalue);
            this.g2.Controls.Add(this.numYscale);
            this.g2.Controls.Add(this.lblYZoom);
            this.g2.Controls.Add(this.lblYOriginValue);
            this.g2.Controls.Add(this.lblYScale);
            this.g2.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.g2.Location = new System.Drawing.Point(6, 155);
            this.g2.Name = "g2";
            this.g2.Size = new System.Drawing.Size(315, 117);
            this.g2.TabIndex = 20;
            this.g2.TabStop = false;
            this.g2.Text = "Y";
            // 
            // trackBar_y
            // 
            this.trackBar_y.Location = new System.Drawing.Point(155, 79);
            this.trackBar_y.Maxinum = 99;
            this.trackBar_y.Mininum = 0;
            this.trackBar_y.Name = "trackBar_y";
            this.trackBar_y.Size = new System.Drawing.Size(129, 29);
            this.trackBar_y.TabIndex = 6;
            this.trackBar_y.TickFrequency = 5;
            this.trackBar_y.Value = 0;
            // 
            // numYOriginvalue
            // 
            this.numYOriginvalue.BackColor = System.Drawing.SystemColors.Info;
            this.numYOriginvalue.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numYOriginvalue.Location = new System.Drawing.Point(155, 51);
            this.numYOriginvalue.Name = "numYOriginvalue";
            this.numYOriginvalue.Size = new System.Drawing.Size(129, 22);
            this.numYOriginvalue.TabIndex = 4;
            this.numYOriginvalue.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // numYscale
            // 
            this.numYscale.BackColor = System.Drawing.SystemColors.Info;
            this.numYscale.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numYscale.Location = new System.Drawing.Point(155, 23);
            this.numYscale.Name = "numYscale";
            this.numYscale.Size = new System.Drawing.Size(129, 22);
            this.numYscale.TabIndex = 3;
            this.numYscale.Tag =  "坐标轴每一个单元格的刻度值,小数点位数也由设置值的精度决定!比如设置成1则没有小数点,1.00则有两位小数.";
            this.numYscale.Text = "0";
            this.numYscale.Value = 0D;
            this.numYscale.Enter += new System.EventHandler(this.numXscale_Enter);
            this.numYscale.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // lblYZoom
            // 
            this.lblYZoom.BackColor = System.Drawing.Color.Transparent;
            this.lblYZoom.Font = new System.Drawing.Font("Calibri", 9F);
            this.lblYZoom.Location = new System.Drawing.Point(10, 81);
            this.lblYZoom.Name = "lblYZoom";
            this.lblYZoom.Size = new System.Drawing.Size(139, 24);
            this.lblYZoom.TabIndex = 1;
            this.lblYZoom.Text = "放大、缩小比例(%):";
            this.lblYZoom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblYOriginValue
            // 
            this.lblYOriginValue.BackColor = System.Drawing.Color.Transparent;
            this.lblYOriginValue.Font = new System.Drawing.Font("Calibri", 9F);
            this.lblYOriginValue.Location = new System.Drawing.Point(10, 50);
            this.lblYOriginValue.Name = "lblYOriginValue";
            this.lblYOriginValue.Size = new System.Drawing.Size(139, 24);
            this.lblYOriginValue.TabIndex = 1;
            this.lblYOriginValue.Text = "原点坐标值:";
            this.lblYOriginValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblYScale
            // 
            this.lblYScale.BackColor = System.Drawing.Color.Transparent;
            this.lblYScale.Font = new System.Drawing.Font("Calibri", 9F);
            this.lblYScale.Location = new System.Drawing.Point(10, 22);
            this.lblYScale.Name = "lblYScale";
            this.lblYScale.Size = new System.Drawing.Size(139, 24);
            this.lblYScale.TabIndex = 1;
            this.lblYScale.Text = "单位刻度值:";
            this.lblYScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // g1
            // 
            this.g1.Controls.Add(this.trackBar_x);
            this.g1.Controls.Add(this.chkXCoordinateDirectionVertical);
            this.g1.Controls.Add(this.numXOriginvalue);
            this.g1.Controls.Add(this.numXscale);
            this.g1.Controls.Add(this.lblXZoom);
            this.g1.Controls.Add(this.lblXOriginValue);
            this.g1.Controls.Add(this.lblXScale);
            this.g1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.g1.Location = new System.Drawing.Point(6, 8);
            this.g1.Name = "g1";
            this.g1.Size = new System.Drawing.Size(315, 142);
            this.g1.TabIndex = 20;
            this.g1.TabStop = false;
            this.g1.Text = "X";
            // 
            // trackBar_x
            // 
            this.trackBar_x.Location = new System.Drawing.Point(155, 77);
            this.trackBar_x.Maxinum = 99;
            this.trackBar_x.Mininum = 0;
            this.trackBar_x.Name = "trackBar_x";
            this.trackBar_x.Size = new System.Drawing.Size(129, 29);
            this.trackBar_x.TabIndex = 6;
            this.trackBar_x.TickFrequency = 5;
            this.trackBar_x.Value = 0;
            // 
            // chkXCoordinateDirectionVertical
            // 
            this.chkXCoordinateDirectionVertical.AutoSize = true;
            this.chkXCoordinateDirectionVertical.Location = new System.Drawing.Point(155, 118);
            this.chkXCoordinateDirectionVertical.Name = "chkXCoordinateDirectionVertical";
            this.chkXCoordinateDirectionVertical.Size = new System.Drawing.Size(98, 18);
            this.chkXCoordinateDirectionVertical.TabIndex = 5;
            this.chkXCoordinateDirectionVertical.Text = "垂直显示刻度";
            this.chkXCoordinateDirectionVertical.UseVisualStyleBackColor = true;
            // 
            // numXOriginvalue
            // 
            this.numXOriginvalue.BackColor = System.Drawing.SystemColors.Info;
            this.numXOriginvalue.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numXOriginvalue.Location = new System.Drawing.Point(155, 48);
            this.numXOriginvalue.Name = "numXOriginvalue";
            this.numXOriginvalue.Size = new System.Drawing.Size(129, 22);
            this.numXOriginvalue.TabIndex = 4;
            this.numXOriginvalue.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // numXscale
            // 
            this.numXscale.BackColor = System.Drawing.SystemColors.Info;
            this.numXscale.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numXscale.Location = new System.Drawing.Point(155, 20);
            this.numXscale.Name = "numXscale";
            this.numXscale.Size = new System.Drawing.Size(129, 22);
            this.numXscale.TabIndex = 3;
            this.numXscale.Tag = "坐标轴每一个单元格的刻度值,小数点位数也由设置值的精度决定!比如设置成1则没有小数点,1.00则有两位小数.";
            this.numXscale.Text = "0";
            this.numXscale.Value = 0D;
            this.numXscale.Enter += new System.EventHandler(this.numXscale_Enter);
            this.numXscale.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // lblXZoom
            // 
            this.lblXZoom.BackColor = System.Drawing.Color.Transparent;
            this.lblXZoom.Font = new System.Drawing.Font("Calibri", 9F);
            this.lblXZoom.Location = new System.Drawing.Point(10, 79);
            this.lblXZoom.Name = "lblXZoom";
            this.lblXZoom.Size = new System.Drawing.Size(139, 24);
            this.lblXZoom.TabIndex = 1;
            this.lblXZoom.Text = "放大、缩小比例(%):";
            this.lblXZoom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblXOriginValue
            // 
            this.lblXOriginValue.BackColor = System.Drawing.Color.Transparent;
            this.lblXOriginValue.Font = new System.Drawing.Font("Calibri", 9F);
            this.lblXOriginValue.Location = new System.Drawing.Point(10, 47);
            this.lblXOriginValue.Name = "lblXOriginValue";
            this.lblXOriginValue.Size = new System.Drawing.Size(139, 24);
            this.lblXOriginValue.TabIndex = 1;
            this.lblXOriginValue.Text = "原点坐标值:";
            this.lblXOriginValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblXScale
            // 
            this.lblXScale.BackColor = System.Drawing.Color.Transparent;
            this.lblXScale.Font = new System.Drawing.Font("Calibri", 9F);
            this.lblXScale.Location = new System.Drawing.Point(10, 19);
            this.lblXScale.Name = "lblXScale";
            this.lblXScale.Size = new System.Drawing.Size(139, 24);
            this.lblXScale.TabIndex = 1;
            this.lblXScale.Text = "单位刻度值:";
            this.lblXScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPageLineProperty
            // 
            this.tabPageLineProperty.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageLineProperty.Controls.Add(this.groupBox9);
            this.tabPageLineProperty.Controls.Add(this.groupBox8);
            this.tabPageLineProperty.Location = new System.Drawing.Point(4, 23);
            this.tabPageLineProperty.Name = "tabPageLineProperty";
            this.tabPageLineProperty.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLineProperty.Size = new System.Drawing.Size(332, 288);
            this.tabPageLineProperty.TabIndex = 2;
            this.tabPageLineProperty.Text = "曲线属性";
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.lineMarkBox);
            this.groupBox9.Controls.Add(this.corLine);
            this.groupBox9.Controls.Add(this.lineLineStyle);
            this.groupBox9.Controls.Add(this.chkShowLineCooridate);
            this.groupBox9.Controls.Add(this.chkShowLineName);
            this.groupBox9.Controls.Add(this.chkShowLine);
            this.groupBox9.Controls.Add(this.lblLinesColor);
            this.groupBox9.Controls.Add(this.lblLinesMark);
            this.groupBox9.Controls.Add(this.lblLinesWidth);
            this.groupBox9.Location = new System.Drawing.Point(6, 68);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(315, 204);
            this.groupBox9.TabIndex = 21;
            this.groupBox9.TabStop = false;
            // 
            // lineMarkBox
            // 
            this.lineMarkBox.Color = System.Drawing.Color.Red;
            this.lineMarkBox.Location = new System.Drawing.Point(106, 88);
            this.lineMarkBox.MaximumSize = new System.Drawing.Size(1024, 26);
            this.lineMarkBox.MinimumSize = new System.Drawing.Size(0, 26);
            this.lineMarkBox.Name = "lineMarkBox";
            this.lineMarkBox.SelectedIndex = 0;
            this.lineMarkBox.Size = new System.Drawing.Size(190, 26);
            this.lineMarkBox.TabIndex = 15;
            this.lineMarkBox.SelectedItemChanged += new CalneVia.Windows.Drawing.LineMarkBox.SelectedEventHandler(this.lineMarkBox_SelectedItemChanged);
            // 
            // corLine
            // 
            this.corLine.BackColor = System.Drawing.SystemColors.Info;
            this.corLine.Color = System.Drawing.SystemColors.ActiveBorder;
            this.corLine.Location = new System.Drawing.Point(106, 19);
            this.corLine.MaximumSize = new System.Drawing.Size(1024, 26);
            this.corLine.MinimumSize = new System.Drawing.Size(0, 26);
            this.corLine.Name = "corLine";
            this.corLine.Size = new System.Drawing.Size(192, 26);
            this.corLine.TabIndex = 14;
            this.corLine.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            this.corLine.SelectedItemChanged += new CalneVia.Windows.Drawing.SelectedColorChangedHandler(this.corLine_SelectedColorChanged);
            // 
            // lineLineStyle
            // 
            this.lineLineStyle.BackColor = System.Drawing.SystemColors.Info;
            this.lineLineStyle.Location = new System.Drawing.Point(106, 54);
            this.lineLineStyle.MaximumSize = new System.Drawing.Size(1024, 26);
            this.lineLineStyle.MinimumSize = new System.Drawing.Size(0, 26);
            this.lineLineStyle.Name = "lineLineStyle";
            this.lineLineStyle.PenColor = System.Drawing.Color.Black;
            this.lineLineStyle.PenWidth = 1F;
            this.lineLineStyle.Size = new System.Drawing.Size(190, 26);
            this.lineLineStyle.TabIndex = 12;
            this.lineLineStyle.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            this.lineLineStyle.SelectedItemChanged += new CalneVia.Windows.Drawing.SelectedEventHandler(this.lineLineStyle_SelectedPenChanged);
            // 
            // chkShowLineCooridate
            // 
            this.chkShowLineCooridate.Checked = true;
            this.chkShowLineCooridate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLineCooridate.Location = new System.Drawing.Point(106, 171);
            this.chkShowLineCooridate.Name = "chkShowLineCooridate";
            this.chkShowLineCooridate.Size = new System.Drawing.Size(185, 23);
            this.chkShowLineCooridate.TabIndex = 11;
            this.chkShowLineCooridate.Text = "显示曲线上的点坐标";
            this.chkShowLineCooridate.UseVisualStyleBackColor = true;
            this.chkShowLineCooridate.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            this.chkShowLineCooridate.CheckedChanged += new System.EventHandler(this.chkShowLineCooridate_CheckedChanged);
            // 
            // chkShowLineName
            // 
            this.chkShowLineName.Checked = true;
            this.chkShowLineName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLineName.Location = new System.Drawing.Point(106, 146);
            this.chkShowLineName.Name = "chkShowLineName";
            this.chkShowLineName.Size = new System.Drawing.Size(185, 23);
            this.chkShowLineName.TabIndex = 9;
            this.chkShowLineName.Text = "显示曲线名称";
            this.chkShowLineName.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.chkShowLineName.UseVisualStyleBackColor = true;
            this.chkShowLineName.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            this.chkShowLineName.CheckedChanged += new System.EventHandler(this.chkShowLineName_CheckedChanged);
            // 
            // chkShowLine
            // 
            this.chkShowLine.Checked = true;
            this.chkShowLine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLine.Location = new System.Drawing.Point(106, 121);
            this.chkShowLine.Name = "chkShowLine";
            this.chkShowLine.Size = new System.Drawing.Size(185, 23);
            this.chkShowLine.TabIndex = 7;
            this.chkShowLine.Text = "显示当前曲线";
            this.chkShowLine.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.chkShowLine.UseVisualStyleBackColor = true;
            this.chkShowLine.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            this.chkShowLine.CheckedChanged += new System.EventHandler(this.chkShowLine_CheckedChanged);
            // 
            // lblLinesColor
            // 
            this.lblLinesColor.BackColor = System.Drawing.Color.Transparent;
            this.lblLinesColor.Location = new System.Drawing.Point(8, 22);
            this.lblLinesColor.Name = "lblLinesColor";
            this.lblLinesColor.Size = new System.Drawing.Size(91, 21);
            this.lblLinesColor.TabIndex = 8;
            this.lblLinesColor.Text = "曲线颜色:";
            this.lblLinesColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLinesMark
            // 
            this.lblLinesMark.BackColor = System.Drawing.Color.Transparent;
            this.lblLinesMark.Location = new System.Drawing.Point(8, 91);
            this.lblLinesMark.Name = "lblLinesMark";
            this.lblLinesMark.Size = new System.Drawing.Size(91, 21);
            this.lblLinesMark.TabIndex = 8;
            this.lblLinesMark.Text = "曲线坐标标记:";
            this.lblLinesMark.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLinesWidth
            // 
            this.lblLinesWidth.BackColor = System.Drawing.Color.Transparent;
            this.lblLinesWidth.Location = new System.Drawing.Point(8, 57);
            this.lblLinesWidth.Name = "lblLinesWidth";
            this.lblLinesWidth.Size = new System.Drawing.Size(91, 21);
            this.lblLinesWidth.TabIndex = 8;
            this.lblLinesWidth.Text = "曲线宽度:";
            this.lblLinesWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.cboLineList);
            this.groupBox8.Controls.Add(this.lblLinesList);
            this.groupBox8.Location = new System.Drawing.Point(6, 8);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(315, 55);
            this.groupBox8.TabIndex = 21;
            this.groupBox8.TabStop = false;
            // 
            // cboLineList
            // 
            this.cboLineList.BackColor = System.Drawing.SystemColors.Info;
            this.cboLineList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLineList.FormattingEnabled = true;
            this.cboLineList.Location = new System.Drawing.Point(106, 19);
            this.cboLineList.Name = "cboLineList";
            this.cboLineList.Size = new System.Drawing.Size(169, 22);
            this.cboLineList.TabIndex = 0;
            this.cboLineList.Tag = "在此选择要设置属性的曲线!";
            this.cboLineList.SelectedIndexChanged += new System.EventHandler(this.cboLineList_SelectedIndexChanged);
            this.cboLineList.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // lblLinesList
            // 
            this.lblLinesList.BackColor = System.Drawing.Color.Transparent;
            this.lblLinesList.Location = new System.Drawing.Point(8, 20);
            this.lblLinesList.Name = "lblLinesList";
            this.lblLinesList.Size = new System.Drawing.Size(91, 21);
            this.lblLinesList.TabIndex = 2;
            this.lblLinesList.Text = "曲线名称:";
            this.lblLinesList.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPagePalette
            // 
            this.tabPagePalette.BackColor = System.Drawing.SystemColors.Control;
            this.tabPagePalette.Controls.Add(this.groupBox1);
            this.tabPagePalette.Location = new System.Drawing.Point(4, 23);
            this.tabPagePalette.Name = "tabPagePalette";
            this.tabPagePalette.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePalette.Size = new System.Drawing.Size(332, 288);
            this.tabPagePalette.TabIndex = 3;
            this.tabPagePalette.Text = "绘图面板";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.chkSaveTheme);
            this.groupBox1.Controls.Add(this.lineAxis);
            this.groupBox1.Controls.Add(this.cboPaletteTemplate);
            this.groupBox1.Controls.Add(this.corPalette);
            this.groupBox1.Controls.Add(this.corGrid);
            this.groupBox1.Controls.Add(this.corAxis);
            this.groupBox1.Controls.Add(this.chkShowGrid);
            this.groupBox1.Controls.Add(this.lblColorTheme);
            this.groupBox1.Controls.Add(this.lblBgColor);
            this.groupBox1.Controls.Add(this.lblGridColor);
            this.groupBox1.Controls.Add(this.lblAxisWidth);
            this.groupBox1.Controls.Add(this.lblAxisColor);
            this.groupBox1.Location = new System.Drawing.Point(6, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(315, 265);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // chkSaveTheme
            // 
            this.chkSaveTheme.AutoSize = true;
            this.chkSaveTheme.Location = new System.Drawing.Point(105, 231);
            this.chkSaveTheme.Name = "chkSaveTheme";
            this.chkSaveTheme.Size = new System.Drawing.Size(146, 18);
            this.chkSaveTheme.TabIndex = 14;
            this.chkSaveTheme.Text = "自动保存当前颜色主题";
            this.chkSaveTheme.UseVisualStyleBackColor = true;
            // 
            // lineAxis
            // 
            this.lineAxis.Location = new System.Drawing.Point(105, 58);
            this.lineAxis.MaximumSize = new System.Drawing.Size(1024, 26);
            this.lineAxis.MinimumSize = new System.Drawing.Size(0, 26);
            this.lineAxis.Name = "lineAxis";
            this.lineAxis.PenColor = System.Drawing.Color.Black;
            this.lineAxis.PenWidth = 1F;
            this.lineAxis.Size = new System.Drawing.Size(191, 26);
            this.lineAxis.TabIndex = 13;
            // 
            // cboPaletteTemplate
            // 
            this.cboPaletteTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPaletteTemplate.FormattingEnabled = true;
            this.cboPaletteTemplate.Location = new System.Drawing.Point(105, 169);
            this.cboPaletteTemplate.Name = "cboPaletteTemplate";
            this.cboPaletteTemplate.Size = new System.Drawing.Size(169, 22);
            this.cboPaletteTemplate.TabIndex = 12;
            this.cboPaletteTemplate.SelectedIndexChanged += new System.EventHandler(this.cboPaletteTemplate_SelectedIndexChanged);
            this.cboPaletteTemplate.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // corPalette
            // 
            this.corPalette.BackColor = System.Drawing.SystemColors.Control;
            this.corPalette.Color = System.Drawing.SystemColors.ActiveBorder;
            this.corPalette.Location = new System.Drawing.Point(105, 132);
            this.corPalette.MaximumSize = new System.Drawing.Size(1024, 26);
            this.corPalette.MinimumSize = new System.Drawing.Size(0, 26);
            this.corPalette.Name = "corPalette";
            this.corPalette.Size = new System.Drawing.Size(192, 26);
            this.corPalette.TabIndex = 9;
            this.corPalette.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // corGrid
            // 
            this.corGrid.BackColor = System.Drawing.SystemColors.Control;
            this.corGrid.Color = System.Drawing.SystemColors.ActiveBorder;
            this.corGrid.Location = new System.Drawing.Point(105, 95);
            this.corGrid.MaximumSize = new System.Drawing.Size(1024, 26);
            this.corGrid.MinimumSize = new System.Drawing.Size(0, 26);
            this.corGrid.Name = "corGrid";
            this.corGrid.Size = new System.Drawing.Size(192, 26);
            this.corGrid.TabIndex = 8;
            this.corGrid.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // corAxis
            // 
            this.corAxis.BackColor = System.Drawing.SystemColors.Control;
            this.corAxis.Color = System.Drawing.SystemColors.ActiveBorder;
            this.corAxis.Location = new System.Drawing.Point(105, 21);
            this.corAxis.MaximumSize = new System.Drawing.Size(1024, 26);
            this.corAxis.MinimumSize = new System.Drawing.Size(0, 26);
            this.corAxis.Name = "corAxis";
            this.corAxis.Size = new System.Drawing.Size(192, 26);
            this.corAxis.TabIndex = 7;
            this.corAxis.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            this.corAxis.SelectedItemChanged += new CalneVia.Windows.Drawing.SelectedColorChangedHandler(this.corAxis_SelectedColorChanged);
            // 
            // chkShowGrid
            // 
            this.chkShowGrid.AutoSize = true;
            this.chkShowGrid.Location = new System.Drawing.Point(105, 205);
            this.chkShowGrid.Name = "chkShowGrid";
            this.chkShowGrid.Size = new System.Drawing.Size(74, 18);
            this.chkShowGrid.TabIndex = 10;
            this.chkShowGrid.Text = "显示网格";
            this.chkShowGrid.UseVisualStyleBackColor = true;
            this.chkShowGrid.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowControl_HelpRequested);
            // 
            // lblColorTheme
            // 
            this.lblColorTheme.Location = new System.Drawing.Point(8, 170);
            this.lblColorTheme.Name = "lblColorTheme";
            this.lblColorTheme.Size = new System.Drawing.Size(92, 20);
            this.lblColorTheme.TabIndex = 4;
            this.lblColorTheme.Text = "颜色主题:";
            this.lblColorTheme.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblBgColor
            // 
            this.lblBgColor.Location = new System.Drawing.Point(8, 135);
            this.lblBgColor.Name = "lblBgColor";
            this.lblBgColor.Size = new System.Drawing.Size(92, 20);
            this.lblBgColor.TabIndex = 4;
            this.lblBgColor.Text = "背景颜色:";
            this.lblBgColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblGridColor
            // 
            this.lblGridColor.Location = new System.Drawing.Point(8, 98);
            this.lblGridColor.Name = "lblGridColor";
            this.lblGridColor.Size = new System.Drawing.Size(92, 20);
            this.lblGridColor.TabIndex = 5;
            this.lblGridColor.Text = "网格颜色:";
            this.lblGridColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAxisWidth
            // 
            this.lblAxisWidth.Location = new System.Drawing.Point(8, 61);
            this.lblAxisWidth.Name = "lblAxisWidth";
            this.lblAxisWidth.Size = new System.Drawing.Size(92, 20);
            this.lblAxisWidth.TabIndex = 6;
            this.lblAxisWidth.Text = "坐标轴宽度:";
            this.lblAxisWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAxisColor
            // 
            this.lblAxisColor.Location = new System.Drawing.Point(8, 24);
            this.lblAxisColor.Name = "lblAxisColor";
            this.lblAxisColor.Size = new System.Drawing.Size(92, 20);
            this.lblAxisColor.TabIndex = 6;
            this.lblAxisColor.Text = "坐标轴颜色:";
            this.lblAxisColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(47, 337);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(73, 26);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "应 用";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // frmSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 386);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.tabControl2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(manager.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetting";
            this.Opacity = 0.95D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置";
            this.TopMost = true;
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPageAxisProperty.ResumeLayout(false);
            this.g2.ResumeLayout(false);
            this.g2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numYOriginvalue)).EndInit();
            this.g1.ResumeLayout(false);
            this.g1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numXOriginvalue)).EndInit();
            this.tabPageLineProperty.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.tabPagePalette.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
       /// <summary>
       /// The chart being edited. It is set once in the constructor, and every handler reads it or
       /// writes to it.
       /// </summary>
       private Chart _Chart = null;
       /// <summary>
       /// Set only by btnApply_Click, to true when the theme was saved and the chart refreshed.
       /// btnOk_Click reads it to decide whether to close.
       /// </summary>
       private bool _Applied = false;
       private System.ComponentModel.IContainer components = null;
       private System.Windows.Forms.Button btnOk;
       private System.Windows.Forms.Button btnCancel;
       private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
       private System.Windows.Forms.Label label15;
       private System.Windows.Forms.Label label16;
       private System.Windows.Forms.TabControl tabControl2;
       private System.Windows.Forms.TabPage tabPageAxisProperty;
       private System.Windows.Forms.TabPage tabPageLineProperty;
       private System.Windows.Forms.GroupBox g2;
       private System.Windows.Forms.Label lblYZoom;
       private System.Windows.Forms.Label lblYOriginValue;
       private System.Windows.Forms.Label lblYScale;
       private System.Windows.Forms.GroupBox g1;
       private System.Windows.Forms.Label lblXZoom;
       private System.Windows.Forms.Label lblXOriginValue;
       private System.Windows.Forms.Label lblXScale;
       private System.Windows.Forms.GroupBox groupBox8;
       private System.Windows.Forms.GroupBox groupBox9;
       private System.Windows.Forms.ComboBox cboLineList;
       private LineBox lineLineStyle;
       private System.Windows.Forms.CheckBox chkShowLineCooridate;
       private System.Windows.Forms.CheckBox chkShowLineName;
       private System.Windows.Forms.CheckBox chkShowLine;
       private System.Windows.Forms.Label lblLinesMark;
       private System.Windows.Forms.Label lblLinesWidth;
       private System.Windows.Forms.Label lblLinesColor;
       private ColorBox corLine;
       private System.Windows.Forms.TabPage tabPagePalette;
       private System.Windows.Forms.Label lblLinesList;
       private System.Windows.Forms.GroupBox groupBox1;
       private System.Windows.Forms.CheckBox chkShowGrid;
       private ColorBox corPalette;
       private System.Windows.Forms.Label lblBgColor;
       private ColorBox corGrid;
       private System.Windows.Forms.Label lblGridColor;
       private ColorBox corAxis;
       private System.Windows.Forms.Label lblAxisColor;
       private System.Windows.Forms.Label lblColorTheme;
       private System.Windows.Forms.ComboBox cboPaletteTemplate;
       private CalneVia.Windows.Drawing.NumericBox numYscale;
       /// <summary>
       /// Its Text, not just its Value, matters: UIToAxis takes the axis precision from the digits
       /// after the point.
       /// </summary>
       private CalneVia.Windows.Drawing.NumericBox numXscale;
       private System.Windows.Forms.NumericUpDown numYOriginvalue;
       private System.Windows.Forms.NumericUpDown numXOriginvalue;
       private System.Windows.Forms.Label lblAxisWidth;
       private LineBox lineAxis;
       private System.Windows.Forms.CheckBox chkSaveTheme;
       private System.Windows.Forms.CheckBox chkXCoordinateDirectionVertical;
       private System.Windows.Forms.Button btnApply;
       private CalneVia.Windows.Drawing.LineMarkBox.LineMarkBox lineMarkBox;
       /// <summary>
       /// Its value is the zoom as a percent from 0 to 99, and it is divided by 100 to give the
       /// palette's zoom fraction.
       /// </summary>
       private TrackBar trackBar_x;
       private TrackBar trackBar_y;


    }
}
