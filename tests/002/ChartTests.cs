/*
 * Tests for the Chart control that host it in a fixed-size form and drive it mostly through
 * reflection, because its handlers, child controls and helper types are not public. Get and Call
 * walk the type hierarchy to reach private and static members. Key, Mouse and Menu use those two
 * to send synthetic input to the chart's own handlers, and Pixel maps chart units to bitmap pixels
 * for drawing checks. Each test gets a fresh form and chart, and any test that depends on layout,
 * painting or loading must call Show first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalneVia.Windows.Drawing;
using Xunit;

namespace Tests
{
    /// <summary>002: the Chart control as a form hosts it, its settings dialog and the rules they rest on.</summary>
    public class ChartTests : IDisposable
    {
        /// <summary>
        /// These flags cover public, private, instance and static members, so one lookup reaches
        /// handlers, fields and static helpers alike.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Internal helper types that the tests cannot name directly are looked up by full name in
        /// this assembly.
        /// </summary>
        static readonly Assembly Lib = typeof(Chart).Assembly;
        /// <summary>
        /// A fixed form size keeps the grid and pixel positions in the drawing and layout checks
        /// the same from run to run.
        /// </summary>
        readonly Form form = new Form { Size = new Size(640, 480) };
        /// <summary>
        /// Docking fill makes the chart's size follow the form's client area.
        /// </summary>
        readonly Chart chart = new Chart { Name = "chart", Dock = DockStyle.Fill };

        /// <summary>
        /// xUnit builds a new instance for every test, so no form or chart is shared between tests.
        /// </summary>
        public ChartTests()
        {
            form.Controls.Add(chart);
        }
        /// <summary>
        /// Disposing the form also disposes the chart, because a form disposes the controls it
        /// hosts.
        /// </summary>
        public void Dispose()
        {
            form.Dispose();
        }
        void Show()
        {
            form.Show();
            // Pumping the message queue lets the handle be created and layout and paint run before
            // the test reads sizes, pixels or loaded settings.
            Application.DoEvents();
        }
        /// <summary>
        /// Searches from the runtime type up through each base type, checking fields before
        /// properties at each level, because private members of a base type are not returned by a
        /// lookup on the derived type. A Type argument means a static member, so the target passed
        /// is null; if no level has the name, MissingMemberException is thrown.
        /// </summary>
        static object Get(object o, string name)
        {
            Type t = o as Type ?? o.GetType();
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                    return f.GetValue(o is Type ? null : o);
                PropertyInfo p = t.GetProperty(name, Any);
                if (p != null)
                    return p.GetValue(o is Type ? null : o, null);
            }
            throw new MissingMemberException(name);
        }
        /// <summary>
        /// Takes the first method with the right name and argument count whose parameters each
        /// accept the matching argument, where a null argument or a by-ref parameter accepts
        /// anything. If no method matches, m stays null and the Invoke line throws
        /// NullReferenceException.
        /// </summary>
        static object Call(object o, string name, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            MethodInfo m = null;
            for (; m == null && t != null; t = t.BaseType)
                m = t.GetMethods(Any).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length
                    && x.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a) || p.ParameterType.IsByRef).All(b => b));
            return m.Invoke(o is Type ? null : o, args);
        }
        void Key(Keys keyData)
        {
            // Shortcuts are read by the chart's private txtShortKeys box, so calling its OnKeyDown
            // directly needs no focus or real keystroke.
            Call(Get(chart, "txtShortKeys"), "OnKeyDown", new KeyEventArgs(keyData));
        }
        void Mouse(string what, MouseButtons button, int x, int y, int clicks = 1)
        {
            // The name picks the protected handler to call, for example OnMouseDown, and the wheel
            // delta is always zero here.
            Call(chart, what, new MouseEventArgs(button, clicks, x, y, 0));
        }
        void Menu(string field)
        {
            ((ToolStripItem)Get(chart, field)).PerformClick();
        }
        /// <summary>
        /// Rounding, not truncating, picks the pixel nearest the drawn point; a mapped 4.6 gives
        /// pixel 5 where a cast would give 4.
        /// </summary>
        Point Pixel(float x, float y)
        {
            PointF p = chart.Palette.UPoint2PPoint(new PointF(x, y));
            return new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
        }

        [Fact]
        public void Lines_MarkersAndMarks_AreDrawn()
        {
            Show();
            chart.AddLine("a", new[] { new PointF(1, 1), new PointF(5, 1) }, new Pen(Color.Blue, 1));
            // Appending to an existing line adds one point, so line a now has three.
            chart.AppendPoints("a", 9, 1);
            // Appending to a name with no line creates it, which is why line b exists afterwards.
            chart.AppendPoints("b", new[] { new PointF(0, 2) }, "tip");
            chart.Lines["a"].MarkStyle = LineMarkingStyle.SolidRectangle;
            chart.AddCrossLineNS("ns", 3f, new Pen(Color.Red, 1));
            // Cross lines are kept among Lines, so ContainLine also finds them.
            chart.AddCrossLineWE("we", 3f, new Pen(Color.Green, 1));
            Assert.Equal(3, chart.Lines["a"].Points.Count);
            Assert.True(chart.ContainLine("b") && chart.ContainLine("we"));
            using (Bitmap shot = chart.SnapShot())
            {
                Assert.Equal(new Size(chart.Palette.Width, chart.Palette.Height), shot.Size);
                // The cross lines are sampled at x 3 and y 3 but away from line a at y 1, so the
                // colours checked belong only to the marker lines.
                Point mid = Pixel(5, 1), ns = Pixel(3, 2), we = Pixel(6, 3);
                Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(mid.X, mid.Y).ToArgb());
                // Two pixels off the point falls inside the solid square marker, while eight
                // pixels off falls outside it onto the white background.
                Color mark = shot.GetPixel(mid.X + 2, mid.Y + 2);
                Assert.True(mark.B > 150 && mark.R < 220, "solid square around the point");
                Assert.Equal(Color.White.ToArgb(), shot.GetPixel(mid.X + 8, mid.Y + 8).ToArgb());
                Assert.True(shot.GetPixel(ns.X, ns.Y).R > 200 && shot.GetPixel(ns.X, ns.Y).G < 100, "vertical marker");
                // Three rows are checked because rounding can put the horizontal line one pixel
                // above or below the mapped y.
                Assert.True(Enumerable.Range(-1, 3).Any(d => shot.GetPixel(we.X, we.Y + d).G > 100 && shot.GetPixel(we.X, we.Y + d).R < 100), "horizontal marker");
            }
            chart.DeleteLine("a");
            Assert.False(chart.ContainLine("a"));
            // With no name, DeleteLine removes every line, cross lines included.
            chart.DeleteLine();
            Assert.Empty(chart.Lines);
        }

        [Fact]
        public void OverstepPoints_GoToTheSpotOnTheMarginBeyondThem()
        {
            Palette p = new Palette();
            PointF[] points = { new PointF(500, -2500), new PointF(1500, -2500) };
            // The array is wrapped so it is passed as one argument and not spread over params. The
            // method changes the array in place: y -2500 becomes -2000 and x 1500 becomes 1000,
            // while x 500 is kept.
            Call(p, "DisposeOverstepPoints", new object[] { points });
            Assert.Equal(new PointF(500, -2000), points[0]);
            Assert.Equal(new PointF(1000, -2000), points[1]);
        }

        [Fact]
        public void KeysAndMouse_Navigate()
        {
            Show();
            Palette p = chart.Palette;
            Point o = p.OriginLocation;
            // Each arrow step moves the origin by one grid cell, with or without Shift, and after
            // two steps the x origin value reads 1.0.
            Key(Keys.Right);
            Assert.Equal(o.X + p.GridCellWidth, p.OriginLocation.X);
            Key(Keys.Shift | Keys.Right);
            Assert.Equal(o.X + 2 * p.GridCellWidth, p.OriginLocation.X);
            Assert.Equal(1.0, p.XOriginValue, 6);
            // Control with an arrow scales only that axis by 0.9, and plus and the wheel scale x
            // again, so 0.9 × 0.9 gives 0.81. Minus takes it back to 0.9, and six decimals absorb
            // floating-point error in the products.
            Key(Keys.Control | Keys.Right);
            Assert.Equal(0.9, p.XScaleValue, 6);
            Assert.Equal(1.0, p.YScaleValue, 6);
            Key(Keys.Control | Keys.Up);
            Assert.Equal(0.9, p.YScaleValue, 6);
            Key(Keys.Oemplus);
            Assert.Equal(0.81, p.XScaleValue, 6);
            Key(Keys.OemMinus);
            Assert.Equal(0.9, p.XScaleValue, 6);
            Call(Get(chart, "txtShortKeys"), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
            Assert.Equal(0.81, p.XScaleValue, 6);

            o = p.OriginLocation;
            // A left drag of 30 pixels right and 30 up moves the origin by the same offset.
            Mouse("OnMouseDown", MouseButtons.Left, 100, 100);
            Mouse("OnMouseMove", MouseButtons.Left, 130, 70);
            Mouse("OnMouseUp", MouseButtons.Left, 130, 70);
            Assert.Equal(new Point(o.X + 30, o.Y - 30), p.OriginLocation);

            Mouse("OnMouseDown", MouseButtons.Right, 200, 150);
            // A right press swaps the chart cursor for the MouseRightKey cursor held by MyCursors.
            Assert.Same(MyCursor("MouseRightKey"), chart.Cursor);
            Mouse("OnMouseUp", MouseButtons.Right, 200, 150);
            // The unit value under the click is read before the double click, because the double
            // click moves the origin to that spot.
            PointF at = p.PPoint2UPoint(new PointF(200, 150));
            Mouse("OnMouseDoubleClick", MouseButtons.Right, 200, 150, 2);
            Assert.Equal(new Point(200, 150), p.OriginLocation);
            // The new x origin value is rounded to XDecimalPalces digits.
            Assert.Equal(Math.Round(at.X, chart.XDecimalPalces), p.XOriginValue, 6);

            // Space brings the scale back to 1 and the origin to three cells in from the left and
            // bottom edges.
            p.XScaleValue = 7;
            Key(Keys.Space);
            Assert.Equal(1.0, p.XScaleValue, 6);
            Assert.Equal(new Point(3 * p.GridCellWidth, chart.Height - 3 * p.GridCellHeight), p.OriginLocation);
        }

        static Cursor MyCursor(string name)
        {
            return (Cursor)Get(Lib.GetType("CalneVia.Windows.Drawing.MyCursors"), name);
        }

        [Fact]
        public void Fit_AutoTrace_AndToolbarSwitch()
        {
            // Together the two lines span x from -50 to 100, a range of 150, and y from 0 to 50.
            chart.AppendPoints("a", new[] { new PointF(0, 0), new PointF(100, 50) });
            chart.AppendPoints("b", new[] { new PointF(-50, 10), new PointF(20, 10) });
            Show();
            Menu("menuFullScreen");
            Palette p = chart.Palette;
            // Two cells of margin on each side leave this many cells for the data, matching the
            // origin two cells in from the corner.
            int cells = p.Width / p.GridCellWidth - 4;
            // The fitted scale must cover the range without exceeding it by 10 percent; with 30
            // free cells it must lie between 5 and 5.5.
            Assert.True(p.XScaleValue >= 150.0 / cells && p.XScaleValue < 1.1 * 150.0 / cells, "x scale " + p.XScaleValue);
            // The origin value sits at or below the smallest x, but by less than one scale step.
            Assert.True(p.XOriginValue <= -50 && p.XOriginValue > -50 - p.XScaleValue);
            Assert.Equal(0, p.YOriginValue, 6);
            Assert.Equal(new Point(2 * p.GridCellWidth, p.Height - 2 * p.GridCellHeight), p.OriginLocation);
            foreach (Line line in chart.Lines.Values)
                foreach (PointF pt in line.Points)
                    Assert.True(p.IsVisualPoint(p.UPoint2PPoint(pt)));

            double y = p.YScaleValue;
            chart.AppendPoints("a", 400, 0);
            // FitWidth refits only the x axis, so the y scale read before it is unchanged.
            chart.FitWidth();
            chart.Refresh();
            Assert.True(p.IsVisualPoint(p.UPoint2PPoint(new PointF(400, 0))));
            Assert.Equal(y, p.YScaleValue);

            // After Reset, a point at x 2000 lies outside the view.
            chart.Reset();
            chart.AppendPoints("a", 2000, 30);
            Assert.False(p.IsVisualPoint(p.UPoint2PPoint(new PointF(2000, 30))));
            ToolStripDropDownButton trace = (ToolStripDropDownButton)Get(chart, "tbtnAdjust");
            // The dropdown lists line names in brackets, and clicking line a's entry moves the
            // view so its new point is visible.
            Assert.Equal("[a]", trace.DropDownItems[0].Text);
            trace.DropDownItems[0].PerformClick();
            chart.Refresh();
            Assert.True(p.IsVisualPoint(p.UPoint2PPoint(new PointF(2000, 30))));

            ToolStripItem zoom = (ToolStripItem)Get(chart, "toolStripButton1");
            bool shown = zoom.Visible;
            // F1 toggles the visibility of toolStripButton1.
            Key(Keys.F1);
            Assert.NotEqual(shown, zoom.Visible);
        }

        [Fact]
        public void Map_ShowsTheViewAndPansOnClick()
        {
            chart.AppendPoints("a", new[] { new PointF(0, 0), new PointF(200, 100) });
            Show();
            // MapSize sets the map's client size, and Refresh lays it out inside the chart's
            // bounds.
            chart.MapSize = new Size(150, 100);
            chart.Refresh();
            Map map = (Map)Get(chart, "map");
            Rectangle r = map.ClientRectangle;
            Assert.Equal(new Size(150, 100), r.Size);
            Assert.True(r.Right <= chart.Width && r.Bottom <= chart.Height);
            Assert.True(Map.IsInRectangle(new Point(r.X + 1, r.Y + 1), r));
            Assert.False(Map.IsInRectangle(new Point(r.X - 1, r.Y), r));

            Palette p = chart.Palette;
            Point origin = p.OriginLocation;
            // A click near the map's bottom-left leaves the origin's pixel location alone and
            // shifts the origin values instead, so the view centre moves near the low end of the
            // data.
            Mouse("OnMouseDown", MouseButtons.Left, r.X + 5, r.Bottom - 5);
            Mouse("OnMouseUp", MouseButtons.Left, r.X + 5, r.Bottom - 5);
            PointF centre = p.PPoint2UPoint(new PointF(p.Width / 2f, p.Height / 2f));
            Assert.Equal(origin, p.OriginLocation);
            Assert.True(centre.X < 50 && centre.Y < 30, "view centred near the bottom left of the data: " + centre);

            // Hiding the map empties its rectangle, so a click where it used to be leaves the x
            // origin value unchanged.
            chart.MapVisible = false;
            Assert.Equal(Rectangle.Empty, map.ClientRectangle);
            double x = p.XOriginValue;
            Mouse("OnMouseDown", MouseButtons.Left, r.Right - 5, r.Y + 5);
            Mouse("OnMouseUp", MouseButtons.Left, r.Right - 5, r.Y + 5);
            Assert.Equal(x, p.XOriginValue);
        }

        [Fact]
        public void ChartFile_RoundTripsScaleOriginLinesAndPens()
        {
            Show();
            string file = Path.Combine(Path.GetTempPath(), "chart-test.cht");
            chart.AddLine("a", new[] { new PointF(1, 1), new PointF(2, 2) }, new Pen(Color.Green, 3));
            // A cross line added without a pen gets a dashed pen, and after loading its dash
            // pattern reads 20, 10.
            chart.AddCrossLineWE("we", 2f);
            chart.AddCrossLineNS("ns", 1f);
            chart.Lines["a"].MarkStyle = LineMarkingStyle.Circle;
            chart.XScale = 2.5;
            chart.YOriginValue = -4;
            chart.Palette.OriginLocation = new Point(200, 300);
            Assert.True(chart.SaveChart(file));
            // Every saved value is changed before loading, so each assertion after the load proves
            // it came from the file.
            chart.DeleteLine();
            chart.XScale = 1;
            chart.YOriginValue = 0;
            chart.Palette.OriginLocation = new Point(10, 10);
            Assert.True(chart.LoadChart(file));
            Assert.Equal(2.5, chart.XScale);
            Assert.Equal(-4, chart.YOriginValue);
            Assert.Equal(new Point(200, 300), chart.Palette.OriginLocation);
            Assert.Equal(new[] { new PointF(1, 1), new PointF(2, 2) }, chart.Lines["a"].Points);
            Assert.Equal(Color.Green.ToArgb(), chart.Lines["a"].Pen.Color.ToArgb());
            Assert.Equal(3f, chart.Lines["a"].Pen.Width);
            Assert.Equal(new[] { 20f, 10f }, chart.Lines["we"].Pen.DashPattern);
            Assert.True(chart.ContainLine("ns"));
            Assert.Equal(LineMarkingStyle.Circle, chart.Lines["a"].MarkStyle);
            // A missing file makes LoadChart return false, not throw.
            Assert.False(chart.LoadChart(file + ".missing"));

            // Once a line's Tag holds a Version, loading the saved file is refused, and the line
            // deleted before the load stays gone.
            chart.Lines["a"].Tag = new Version(1, 2);
            Assert.True(chart.SaveChart(file));
            chart.DeleteLine("we");
            Assert.False(chart.LoadChart(file), "a file naming a type that no chart holds is refused");
            Assert.False(chart.ContainLine("we"));
            File.Delete(file);
        }

        [Fact]
        public void PaletteTheme_IsKeptPerFormAndAppliedOnLoad()
        {
            // The theme file lives under the startup folder's Theme directory and is named by form
            // type, chart name and the Theme extension, which is why the new chart shares the name
            // themed.
            string file = Path.Combine(Application.StartupPath, "Theme", typeof(Form).FullName + ".themed.Theme");
            chart.Name = "themed";
            chart.BackColor = Color.Black;
            chart.AxisColor = Color.Yellow;
            // IsSaveTheme is set through reflection because its setter is not public.
            typeof(Chart).GetProperty("IsSaveTheme", Any).SetValue(chart, true, null);
            Assert.True(chart.SavePaletteTheme(file));
            using (Form other = new Form())
            {
                Chart loaded = new Chart { Name = "themed" };
                other.Controls.Add(loaded);
                // Showing the second form makes the chart named themed pick up the saved colours.
                other.Show();
                Application.DoEvents();
                Assert.Equal(Color.Black.ToArgb(), loaded.BackColor.ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), loaded.AxisColor.ToArgb());
            }
            File.Delete(file);
        }

        [Fact]
        public void SettingsDialog_AppliesAxesAndWritesTheProfile()
        {
            string profile = Path.Combine(Application.StartupPath, "Theme", "Profile");
            // Deleting the profile first means its contents are written by this run.
            File.Delete(profile);
            chart.AddLine("PressureLine", new[] { new PointF(1, 1), new PointF(2, 2) }, new Pen(Color.Red, 2));
            Show();
            // F5 opens the settings dialog, which is found by polling the open forms for up to
            // about ten seconds.
            Key(Keys.F5);
            Form dialog = null;
            for (int i = 0; i < 100 && dialog == null; i++)
            {
                Thread.Sleep(100);
                Application.DoEvents();
                dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "frmSetting");
            }
            Assert.NotNull(dialog);
            Assert.Equal(3, ((TabControl)Get(dialog, "tabControl2")).TabCount);
            // BeginInvoke queues the edits on the dialog's thread, so they run when the waiting
            // loop below pumps messages.
            dialog.BeginInvoke((MethodInvoker)delegate
            {
                ((TextBox)Get(dialog, "numXscale")).Text = "2.50";
                ((ComboBox)Get(dialog, "lineMarkBox")).SelectedIndex = 3;
                ((Button)Get(dialog, "btnOk")).PerformClick();
            });
            Mutex open;
            // The test waits while the mutex of that name still exists, closing each handle it
            // opens so it does not keep the mutex alive itself, for up to about ten seconds.
            for (int i = 0; i < 100 && Mutex.TryOpenExisting("___", out open); i++)
            {
                open.Close();
                Thread.Sleep(100);
                Application.DoEvents();
            }
            Assert.Equal(2.5, chart.XScale);
            // Entering 2.50 gives two decimal places, and mark index 3 is the circle style.
            Assert.Equal(2, chart.XDecimalPalces);
            Assert.Equal(LineMarkingStyle.Circle, chart.Lines["PressureLine"].MarkStyle);
            string ini = File.ReadAllText(profile);
            Assert.Contains("[LineProperty]", ini);
            Assert.Contains("LineColor=Red", ini);
            Assert.Contains("LineMark=Circle", ini);
            Assert.Contains("XScale=2.5", ini);
            // Deletes the theme file named for the chart called chart so later runs start without
            // it.
            File.Delete(Path.Combine(Application.StartupPath, "Theme", typeof(Form).FullName + ".chart.Theme"));
        }

        [Fact]
        public void Language_PicksThePartOfEachResourceString()
        {
            // The language is set before Show, so the menu texts are chosen when the chart loads.
            chart.Language = Language.English;
            Show();
            Assert.Equal("Fit to Window", ((ToolStripItem)Get(chart, "menuFullScreen")).Text);
            using (Form other = new Form())
            {
                // A chart whose Language is never set shows the Chinese menu text.
                Chart chinese = new Chart();
                other.Controls.Add(chinese);
                other.Show();
                Assert.Equal("全屏显示", ((ToolStripItem)Get(chinese, "menuFullScreen")).Text);
            }
        }

        [Fact]
        public void MyMath_RoundsHalfAwayAndToTwoSignificantDigits()
        {
            Type math = Lib.GetType("CalneVia.Windows.Drawing.MyMath");
            // Round45 rounds half away from zero and keeps trailing zeros, so 2.675 gives 2.68,
            // -2.5 gives -3 and 1.0 with two digits gives 1.00.
            Assert.Equal("2.68", Call(math, "Round45", 2.675, 2));
            Assert.Equal("-3", Call(math, "Round45", -2.5, 0));
            Assert.Equal("1.00", Call(math, "Round45", 1.0, 2));
            // The array is kept so the by-ref digit count written back can be read. 0.729 gives
            // 0.72 with 2 digits, 1.21 gives 1.3 with 1, and 123.4 gives 130 with -1.
            object[] args = { 0.729, 5 };
            Assert.Equal("0.72", math.GetMethod("FormatRound4", Any).Invoke(null, args));
            Assert.Equal(2, args[1]);
            args = new object[] { 1.21, 5 };
            Assert.Equal("1.3", math.GetMethod("FormatRound5", Any).Invoke(null, args));
            Assert.Equal(1, args[1]);
            args = new object[] { 123.4, 0 };
            Assert.Equal("130", math.GetMethod("FormatRound5", Any).Invoke(null, args));
            Assert.Equal(-1, args[1]);
            // Five zoom-out steps with a zoom factor of 0.01 must lift the x scale from its
            // default past 1.04, so a small step is not lost when the scale is rounded.
            Palette p = new Palette { XZoomScale = 0.01 };
            for (int i = 0; i < 5; i++)
                Call(p, "ZoomOutX");
            Assert.True(p.XScaleValue > 1.04, "zoom out never sticks: " + p.XScaleValue);
        }

        [Fact]
        public void NumericBox_ValueFollowsTextAndKeysAreFiltered()
        {
            // The constructor is not public, so it is created with nonPublic set to true.
            TextBox box = (TextBox)Activator.CreateInstance(Lib.GetType("CalneVia.Windows.Drawing.NumericBox"), true);
            box.Text = "2.50";
            // Value follows the text, parsing 2.50 as 2.5 and falling back to 0 when the text does
            // not parse.
            Assert.Equal(2.5, Get(box, "Value"));
            box.Text = "x";
            Assert.Equal(0.0, Get(box, "Value"));
            box.Text = "-1";
            // With the caret at the end of -1, a letter and a minus are rejected and a digit is
            // let through.
            box.SelectionStart = 2;
            KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('5'), minus = new KeyPressEventArgs('-');
            Call(box, "OnKeyPress", letter);
            Call(box, "OnKeyPress", digit);
            Call(box, "OnKeyPress", minus);
            Assert.True(letter.Handled && minus.Handled);
            Assert.False(digit.Handled);
        }
    }
}
