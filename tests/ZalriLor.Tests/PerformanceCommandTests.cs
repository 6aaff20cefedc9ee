/*
 * Checks the reports CommandManager writes by reading them back from the SimulatedMouse. Reports
 * holds each 65-byte report written, and Transfers holds the payloads the mouse joins from
 * multi-packet commands. Each report starts with report id 0 and the command byte. The constructor
 * installs the list as the static DeviceSource and opens the mouse; Dispose closes it and clears
 * the source for the next class.
 */
using System.Linq;
using Stubs;
using Xunit;

namespace ZalriLor.Tests
{
    public class PerformanceCommandTests : System.IDisposable
    {
        readonly SimulatedMouseList list = new SimulatedMouseList();
        readonly SimulatedMouse mouse;
        readonly HIDCommonClass hid = new HIDCommonClass();

        public PerformanceCommandTests()
        {
            mouse = new SimulatedMouse(list);
            HIDCommonClass.DeviceSource = list;
            Assert.True(hid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse));
        }

        public void Dispose()
        {
            hid.Close();
            HIDCommonClass.DeviceSource = null;
        }

        [Fact]
        public void PerformanceReports()
        {
            Entity_MouseProfile profile = new Entity_MouseProfile();
            profile.dpi_Enable_Y[2] = 1;
            Assert.True(CommandManager.SetEnable_Y(hid, true, 2, profile.dpi_Enable_Y));
            // The arguments 1 (for true) and 2 come before the dpi_Enable_Y array, so array
            // element 2 lands at offset 6.
            Assert.Equal(new byte[] { 0, CommandManager.CMD_ENABLE_Y, 1, 2, 0, 0, 1, 0, 0, 0 }, mouse.Reports.Last().Take(10));
            Assert.True(CommandManager.ReUseDefault(hid, 2, 3));
            Assert.Equal(new byte[] { 0, CommandManager.CMD_RESTORE_DEFAULT, 2, 3 }, mouse.Reports.Last().Take(4));
            Assert.True(CommandManager.switchProfile(hid, 5));
            Assert.Equal(new byte[] { 0, CommandManager.CMD_SWITCH_PROFILE, 5 }, mouse.Reports.Last().Take(3));
            Assert.Equal(65, mouse.Reports.Last().Length);
        }

        [Fact]
        public void LocalProfileIsQueuedForTheAcknowledgements()
        {
            Entity_MouseProfile profile = new Entity_MouseProfile();
            profile.setDPI(4, 119, 59);
            byte[] data = profile.getData();
            // Only the first packet is written. All packets stay queued in SynProfile_Manage with
            // howBag at 0, and there are data length divided by 60, rounded up, of them.
            CommandManager.SetLocalProfile(hid, data);
            Assert.Equal(0, SynProfile_Manage.howBag);
            Assert.Equal((data.Length + 59) / 60, SynProfile_Manage.sendProfileData.Count);
            Assert.Equal(SynProfile_Manage.sendProfileData[0], mouse.Reports.Single());
            // Sending the remaining queued packets directly lets the mouse rebuild the full
            // profile under CMD_PROFILE_DATA.
            foreach (byte[] packet in SynProfile_Manage.sendProfileData.Skip(1)) hid.SendToDevice64(packet);
            Assert.Equal(data, mouse.Transfers[CommandManager.CMD_PROFILE_DATA]);
        }

        [Fact]
        public void FactoryDpiLevels()
        {
            Entity_MouseProfile profile = new Entity_MouseProfile();
            // Factory gears 0 to 4 convert to 400 through 3200, and dpi_max[0] + 1 counts those
            // five levels.
            Assert.Equal(new[] { 400, 800, 1600, 2400, 3200 },
                Enumerable.Range(0, 5).Select(level => ConventKeys.dpiConverBignum(profile.Gears(level)[0])));
            Assert.Equal(5, profile.dpi_max[0] + 1);
            profile.setDPI(5, 1, 2);
            Assert.Equal(new byte[] { 1, 2 }, profile.gears_5);
        }
    }
}
