/*
 * Supplies the plug-in entry that the test configuration loads, with a single meter class that
 * turns ERP production orders into batches held in memory. OrderClass accepts an order, creates an
 * OrderBatch for it, and remembers the batch for OnGetBatches. Each batch creates TestModule
 * instances on demand and lists them, and its Save only marks it clean. The static Transferring
 * hook lets a test run code whenever a batch's modules are read.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalneVia.CData.Common;
using MeterERP;
using MeterERP.UFIDA;

namespace Tests
{
    /// <summary>
    /// The caller's plug-in that tests/app.config names for AssemblyEntryFactory: its meter class takes the ERP
    /// orders whose material code starts with OrderClass.Material and keeps their batches in memory.
    /// </summary>
    public class OrderPluginEntry : TestEntry
    {
        protected override ModuleClass[] OnLoadModuleClasses()
        {
            return new ModuleClass[] { new OrderClass(this) };
        }
    }

    public class OrderClass : TestClass
    {
        public const string Material = "TST";
        readonly TestEntry _entry;
        readonly List<Batch> _batches = new List<Batch>();

        public OrderClass(TestEntry entry) : base("M", "电子压力表") { _entry = entry; }

        /// <summary>
        /// Only orders whose code starts with Material ("TST") are accepted.
        /// </summary>
        public override bool CanCreateProductionOrder(ProductionOrder order) { return order.Code.StartsWith(Material); }
        public override Batch CreateBatchFromBench(ProductionOrder order)
        {
            // Each batch gets a unique code and the order's Order value as its ProductionOrder. It
            // is kept so that later batch lists include it.
            Batch batch = new OrderBatch(_entry, DatabaseFixture.Unique("B")) { ProductionOrder = order.Order };
            _batches.Add(batch);
            return batch;
        }
        protected override Batch[] OnGetBatches() { return _batches.ToArray(); }
        /// <summary>Runs where the serial transfer reads a batch's modules, e.g. to take the database down mid-run.</summary>
        public static System.Action Transferring;
        /// <summary>
        /// Calls Transferring first when it is set, then returns the batch's modules. The hook is
        /// static, so it stays set for every OrderClass until a test clears it.
        /// </summary>
        public override Module[] GetModules(Batch batch) { if (Transferring != null) Transferring(); return batch.GetModulus(); }
    }

    public class OrderBatch : Batch
    {
        readonly TestEntry _entry;
        readonly List<Module> _modules = new List<Module>();

        public OrderBatch(TestEntry entry, string batchCode) : base(batchCode) { _entry = entry; }

        public override Control GetBatchManagerBench() { return null; }
        protected override Module[] OnGetModulus() { return _modules.ToArray(); }
        /// <summary>
        /// New modules are TestModule instances tied to this entry, stored so that OnGetModulus
        /// returns them later.
        /// </summary>
        protected override Module OnNewModule(string moduleCode)
        {
            Module module = new TestModule(_entry, moduleCode);
            _modules.Add(module);
            return module;
        }
        public override string ModuleType { get { return _entry.MeterType; } }
        /// <summary>
        /// Nothing is written to the database: Save only clears the dirty flag and reports success.
        /// </summary>
        public override bool Save(Database db) { MakeClean(); return true; }
        public override bool Delete(Database db) { return true; }
        public override bool IsFull(out string message) { message = string.Empty; return true; }
    }
}
