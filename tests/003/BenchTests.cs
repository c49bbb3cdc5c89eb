/*
 * Drives the tests' plug-in benches inside real Windows Forms controls: the assembly bench, the
 * self-check tile, and the data view and verify benches. Pump keeps the message loop running for a
 * set time so that timers and queued events can fire, sampling state after each pass. The assembly
 * test swaps Role.CurrentRole for a fresh worker's role and restores the old one in finally. It
 * expects the trace written on assembly to carry that worker's name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MeterERP;
using MeterERP.Authorization;
using MeterERP.Core;
using MeterERP.Verify;
using Xunit;

namespace Tests
{
    /// <summary>The base benches through the tests' plug-in (needs an X display: the test command runs under xvfb-run).</summary>
    [Collection("Database")]
    public class BenchTests
    {
        /// <summary>
        /// Runs the message loop for about the given number of milliseconds, calling each after
        /// every DoEvents and sleeping 20 ms between passes. With 1000 ms that gives roughly fifty
        /// samples.
        /// </summary>
        static void Pump(int milliseconds, Action each)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                each();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void AssemblyBench_RecordsAssembledWhenTheNecessaryPartsAreScanned()
        {
            TestEntry entry = new TestEntry();
            // Seeds release conditions for this entry's meter type in which both the MB and S
            // parts are necessary, so the meter counts as assembled only once both have been
            // scanned.
            TestData.SeedConditions(entry.MeterType, "MB", "显示板", true, "S", "传感器", true);
            PersonInfo worker = TestData.NewWorker();
            Role before = Role.CurrentRole;
            Role.CurrentRole = Role.New(worker);
            try
            {
                TestModule meter = (TestModule)entry.GetModule(DatabaseFixture.Unique("M"));
                using (var bench = meter.GetBeAssemblyBench())
                {
                    bench.SetModule(meter);
                    // The first scan saves the meter once but neither marks it assembled nor
                    // writes a trace. The second scan completes the necessary set, so the meter is
                    // saved again, marked assembled, and exactly one BeAssembly trace is written.
                    bench.AddModule("MB0001");
                    Assert.False(meter.BeAssembly);
                    Assert.Equal(1, meter.SaveCount);
                    Assert.Empty(Trace.Get(meter.Code));

                    bench.AddModule("S0001");
                    Assert.True(meter.BeAssembly);
                    Assert.Equal(2, meter.SaveCount);
                    Trace trace = Trace.Get(meter.Code, NoteType.BeAssembly).Single();
                    Assert.Equal("组装完毕", trace.TraceNote);
                    Assert.Equal(worker.Name, trace.Worker);
                }
            }
            finally
            {
                Role.CurrentRole = before;
            }
        }

        [Fact]
        public void SelfCheckTile_FlashesShowsTheResultAndReportsClicks()
        {
            using (Form form = new Form())
            {
                // Under Mono a Windows Forms timer runs only on a thread that already has a message queue, as
                // the host's running main form gives it.
                form.Show();
                TestTile tile = new TestTile();
                form.Controls.Add(tile);
                List<Color> seen = new List<Color>();
                tile.IsFlash = true;
                // While IsFlash is set the back colour alternates, so over a second of pumping
                // SandyBrown must appear in at least one sample.
                Pump(1000, () => seen.Add(tile.BackColor));
                Assert.Contains(Color.SandyBrown, seen);

                tile.IsFlash = false;
                tile.IsPass = true;
                // 600 ms of pumping gives the tile time to show the new result: green when IsPass
                // is true, yellow when it is false.
                Pump(600, () => { });
                Assert.Equal(Color.Green, tile.BackColor);
                tile.IsPass = false;
                Pump(600, () => { });
                Assert.Equal(Color.Yellow, tile.BackColor);

                // With IsPass cleared, a click on the inner label raises SelectChanged with the
                // tile as sender, marks the tile selected and applies the selected colour.
                tile.IsPass = null;
                object sender = null;
                tile.SelectChanged += (s, e) => sender = s;
                // OnClick is protected on Control, so reflection invokes it on tile.Label to stand
                // for a user click on the inner label.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tile.Label, new object[] { EventArgs.Empty });
                Assert.Same(tile, sender);
                Assert.True(tile.IsSelected);
                Assert.Equal(Color.FromArgb(201, 218, 241), tile.BackColor);
                // SelfCheckBench on this tile is expected to throw a plain Exception.
                Assert.Throws<Exception>(() => tile.SelfCheckBench());
            }
        }

        [Fact]
        public void ModuleBenches_ReportTheSelectedCodeAndIdleVerification()
        {
            TestModule meter = (TestModule)new TestEntry().GetModule("M0001");
            using (TestDataView view = (TestDataView)meter.GetDataViewBench())
            {
                string code = null;
                view.ModuleCodeChangled += (s, e) => code = e.Code;
                // Selecting a code in the data view raises ModuleCodeChangled, carrying that code
                // in its event arguments.
                view.Select("M0002");
                Assert.Equal("M0002", code);
            }
            using (UCVerifyBench verify = meter.GetVerifyBench())
            {
                verify.SetPort("COM1");
                // Run(true) returns false on this verify bench, and after Stop the bench reports
                // that it is not running.
                Assert.False(verify.Run(true));
                verify.Stop();
                Assert.False(verify.Running);
            }
        }
    }
}
