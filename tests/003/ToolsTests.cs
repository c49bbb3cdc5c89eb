/*
 * Checks the helpers that run without a database: pressure unit conversion and rounding, unit name
 * parsing, CRC, temperature points and ranges, Sleeper timing, enum description tables, path and
 * brush drawing, display types, and small file, text and id helpers. The class has no Collection
 * attribute, so none of its tests wait on the shared database fixture. Each test builds its own
 * inputs; only the file test touches disk, and it removes the temporary folder it creates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MeterERP;
using MeterERP.Core;
using MeterERP.Core.Drawing;
using MeterERP.Text;
using PRIRILIA.Base;
using PRIRILIA.Base.Machine;
using Xunit;

namespace Tests
{
    /// <summary>The small helpers of 003 that need no database.</summary>
    public class ToolsTests
    {
        [Fact]
        public void PressureConvert_ConvertsBetweenUnitsAndRoundsToSignificantDigits()
        {
            // 1 bar is 100 kPa; compared to six decimal places.
            Assert.Equal(100, PressureConvert.TransferUnit(1.0, PressureUnit.bar, PressureUnit.kPa), 6);
            // 1 MPa is about 145.0377 psi, compared to three decimals only.
            Assert.Equal(145.0377, PressureConvert.TransferUnit(1.0, PressureUnit.MPa, PressureUnit.psi), 3);
            // The decimal overload gives an exact 2500 Pa = 2.5 kPa.
            Assert.Equal(2.5m, PressureConvert.TransferUnit(2500m, PressureUnit.Pa, PressureUnit.kPa));
            Assert.Equal(0.1, PressureConvert.TransferUnitByString(100, "kPa", "MPa"), 9);
            // Case is normalised to the canonical spelling; an unknown name gives an empty string.
            Assert.Equal("kPa", PressureConvert.FormatUnit("KPA"));
            Assert.Equal(string.Empty, PressureConvert.FormatUnit("furlong"));
            // The second argument counts significant digits: 123.456 to five of them is 123.46.
            Assert.Equal(123.46, PressureConvert.Round(123.456, 5), 9);
            // Trailing zeros are kept up to four significant digits: 1.2 becomes "1.200".
            Assert.Equal("1.200", PressureConvert.RoundToString(1.2, 4));
            Assert.Equal(2, PressureConvert.GetDigit(-12.5, 10, 4));
            // 0.00001 MPa is 0.01 kPa: a very small value must not round to zero on the way.
            Assert.Equal(0.01, PressureConvert.TransferUnit(0.00001, PressureUnit.MPa, PressureUnit.kPa), 9);
        }

        [Fact]
        public void PressureUnit_ParsesNamesAndAliases()
        {
            Assert.True(PressureUnit.Parse("kgf") == PressureUnit.kgf);
            // Hg is an alias for mmHg; empty and unknown names give Unknow.
            Assert.True(PressureUnit.Parse("Hg") == PressureUnit.mmHg);
            Assert.True(PressureUnit.Parse("psi") == PressureUnit.psi);
            Assert.True(PressureUnit.Parse("") == PressureUnit.Unknow);
            Assert.True(PressureUnit.Parse("furlong") == PressureUnit.Unknow);
            Assert.Contains("MPa", PressureUnit.GetUnitValues());
        }

        [Theory]
        [InlineData(CRCCoding.CRC16CCITT, 0x29B1UL)]
        [InlineData(CRCCoding.CRC16, 0xBB3DUL)]
        [InlineData(CRCCoding.CRC32, 0xCBF43926UL)]
        public void Crc_BothFormsGiveTheCheckValue(CRCCoding coding, ulong check)
        {
            // Picks the shared instance matching the coding under test.
            CRC crc = coding == CRCCoding.CRC16CCITT ? CRC.CRC16CCITT : coding == CRCCoding.CRC16 ? CRC.CRC16 : CRC.CRC32;
            // The nine ASCII digits are the usual CRC check input, and each expected value is that
            // algorithm's check result.
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(coding, crc.CodingType);
            Assert.Equal(check, crc.SumA(data));
            // Sum and SumA must agree for every coding.
            Assert.Equal(check, crc.Sum(data));
            // SumCcitt always gives the CCITT value, whichever instance it is called on.
            Assert.Equal(0x29B1UL, crc.SumCcitt(data));
        }

        [Fact]
        public void TemperaturePointsAndRanges_KeepSecondsOrMinutesAndShowTheirText()
        {
            // An int second argument means seconds and a double means minutes, so 120 and 2.0 both
            // give 120 seconds.
            TemperaturePoint seconds = new TemperaturePoint(25, 120);
            TemperaturePoint minutes = new TemperaturePoint(25, 2.0);
            Assert.Equal(120, seconds.PoiseSecond);
            Assert.Equal(120, minutes.PoiseSecond);
            // ToString shows the minutes form.
            Assert.Equal("25℃ 平衡2分", minutes.ToString());
            Assert.Equal("(-20～85)℃", new TemperatureRange(-20, 85).ToString());
            Assert.True(TemperatureRange.Empty.IsEmpty());
            Assert.False(new TemperatureRange(-20, 85).IsEmpty());
        }

        [Fact]
        public void Sleeper_WakesOnlyAfterItsTime()
        {
            Sleeper sleeper = new Sleeper(0.2);
            Assert.False(sleeper.IsAwake);
            // Right after construction the remaining time lies between 0.01 and 0.2 seconds.
            Assert.InRange(sleeper.CountDown, 0.01, 0.2);
            DateTime start = DateTime.Now;
            Sleeper.Sleep(0.3);
            // 0.25 rather than 0.3 leaves room for timer granularity.
            Assert.True((DateTime.Now - start).TotalSeconds >= 0.25);
            Assert.True(sleeper.IsAwake);
            // Once awake, the countdown stays at 0 rather than going negative.
            Assert.Equal(0, sleeper.CountDown);
        }

        [Fact]
        public void Descriptions_GiveTheLabelsAndReadThemBack()
        {
            foreach (ProductionLineState state in Enum.GetValues(typeof(ProductionLineState)))
            {
                // States with no label are skipped, since an empty text cannot be read back to one
                // state.
                if (StateDescription.GetText(state) != string.Empty)
                    Assert.Equal(state, StateDescription.GetEnum(StateDescription.GetText(state)));
            }
            Assert.Equal("进行中", StateDescription.GetText(ProductionLineState.Processing));
            Assert.Equal(ProductionLineType.OvenAging, TaskTypeDescription.GetEnum(TaskTypeDescription.GetText(ProductionLineType.OvenAging)));
            // Text matching no type falls back to EnteringWarehouse.
            Assert.Equal(ProductionLineType.EnteringWarehouse, TaskTypeDescription.GetEnum("?"));
            Assert.Equal("烘箱老化", ProductionLineTypeDescription.GetText(ProductionLineType.OvenAging));
            Assert.Equal("零点满度测量", ProductionLineTypeDescription.GetText(ProductionLineType.MeasureZeroFull));
            Assert.Equal("PRIRILIA温度老化", ProductionLineTypeDescription.GetText(ProductionLineType.PRIRILIATempAging));
            Assert.Equal("返修", NoteTypeDesc.GetNoteTypeDesc(NoteType.Repair));
        }

        [Fact]
        public void DrawPath_RoundsOnlyTheCornersAsked()
        {
            Func<DrawPath.ArcEnum, int> arcs = corners =>
            {
                // Each rounded corner adds one cubic Bezier of three points, so Bezier points / 3
                // counts corners; the mask strips flag bits such as the close marker.
                using (GraphicsPath path = DrawPath.Instance.CreateRecArcPath(0, 0, 100, 60, 1, 20, corners))
                    return path.PathTypes.Count(t => (t & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Bezier) / 3;
            };
            Assert.Equal(1, arcs(DrawPath.ArcEnum.Bottom_Left));
            Assert.Equal(2, arcs(DrawPath.ArcEnum.Top_Left | DrawPath.ArcEnum.Top_Right));
            Assert.Equal(4, arcs(DrawPath.ArcEnum.Top_Left | DrawPath.ArcEnum.Top_Right | DrawPath.ArcEnum.Bottom_Left | DrawPath.ArcEnum.Bottom_Right));

            GraphicsPath chamfer = DrawPath.GetChamferPath(new Rectangle(0, 0, 100, 50), 5, 10);
            RectangleF bounds = chamfer.GetBounds();
            // ExcursionPath shifts by (10, 20), so both bound origins move by exactly those
            // amounts.
            GraphicsPath moved = DrawPath.ExcursionPath(chamfer, 10, 20);
            RectangleF movedBounds = moved.GetBounds();
            Assert.Equal(bounds.X + 10, movedBounds.X, 3);
            Assert.Equal(bounds.Y + 20, movedBounds.Y, 3);
        }

        [Fact]
        public void Brushes_PaintTheirGradientOnAControl()
        {
            using (LinearGradientBrush brush = XPBrushes.GetXPStyleBlack(new Rectangle(0, 0, 10, 100), LinearGradientMode.Vertical))
                Assert.Equal(6, brush.InterpolationColors.Colors.Length);
            using (LinearGradientBrush brush = XPBrushes.GetXPStyleBrushSchedule(new Rectangle(0, 0, 10, 100)))
                Assert.Equal(Color.FromArgb(200, 255, 170, 50).ToArgb(), brush.InterpolationColors.Colors[1].ToArgb());

            using (Panel panel = new Panel { Size = new Size(40, 40) })
            using (DrawBlack black = new DrawBlack(panel, LinearGradientMode.Horizontal))
            using (Bitmap bmp = new Bitmap(40, 40))
            {
                panel.DrawToBitmap(bmp, new Rectangle(0, 0, 40, 40));
                Assert.InRange(bmp.GetPixel(0, 20).R, 30, 40);
                Assert.InRange(bmp.GetPixel(39, 20).R, 74, 84);
            }
            using (Panel panel = new Panel { Size = new Size(40, 40) })
            using (DrawBlack black = new DrawBlack(panel, LinearGradientMode.ForwardDiagonal))
            using (Bitmap bmp = new Bitmap(40, 40))
            {
                panel.DrawToBitmap(bmp, new Rectangle(0, 0, 40, 40));
                Assert.InRange(bmp.GetPixel(0, 0).B, 245, 255);
            }
            using (ModuleClassIcon icon = new ModuleClassIcon())
            {
                icon.Image = new Icon(SystemIcons.Application, 32, 32);
                // Assigning the current image again, then calling ToBitmap, which would throw if
                // that assignment had disposed the image.
                icon.Image = icon.Image;
                icon.Image.ToBitmap().Dispose();
            }
        }

        [Fact]
        public void ModularLcd_ListsAndParsesTheTwoTypes()
        {
            // Exactly two types, in this fixed order.
            Assert.Equal(new[] { "DWINModularLCD", "ConSTModularLCD" }, ModularLCD.ToArray().Select(l => l.Name));
            Assert.Equal("迪文", ModularLCD.ModularLCDs[0].Text);
            // Parse returns a value equal under == to the listed one, and the two listed types
            // compare unequal.
            Assert.True(ModularLCD.Parse("ConSTModularLCD") == ModularLCD.ModularLCDs[1]);
            Assert.True(ModularLCD.ModularLCDs[0] != ModularLCD.ModularLCDs[1]);
        }

        [Fact]
        public void SmallItems_FileNamesTextsAndGuids()
        {
            // A slash becomes a dash.
            Assert.Equal("a-b", MeterERP.IO.File.ToValidFileName("a/b"));
            // A fresh folder under the temp path, so runs never collide.
            string folder = Path.Combine(Path.GetTempPath(), "meter-file-" + MeterERP.Core.Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "x.txt");
            System.IO.File.WriteAllText(file, "x");
            System.IO.File.SetAttributes(file, FileAttributes.ReadOnly);
            Assert.True(MeterERP.IO.File.RemoveFileReadOnly(file));
            Assert.Equal(0, (int)(System.IO.File.GetAttributes(file) & FileAttributes.ReadOnly));
            // A missing file gives false rather than an exception.
            Assert.False(MeterERP.IO.File.RemoveFileReadOnly(Path.Combine(folder, "none")));
            // DeleteAllFile empties the folder but leaves it, which is why Directory.Delete can
            // then remove it.
            MeterERP.IO.File.DeleteAllFile(folder);
            Assert.Empty(Directory.GetFiles(folder));
            Directory.Delete(folder);

            // NaN is shown as "0".
            Assert.Equal("0", Str.ToString(double.NaN));
            Assert.Equal("0.25", Str.ToString(0.25));
            // Ids are 32 lowercase hex digits with no dashes.
            Assert.Matches("^[0-9a-f]{32}$", MeterERP.Core.Guid.NewGuid());
        }
    }
}
