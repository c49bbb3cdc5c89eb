/*
 * Tests the online records of ovens and PRIRILIA calibrators. Changing an oven's OnlineState
 * stamps its online or offline time, and going offline adds the hours since OnlineTime to its
 * total, which Save, Get and Refresh must carry through the database. Each type reads only its own
 * records, so one machine code can have one record of each type without a save of one touching the
 * other.
 */
using System;
using System.Linq;
using MeterERP.Machine;
using Xunit;

namespace Tests
{
    /// <summary>Online records of ovens and calibrators.</summary>
    [Collection("Database")]
    public class MachineTests
    {
        [Fact]
        public void Oven_GoesOnlineAndOfflineAndItsHoursAddUp()
        {
            OvenMachineOnlineInfo oven = OvenMachineOnlineInfo.New();
            oven.MachineCode = DatabaseFixture.Unique("O");
            // A new oven starts offline, and switching it online sets OnlineTime to the current
            // time.
            Assert.Equal(OnlineState.Offline, oven.OnlineState);
            oven.OnlineState = OnlineState.Online;
            Assert.True(DateTime.Now - oven.OnlineTime < TimeSpan.FromMinutes(1));
            Assert.True(oven.Save());

            OvenMachineOnlineInfo loaded = OvenMachineOnlineInfo.Get(oven.MachineCode);
            Assert.Equal(OnlineState.Online, loaded.OnlineState);
            // Times are compared as strings, so only the precision that ToString shows has to
            // survive the database round trip.
            Assert.Equal(oven.OnlineTime.ToString(), loaded.OnlineTime.ToString());
            // Backdating OnlineTime by two hours and then going offline adds those two hours.
            // TotalWorkHour becomes the two-decimal string "2.00" and TodayTotalWorkHour becomes
            // 2.
            loaded.OnlineTime = loaded.OfflineTime = DateTime.Now.AddHours(-2);
            loaded.OnlineState = OnlineState.Offline;
            Assert.Equal("2.00", loaded.TotalWorkHour);
            Assert.Equal(2, loaded.TodayTotalWorkHour, 2);
            Assert.True(loaded.Save());

            // A second session backdated by 1.5 hours adds to the total: 2.00 + 1.50 gives "3.50".
            // After Refresh the oven reports 1.5 for today's hours, matching only this last
            // session.
            loaded.OnlineState = OnlineState.Online;
            loaded.OnlineTime = loaded.OfflineTime = DateTime.Now.AddHours(-1.5);
            loaded.OnlineState = OnlineState.Offline;
            Assert.Equal("3.50", loaded.TotalWorkHour);
            Assert.True(loaded.Save());

            // Refresh reloads the stored record into the existing object and leaves it clean.
            Assert.True(oven.Refresh());
            Assert.Equal(OnlineState.Offline, oven.OnlineState);
            Assert.Equal("3.50", oven.TotalWorkHour);
            Assert.Equal(1.5, oven.TodayTotalWorkHour, 2);
            Assert.False(oven.IsDirty);
            Assert.Equal("3.50", OvenMachineOnlineInfo.Get().Single(o => o.MachineCode == oven.MachineCode).TotalWorkHour);
        }

        [Fact]
        public void Calibrator_IsListedCleanAndSavesEditsInPlace()
        {
            // The calibrator is built from StateDetailInfo XML, and TotalWorkHour is read from it.
            // New(null) gives a calibrator that IsFull rejects.
            PRIRILIAMachineOnlineInfo calibrator = PRIRILIAMachineOnlineInfo.New("<StateDetailInfo><TotalWorkHour>5.00</TotalWorkHour></StateDetailInfo>");
            Assert.Equal("5.00", calibrator.TotalWorkHour);
            calibrator.MachineCode = DatabaseFixture.Unique("P");
            Assert.True(calibrator.Save());
            // Asking for an oven with the calibrator's code returns null, because each type reads
            // only its own records.
            Assert.Null(OvenMachineOnlineInfo.Get(calibrator.MachineCode));

            PRIRILIAMachineOnlineInfo listed = PRIRILIAMachineOnlineInfo.Get().Single(c => c.MachineCode == calibrator.MachineCode);
            Assert.False(listed.IsNew || listed.IsDirty);
            // Changing a listed calibrator marks it dirty, and saving updates its existing record:
            // Get still lists exactly one entry for the code.
            listed.TotalWorkHour = "6.00";
            Assert.True(listed.IsDirty);
            Assert.True(listed.Save());
            Assert.Single(PRIRILIAMachineOnlineInfo.Get(), c => c.MachineCode == calibrator.MachineCode);
            Assert.Equal("6.00", PRIRILIAMachineOnlineInfo.Get(calibrator.MachineCode).TotalWorkHour);

            string message;
            Assert.False(PRIRILIAMachineOnlineInfo.New(null).IsFull(out message));
        }

        [Fact]
        public void Calibrator_GetAndRefreshBringBackTheStoredStateAndTimes()
        {
            PRIRILIAMachineOnlineInfo calibrator = PRIRILIAMachineOnlineInfo.New("<StateDetailInfo><TotalWorkHour>1.00</TotalWorkHour></StateDetailInfo>");
            calibrator.MachineCode = DatabaseFixture.Unique("P");
            calibrator.OnlineState = OnlineState.Online;
            Assert.True(calibrator.Save());
            string onlineTime = calibrator.OnlineTime.ToString();

            PRIRILIAMachineOnlineInfo loaded = PRIRILIAMachineOnlineInfo.Get(calibrator.MachineCode);
            Assert.Equal(OnlineState.Online, loaded.OnlineState);
            Assert.Equal(onlineTime, loaded.OnlineTime.ToString());

            // Refresh discards the unsaved Offline state and restores the stored Online state,
            // online time and hours, leaving the object clean.
            calibrator.OnlineState = OnlineState.Offline;
            Assert.True(calibrator.Refresh());
            Assert.Equal(OnlineState.Online, calibrator.OnlineState);
            Assert.Equal(onlineTime, calibrator.OnlineTime.ToString());
            Assert.Equal("1.00", calibrator.TotalWorkHour);
            Assert.False(calibrator.IsDirty);
        }

        [Fact]
        public void SavingOneType_LeavesTheOtherTypesRecordOfTheSameCode()
        {
            string code = DatabaseFixture.Unique("C");
            OvenMachineOnlineInfo oven = OvenMachineOnlineInfo.New();
            oven.MachineCode = code;
            Assert.True(oven.Save());
            PRIRILIAMachineOnlineInfo calibrator = PRIRILIAMachineOnlineInfo.New("<StateDetailInfo><TotalWorkHour>1.00</TotalWorkHour></StateDetailInfo>");
            calibrator.MachineCode = code;
            Assert.True(calibrator.Save());

            calibrator.TotalWorkHour = "2.00";
            Assert.True(calibrator.Save());
            Assert.Equal("2.00", PRIRILIAMachineOnlineInfo.Get(code).TotalWorkHour);
            // The oven record keeps its "0" hours after the calibrator with the same code is saved
            // twice.
            Assert.Equal("0", OvenMachineOnlineInfo.Get(code).TotalWorkHour);
        }
    }
}
