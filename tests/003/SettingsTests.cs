/*
 * Exercises the database-backed settings types through their own load, save and delete calls, and
 * checks pressure range parsing and section creation alongside. Each test keys its rows by a
 * unique or random value, so reruns and other tests in the Database collection never meet the same
 * rows. Device states have no creation call, so their row is seeded with TestData.Execute first.
 * The last test builds TestSection from an XML section whose type attribute names it.
 */
using System;
using System.Linq;
using System.Xml;
using MeterERP.AppConfiguration;
using MeterERP.Core;
using MeterERP.Core.Setting;
using PRIRILIA.Base.Machine;
using Xunit;

namespace Tests
{
    /// <summary>System settings, configuration blobs, pressure points and device states, against the stand-in.</summary>
    [Collection("Database")]
    public class SettingsTests
    {
        [Fact]
        public void SystemConfig_ReadsTypedValuesWithDefaultsAndSetsThem()
        {
            // A fresh group means every first read finds nothing stored.
            string group = DatabaseFixture.Unique("G");
            SystemConfig config = SystemConfig.Instance;
            Assert.Equal(string.Empty, config.GetString(group, "Port"));
            // Missing values give an empty string or the default passed in, never an exception.
            Assert.Equal(7, config.GetInt32(group, "Port", 7));

            config.SetValue(group, "Port", 3, "串口号");
            // Setting the same key again replaces the value rather than adding a second entry: the
            // read gives 4.
            config.SetValue(group, "Port", 4, "串口号");
            config.SetValue(group, "Auto", true, "自动");
            config.SetValue(group, "Gain", 1.5, "增益");
            // Quotes in both the key and the value must round-trip unchanged.
            config.SetValue(group, "It's", "x'y", "引号");

            Assert.Equal(4, config.GetInt32(group, "Port", 7));
            Assert.True(config.GetBool(group, "Auto", false));
            Assert.Equal(1.5, config.GetDouble(group, "Gain", 0));
            Assert.Equal("x'y", config.GetString(group, "It's"));
            // Auto holds a bool, which does not read as a double, so the default 2.5 comes back
            // instead of an error.
            Assert.Equal(2.5, config.GetDouble(group, "Auto", 2.5));
            Assert.False(config.GetBool(group, "Port", false));
        }

        [Fact]
        public void Config_IsCreatedSavedEditedAndFound()
        {
            string sign = DatabaseFixture.Unique("C");
            string configClass = DatabaseFixture.Unique("K");
            // An unknown sign gives a new, unsaved Config rather than null.
            Config config = Config.Get(sign);
            Assert.True(config.IsNew);
            config.ConfigClass = configClass;
            config.ConfigData = "<a/>";
            Assert.True(config.Save());
            config.ConfigData = "<b/>";
            // The second save of the same object updates its row, which is why GetArray below
            // finds exactly one.
            Assert.True(config.Save());

            Config loaded = Config.Get(sign);
            // A loaded object starts neither new nor dirty.
            Assert.False(loaded.IsNew || loaded.IsDirty);
            Assert.Equal("<b/>", loaded.ConfigData);
            loaded.ConfigData = "<c/>";
            Assert.True(loaded.Save());
            Assert.Equal("<c/>", Config.GetArray(configClass).Single().ConfigData);
            Assert.Empty(Config.GetArray(DatabaseFixture.Unique("K")));
        }

