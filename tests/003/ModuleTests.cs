/*
 * Covers the module model through the tests' plug-in entry. A module's assembly stage follows its
 * stage time, and an entry resolves a code to its module class. Traces are gathered across
 * submodules. The release conditions stored for each meter type decide which parts a batch asks
 * for and when a module's parts are full; TestData.SeedConditions writes those conditions before
 * the tests that read them.
 */
using System;
using System.Linq;
using MeterERP;
using MeterERP.Authorization;
using MeterERP.Core;
using MeterERP.Core.MeterComponent;
using Xunit;

namespace Tests
{
    /// <summary>Modules, batches and release conditions through the tests' plug-in (TestPlugin.cs).</summary>
    [Collection("Database")]
    public class ModuleTests
    {
        [Fact]
        public void Module_StageIsReachedOnlyOnceItsTimeIsSet()
        {
            // BeAssembly is derived from BeAssemblyTime: MyDateTime.Min means not assembled, and
            // any other time means assembled.
            TestModule meter = new TestModule(new TestEntry(), "M001");
            Assert.False(meter.BeAssembly);
            Assert.Equal(MyDateTime.Min, meter.BeAssemblyTime);
            // MakeClean comes first so that IsDirty afterwards can only come from setting the
            // time.
            meter.MakeClean();
            meter.BeAssemblyTime = DateTime.Now;
            Assert.True(meter.BeAssembly && meter.IsDirty);
            meter.BeAssemblyTime = MyDateTime.Min;
            Assert.False(meter.BeAssembly);
        }

        [Fact]
        public void AssemblyEntry_FindsTheModuleClassOfACode()
        {
            TestEntry entry = new TestEntry();
            // MB0001 must resolve to MB, not M, although it also starts with M. A code that no
            // class matches gives null.
            Assert.Equal("MB", entry.GetModuleClass("MB0001").Name);
            Assert.Equal("M", entry.GetModuleClass("M0001").Name);
            Assert.Equal("S", entry.GetModule("S0001").ModuleClass.Name);
            Assert.Null(entry.GetModuleClass("X0001"));
        }

        [Fact]
        public void Module_GathersItsTracesWithThoseOfItsParts()
        {
            TestEntry entry = new TestEntry();
            PersonInfo worker = TestData.NewWorker();
            TestModule meter = (TestModule)entry.GetModule(DatabaseFixture.Unique("M"));
            Module board = entry.GetModule(DatabaseFixture.Unique("MB"));
            // The board becomes a submodule of the meter, so SearchOption.SubModule reaches the
            // board's traces while SearchOption.Self sees only the meter's own.
            meter.GetSubmoduleCollection().Add(board);
            Assert.True(Trace.Save(meter, worker, NoteType.Normal, "首检"));
            Assert.True(Trace.Save(board, worker, NoteType.Repair, "换显示板"));

            Trace[] own = meter.GetTraceCollection(SearchOption.Self);
            Assert.Equal("首检", own.Single().TraceNote);
            Trace[] all = meter.GetTraceCollection(SearchOption.SubModule);
            // Ordering by whether the code is the board's puts the meter's trace first, because
            // false sorts before true, so the check does not rely on the order in which traces
            // come back.
            Assert.Equal(new[] { meter.Code, board.Code }, all.Select(t => t.Code).OrderBy(c => c == board.Code));
            // A note-type filter also applies to gathered traces, leaving only the board's repair
            // trace.
            Assert.Equal(board.Code, meter.GetTraceCollection(SearchOption.SubModule, NoteType.Repair).Single().Code);
        }

        [Fact]
        public void ReleaseConditions_AreLoadedEditedAndDeleted()
        {
            string meterType = DatabaseFixture.Unique("MT");
            TestData.SeedConditions(meterType, "MB", "显示板", true, "S", "传感器", false);
            // Replaces the part mark for MB so that its Shortened value is known.
            TestData.Execute("delete from MeterERP_CodeRult_PartMark where PartType = @p0", "MB");
            TestData.Execute("insert into MeterERP_CodeRult_PartMark (PartType, PartMark) values (@p0, @p1)", "MB", "XSB");

            MeterComponentBeAssemblyState conditions = MeterComponentBeAssemblyState.Get(meterType);
            // Elements come back in the order they were seeded, and the indexer finds an element
            // by its ElementName.
            Assert.Equal(new[] { "MB", "S" }, conditions.StateArray.Select(s => s.ElementName));
            Assert.Equal("XSB", conditions["MB"].Shortened);
            Assert.True(conditions.Contain(new TestEntry().GetModuleClass("MB0001")));
            Assert.Contains(MeterComponentBeAssemblyState.Get(), c => c.MeterType == meterType);

            // Editing one element makes the whole conditions object dirty, and Save writes the
            // changes so a fresh Get sees them. After Delete, Get for the meter type returns null.
            conditions["S"].Necessary = true;
            conditions["MB"].ElementByname = "显示模块";
            Assert.True(conditions.IsDirty);
            Assert.True(conditions.Save());
            MeterComponentBeAssemblyState loaded = MeterComponentBeAssemblyState.Get(meterType);
            Assert.True(loaded["S"].Necessary);
            Assert.Equal("显示模块", loaded["MB"].ElementByname);

            Assert.True(loaded.Delete());
            Assert.Null(MeterComponentBeAssemblyState.Get(meterType));
        }

        [Fact]
        public void Batch_TakesItsPartsFromTheReleaseConditions()
        {
            string meterType = DatabaseFixture.Unique("MT");
            TestData.SeedConditions(meterType, "MB", "显示板", true, "S", "传感器", true);
            TestBatch batch = new TestBatch("B01", meterType);
            // ContainsBeAssemblyItem gives the index of a part in the list the batch took from the
            // conditions: 1 for S, which comes after MB, and -1 for a part not in the list.
            Assert.Equal(1, batch.ContainsBeAssemblyItem("S"));
            Assert.Equal(-1, batch.ContainsBeAssemblyItem("X"));

            batch.MakeClean();
            // Replacing the batch's parts with a one-element list marks the batch dirty.
            batch.UpdateBeAssemblyItem(new[] { MeterComponentBeAssemblyState.Get(meterType)["S"] });
            Assert.True(batch.IsDirty);

            batch.MakeClean();
            batch.Count = 10;
            // A negative count throws ArgumentException and leaves the previous count of 10 in
            // place.
            Assert.Throws<ArgumentException>(() => batch.Count = -1);
            Assert.Equal(10, batch.Count);
        }

        [Fact]
        public void Submodules_AreFullWhenTheNecessaryPartsAreFitted()
        {
            TestEntry entry = new TestEntry();
            Module meter = entry.GetModule(DatabaseFixture.Unique("M"));
            ModuleCollection parts = meter.GetSubmoduleCollection();
            string message;
            // A module with no parts fitted is not full.
            Assert.False(parts.IsFull(out message));

            // Only MB is necessary here, so fitting S alone still leaves the collection not full,
            // with a message naming MB's display name. Adding MB makes it full.
            TestData.SeedConditions(entry.MeterType, "MB", "显示板", true, "S", "传感器", false);
            parts.Add(entry.GetModule("S0001"));
            Assert.False(parts.IsFull(out message));
            Assert.Equal("缺少显示板！", message);
            parts.Add(entry.GetModule("MB0001"));
            Assert.True(parts.IsFull(out message));
            // Parent is the meter that owns the collection, and both fitted parts are kept.
            Assert.Same(meter, parts.Parent);
            Assert.Equal(2, parts.ToArray().Length);
        }
    }
}
