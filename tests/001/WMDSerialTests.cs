/*
 * Runs the WMDSerial driver against a unit program that each test instance starts, and that prints
 * the path of the pseudo-terminal it serves. Every test therefore talks to a fresh unit, and
 * Dispose closes the driver before killing the unit. A second, silent pseudo-terminal opened
 * through libc shows that FindCOM rejects a port where nothing answers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;
using ZigBeeDemo;

namespace Tests
{
    /// <summary>
    /// The master unit's serial driver against the unit stand-in stubs/serial/bin/wmd-unit, which each test starts on a
    /// pseudo-terminal (Mono opens a pty as a serial port only with stubs/serial/bin/libptyioctl.so preloaded, see README).
    /// </summary>
    public class WMDSerialTests : IDisposable
    {
        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int close(int fd);

        private readonly Process unit;
        private readonly WMDSerial serial = new WMDSerial();

        public WMDSerialTests()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the first folder holding stubs. TrimEnd is
            // needed because GetDirectoryName of a path ending in a slash returns that same
            // folder.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(dir, "stubs/serial/bin/wmd-unit"));
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            unit = Process.Start(start);
            // The unit's first output line is the name of its terminal, which becomes the driver's
            // port.
            serial.SetPortName(unit.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            serial.Dispose();
            unit.Kill();
            unit.WaitForExit();
        }

        [Fact]
        public void FindCOM_FindsTheUnitButNotAPortWhereNothingAnswers()
        {
            Assert.True(serial.FindCOM());

            // Opens a pseudo-terminal master that no program reads, so its slave side is a port
            // that never replies.
            int master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
            try
            {
                // Both calls return 0 on success, so the sum is 0 only when both succeeded.
                Assert.Equal(0, grantpt(master) + unlockpt(master));
                using (WMDSerial silent = new WMDSerial())
                {
                    silent.SetPortName(Marshal.PtrToStringAnsi(ptsname(master)));
                    Assert.False(silent.FindCOM());
                }
            }
            finally
            {
                close(master);
            }
        }

        [Fact]
        public void GetMasterVersion_ReturnsTheVersionLine()
        {
            Assert.Equal("WMD-V1.2\r", serial.GetMasterVersion());
        }

        [Fact]
        public void UpdateMaster_UnitAcceptsFirmwareUpdate()
        {
            Assert.True(serial.UpdateMaster());
        }

        [Fact]
        public void SendCommand_ReturnsTheRawReply()
        {
            // The reply comes back unchanged, including its line ending and the NUL that ends it.
            Assert.Equal("ERR:UNKNOWN COMMAND\r\n\0", serial.SendCommand("RFD:123", "\0", 3));
        }

        [Fact]
        public void SendCommand_StopsAtTheBreakFlagOrAfterSilence()
        {
            // with the flag seen it returns at the first poll, long before 10 silent polls (2 s)
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal("OK\r\n\0", serial.SendCommand("RFD:999", "\0", 10));
            Assert.InRange(watch.ElapsedMilliseconds, 0, 1500);
            // without it the whole reply comes back once the line stays silent
            Assert.Equal("NETWORK_STATE:1\r\n\0", serial.SendCommand("RFD:010", "never", 2));
        }

        [Fact]
        public void OnAClosedPort_NotOnline_AndSendCommandReturnsNothing()
        {
            using (WMDSerial closed = new WMDSerial())
            {
                // Online is not public, so it is read by reflection; a driver whose port was never
                // opened reports false.
                Assert.False((bool)typeof(WMDSerial).GetProperty("Online", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(closed));
                Assert.Equal(string.Empty, closed.SendCommand("RFD:010", "\0", 3));
                Assert.False(closed.FindCOM());
            }
            // Disposing the opened driver makes it behave like one that was never opened.
            serial.Dispose();
            Assert.Equal(string.Empty, serial.SendCommand("RFD:010", "\0", 3));
        }
    }
}
