/*
 * Supplies a minimal product plug-in for the database tests. TestEntry lists three module classes
 * and creates in-memory TestModules whose class is found from their code. Module benches turn each
 * scanned part code into a submodule. TestBatch copies its parts-to-fit from the release
 * conditions stored for the meter type, so TestData.SeedConditions must run before a batch is
 * built. TestData also runs raw seed statements and creates saved workers.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;
using CalneVia.CData.Common;
using CalneVia.CData.SQL;
using MeterERP;
using MeterERP.Authorization;
using MeterERP.BeAssembly;
using MeterERP.Core;
using MeterERP.Core.DB;
using MeterERP.Core.MeterComponent;
using MeterERP.DataView;
using MeterERP.SelfCheck;

namespace Tests
{
    /// <summary>
    /// The smallest product plug-in the 003 tests need: a meter made of parts. A module class's mark is its
    /// name, and a module code starts with the mark of its class.
    /// </summary>
    public class TestEntry : AssemblyEntry
    {
        /// <summary>
        /// Unique per entry, so release conditions and modules keyed by meter type never mix
        /// between tests.
        /// </summary>
        public readonly string MeterType = DatabaseFixture.Unique("MT");
        /// <summary>
        /// The first class OnLoadModuleClasses returns, the M class; this holds only while
        /// GetModuleClasses keeps that order.
        /// </summary>
        public TestClass Meter { get { return (TestClass)GetModuleClasses()[0]; } }

        public override CommInterfaceType[] GetCommInterfaceType() { return new[] { CommInterfaceType._485 }; }
        public override string ModuleType { get { return MeterType; } }
        protected override IDevice OnGetDevice() { return null; }
        protected override Module OnGetModule(string moduleCode) { return new TestModule(this, moduleCode); }
        protected override ModuleClass[] OnGetProductModuleClass() { return new ModuleClass[] { Meter }; }
        protected override ModuleClass[] OnLoadModuleClasses()
        {
            // Each class's single mark equals its name, and M is a prefix of MB, so a code
            // starting with MB also starts with the M class's mark.
            return new ModuleClass[] { new TestClass("M", "电子压力表"), new TestClass("MB", "显示板"), new TestClass("S", "传感器") };
        }
    }

    public class TestClass : ModuleClass
    {
        public TestClass(string name, string text) : base(name, text) { }

        public override ModuleClass[] SubModuleClasses { get { return new ModuleClass[0]; } }
        /// <summary>
        /// One mark per class, spelled like the class name.
        /// </summary>
        protected override ModuleMark[] OnGetModuleMarks() { return new ModuleMark[] { new TestMark(Name, this) }; }
        public override ModuleClassIcon GetIcon() { return new ModuleClassIcon(); }
        /// <summary>
        /// Returns the first mark the code starts with, or null when none does; a null code throws
        /// at StartsWith.
        /// </summary>
        public override ModuleMark ContainModuleMarkMark(string moduleCode)
        {
            foreach (ModuleMark mark in ModuleMarks)
                if (moduleCode.StartsWith(mark.Mark)) return mark;
            return null;
        }
        protected override Batch[] OnGetBatches() { return new Batch[0]; }
        public override Batch CreateBatchFromBench() { return null; }
        protected override Module OnGetModule(string moduleCode) { return null; }
    }

    public class TestMark : ModuleMark
    {
        public TestMark(string mark, ModuleClass moduleClass) : base(mark, moduleClass) { }
        /// <summary>
        /// Marks never touch the database, so their save and delete always report success.
        /// </summary>
        public override bool Save(Database db) { return true; }
        public override bool Delete(Database db) { return true; }
        public override bool IsFull(out string message) { message = string.Empty; return true; }
    }

    /// <summary>A module kept in memory: Save counts its calls.</summary>
    public class TestModule : Module
    {
        readonly TestEntry _entry;
        readonly ModuleCollection _parts;
        /// <summary>
        /// Counts calls that reached this module's Save, for tests to check how often a module was
        /// written.
        /// </summary>
        public int SaveCount;

        public TestModule(TestEntry entry, string code)
        {
            _entry = entry;
            // Code is set first, since ModuleClass and Text are both looked up from it.
            Code = code;
            _parts = new ModuleCollection(this);
        }

        protected override Batch OnGetOwnerBatch() { return null; }
        protected override ModuleCollection OnGetSubmoduleCollection() { return _parts; }
        public override UCBeAssemblyBench GetBeAssemblyBench() { return new TestAssemblyBench(_entry); }
        public override UCSelfCheckBench GetSelfCheckBench() { return new UCSelfCheckBench(); }
        public override UCSelfCheckBench GetSelfCheckCompareBench() { return new UCSelfCheckBench(); }
        public override UCDataViewBench GetDataViewBench() { return new TestDataView(); }
        public override MeterERP.Tools.UCToolSuiteBench GetToolSuiteBench() { return new MeterERP.Tools.UCToolSuiteBench(); }
        public override MeterERP.Verify.UCVerifyBench GetVerifyBench() { return new MeterERP.Verify.UCVerifyBench(); }
        public override string ModuleType { get { return _entry.MeterType; } }
        public override string Text { get { return ModuleClass.Text; } }
        /// <summary>
        /// Looked up from the code on every access through the entry, not stored.
        /// </summary>
        public override ModuleClass ModuleClass { get { return _entry.GetModuleClass(Code); } }
        public override ModuleClassIcon GetImage(ProductionStage status) { return ModuleClass.GetIcon(); }
        /// <summary>
        /// MakeClean after counting leaves the module with no pending changes, as a real save
        /// would.
        /// </summary>
        public override bool Save(Database db) { SaveCount++; MakeClean(); return true; }
        public override bool Delete(Database db) { return true; }
        public override bool IsFull(out string message) { message = string.Empty; return true; }
    }

    /// <summary>A batch whose parts to fit are the meter type's release conditions.</summary>
    public class TestBatch : Batch
    {
        readonly string _moduleType;

        public TestBatch(string batchCode, string moduleType) : base(batchCode)
        {
            _moduleType = moduleType;
            // Read once at construction: conditions seeded for the meter type afterwards do not
            // appear in this batch.
            _beAssemblyItems.AddRange(MeterComponentBeAssemblyState.Get(moduleType).StateArray);
        }

        public override Control GetBatchManagerBench() { return null; }
        protected override Module[] OnGetModulus() { return new Module[0]; }
        protected override Module OnNewModule(string moduleCode) { return null; }
        public override string ModuleType { get { return _moduleType; } }
        /// <summary>
        /// Nothing is stored; MakeClean only clears the changed state.
        /// </summary>
        public override bool Save(Database db) { MakeClean(); return true; }
        public override bool Delete(Database db) { return true; }
        public override bool IsFull(out string message) { message = string.Empty; return true; }
    }

    /// <summary>Each scanned part code becomes a submodule of the module on the bench.</summary>
    public class TestAssemblyBench : UCBeAssemblyBench
    {
        readonly TestEntry _entry;
        public TestAssemblyBench(TestEntry entry) { _entry = entry; }
        /// <summary>
        /// Each scanned code goes through the entry, which builds a new TestModule for it.
        /// </summary>
        protected override void _AddModule(string moduleCode) { ModuleCollection.Add(_entry.GetModule(moduleCode)); }
    }

    public class TestDataView : UCDataViewBench
    {
        /// <summary>
        /// Lets tests raise the protected code change without a real selection.
        /// </summary>
        public void Select(string code) { ChangedModuleCode(code); }
    }

    /// <summary>A self-check tile with a label inside it.</summary>
    public class TestTile : ucSelfCheckDevice
    {
        public readonly Label Label = new Label();

        public TestTile()
        {
            Controls.Add(Label);
            // The label is added first, so it is already a child control when the click
            // registration runs.
            RegisterClickEvent_Panel_SubLable(this);
        }
    }

    public static class TestData
    {
        /// <summary>Runs one statement with values @p0, @p1, … (seed rows that no library call writes).</summary>
        public static void Execute(string sql, params object[] values)
        {
            // Opens the library's own connection, so seeded rows land in the database the library
            // reads.
            using (SqlClient db = SQLDB.NewDB())
            using (SqlCommand cmd = new SqlCommand(sql, db.Connection))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Release conditions of a meter type: (part class, name, necessary) triples.</summary>
        public static void SeedConditions(string meterType, params object[] parts)
        {
            // Worked: SeedConditions("T", "S", "x", true, "MB", "y", false) writes two rows with
            // OrderID 1 and 2; a list whose length is not a multiple of three throws
            // IndexOutOfRangeException.
            for (int i = 0; i < parts.Length; i += 3)
                Execute("insert into MeterERP_MeterComponentBeAssemblyState (MeterType, ComponentType, OrderID, ComponentByName, Necessary) values (@p0, @p1, @p2, @p3, @p4)",
                    meterType, parts[i], i / 3 + 1, parts[i + 1], parts[i + 2]);
        }

        public static PersonInfo NewWorker()
        {
            PersonInfo person = PersonInfo.NewPersonInfo();
            // A unique name keeps workers from different tests apart.
            person.Name = DatabaseFixture.Unique("W");
            person.Password = "1";
            person.Sex = Sex.Woman;
            // Throws rather than hand back an unsaved worker that later calls would fail on.
            if (!person.Save()) throw new InvalidOperationException("person not saved");
            return person;
        }
    }
}