        [Fact]
        public void PressurePoint_IsSavedLoadedEditedAndDeleted()
        {
            // A random negative lower bound keys this point apart from rows left by earlier runs.
            double lrv = -new Random().Next(1, 1000000);
            PressurePoint point = PressurePoint.New(lrv, 1.6, PressureUnit.MPa, PointType.Calibrate);
            point.PressurePoints.AddRange(new[] { "0", "0.8", "1.6" });
            Assert.True(point.Save());
            // ToString shows "(lower～upper)unit", e.g. (-42～1.6)MPa.
            Assert.Equal("(" + lrv + "～1.6)MPa", point.ToString());

            PressurePoint loaded = PressurePoint.Get(lrv, 1.6, PressureUnit.MPa, PointType.Calibrate);
            Assert.Equal(new[] { "0", "0.8", "1.6" }, loaded.PressurePoints);
            Assert.True(loaded.Unit == PressureUnit.MPa);
            // Same range under another point type is not found, so the type is part of the lookup
            // key.
            Assert.Null(PressurePoint.Get(lrv, 1.6, PressureUnit.MPa, PointType.ReadData));

            loaded.URV = 2.5;
            Assert.True(loaded.IsDirty);
            loaded.Unit = PressureUnit.bar;
            Assert.True(loaded.Save());
            Assert.NotNull(PressurePoint.Get(lrv, 2.5, PressureUnit.bar, PointType.Calibrate));
            // After URV and unit change, the old key finds nothing: the save moved the row rather
            // than adding a second one.
            Assert.Null(PressurePoint.Get(lrv, 1.6, PressureUnit.MPa, PointType.Calibrate));
            Assert.Contains(PressurePoint.Get(PointType.Calibrate), p => p.LRV == lrv);
            Assert.Contains(PressurePoint.Get(), p => p.LRV == lrv);
            loaded.PressurePoints.Add("2.5");
            Assert.True(loaded.Save());
            Assert.Equal("2.5", PressurePoint.Get(lrv, 2.5, PressureUnit.bar, PointType.Calibrate).PressurePoints.Last());

            Assert.True(loaded.Delete());
            Assert.Null(PressurePoint.Get(lrv, 2.5, PressureUnit.bar, PointType.Calibrate));
        }

        [Fact]
        public void PressureRange_ConvertsToAnotherUnit()
        {
            // Worked: -100 kPa is -0.1 MPa and 250 kPa is 0.25 MPa, so the span is 0.25 - (-0.1) =
            // 0.35.
            PressureRange range = PressureRange.Parse("(-100～250)kPa").ToRange(PressureUnit.MPa);
            Assert.Equal(-0.1, range.Down.P, 9);
            Assert.Equal(0.25, range.Up.P, 9);
            Assert.True(range.Up.Unit == PressureUnit.MPa);
            Assert.Equal(0.35, range.GetSpan(), 9);
            Assert.True(PressureRange.Empty.ToRange(PressureUnit.kPa).IsEmpty());
            // An empty string parses to the Empty range.
            Assert.True(PressureRange.Parse("") == PressureRange.Empty);
        }

        [Fact]
        public void DevicePerformanceState_IsListedDeletedAndSavedAgain()
        {
            int id = new Random().Next(1000, int.MaxValue);
            // The NoteType text Repair is what maps to ModuleState.Repair below.
            TestData.Execute("insert into MeterERP_DevicePerformanceState (StateID, NoteType, StateDesc, StateLevel) values (@p0, @p1, @p2, @p3)", id, "Repair", "返修", 2);

            DevicePerformanceState state = DevicePerformanceState.Get(id);
            Assert.Equal(ModuleState.Repair, state.ModuleState);
            Assert.Equal("返修", state.ToString());
            // The state found in the full list compares equal under == to the one fetched by id.
            Assert.True(DevicePerformanceState.Get().Single(s => s.StateID == id) == state);

            Assert.True(state.Delete());
            Assert.Null(DevicePerformanceState.Get(id));
            // Save after Delete writes the row back, level included.
            Assert.True(state.Save());
            Assert.Equal(2, DevicePerformanceState.Get(id).StateLevel);
        }

        [Fact]
        public void ConfigurationHander_CreatesTheTypeItsSectionNames()
        {
            XmlDocument doc = new XmlDocument();
            // The type attribute is an assembly-qualified name; Create builds that type and passes
            // it the section element, as Assert.Same shows.
            doc.LoadXml("<plugins type=\"Tests.TestSection, Tests\"><entry/></plugins>");
            TestSection section = (TestSection)new ConfigurationHander().Create(null, null, doc.DocumentElement);
            Assert.Same(doc.DocumentElement, section.Node);

            doc.DocumentElement.SetAttribute("type", "Tests.NoSuchType, Tests");
            // A name that resolves to no type raises ConfigurationErrorsException.
            Assert.Throws<System.Configuration.ConfigurationErrorsException>(() => new ConfigurationHander().Create(null, null, doc.DocumentElement));
        }
    }

    /// <summary>A config section object that ConfigurationHander builds.</summary>
    public class TestSection
    {
        /// <summary>
        /// Holds the section element the handler passed in.
        /// </summary>
        public readonly XmlNode Node;
        public TestSection(XmlNode node) { Node = node; }
    }
}
