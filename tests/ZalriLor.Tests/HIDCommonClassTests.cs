/*
 * Runs HIDCommonClass against a SimulatedMouse kept in a SimulatedMouseList, which is installed as
 * the static HIDCommonClass.DeviceSource. Each test first finds the mouse with ExitfindMyDevice.
 * It then writes 65-byte reports, either directly with SendToDevice64 or through CommandManager
 * helpers, and waits on the class's events for the mouse's answers. The answers arrive
 * asynchronously, so handlers push into BlockingCollections and Next takes from them with a
 * timeout. DeviceSource is static, so Dispose calls Close and clears the source so that other test
 * classes do not see this list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Stubs;
using Xunit;

namespace ZalriLor.Tests
{
    public class HIDCommonClassTests : IDisposable
    {
        readonly SimulatedMouseList list = new SimulatedMouseList();
        readonly SimulatedMouse mouse;
        /// <summary>
        /// Built with isReadEvent already set; every test below that waits on an event uses this
        /// instance.
        /// </summary>
        readonly HIDCommonClass hid = new HIDCommonClass { isReadEvent = true };

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own list, mouse and
        /// hid. The mouse is given version 0x0123, which FindsTheMouseAndReadsItsVersion reads
        /// back.
        /// </summary>
        public HIDCommonClassTests()
        {
            mouse = new SimulatedMouse(list, 0x0123);
            HIDCommonClass.DeviceSource = list;
        }

        public void Dispose()
        {
            hid.Close();
            // The source is shared static state, and leaving it set would hand this list to the
            // next test class.
            HIDCommonClass.DeviceSource = null;
        }

        /// <summary>
        /// Waits up to 5000 ms for an item and fails the test with a message, rather than blocking
        /// forever, when the device never answers.
        /// </summary>
        static T Next<T>(BlockingCollection<T> events)
        {
            T item;
            Assert.True(events.TryTake(out item, 5000), "no event from the mouse");
            return item;
        }

        // The system's own mouse collection of the same mouse: listed first, no 65-byte reports.
        class MouseCollection : SimulatedMouse
        {
            /// <summary>
            /// Version 0x0999 differs from the mouse's 0x0123, so the version check at the end
            /// shows which of the two entries the search picked.
            /// </summary>
            public MouseCollection(SimulatedMouseList list) : base(list, 0x0999) { }
            public override int GetMaxOutputReportLength() { return 0; }
        }

        [Fact]
        public void FindsTheMouseAndReadsItsVersion()
        {
            // Removing and re-adding the mouse puts the MouseCollection created in between ahead
            // of it, so the search must pass over a matching entry whose maximum output report
            // length is 0.
            list.Remove(mouse);
            new MouseCollection(list);
            list.Add(mouse);
            Assert.True(hid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse));
            Assert.True(hid.myDeviceDetectedMouse);
            Assert.Equal(0x1A81, (ushort)hid.MyHid.DeviceAttributes.VendorID);
            // The decimal text of VersionNumber is parsed back to a number and printed as four hex
            // digits, so 0x0123 must come out as "0123".
            Assert.Equal("0123", Convert.ToInt16(hid.MyHid.DeviceAttributes.VersionNumber.ToString()).ToString("X4"));
        }

        [Fact]
        public void NoMouseLeavesSendingFalse()
        {
            // An empty list replaces the constructor's source, so the search finds nothing and the
            // later writes and CommandManager calls must report failure rather than throw.
            HIDCommonClass.DeviceSource = new SimulatedMouseList();
            Assert.False(hid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse));
            Assert.False(hid.SendToDevice64(new byte[65]));
            Assert.False(CommandManager.switchProfile(hid, 1));
        }

        [Fact]
        public void MacroUploadListReadBackAndDelete()
        {
            Assert.True(hid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse));
            // As UserDefinedForm.PowerBuffSend/DownForFW build it: the 30-byte name block, then steps.
            List<byte> steps = new List<byte>();
            // 40 steps of 7 bytes give 280 step bytes; with the 30-byte name block the stream is
            // 310 bytes.
            for (int i = 0; i < 40; i++) steps.AddRange(new byte[] { 0x02, 0x04, 0x01, 0x00, 0x32, 0x03, 0x04 });
            List<byte> stream = new List<byte>(new byte[30]);
            byte[] name = Encoding.UTF8.GetBytes("macro7");
            // The name fills the start of the block. Byte 27 and the little-endian pair at 28-29
            // (0x2C, 0x01 = 300) come back from the name-list entry at offsets 31 and 32.
            for (int i = 0; i < name.Length; i++) stream[i] = name[i];
            stream[27] = 1;
            stream[28] = 0x2C; stream[29] = 0x01;
            stream.AddRange(steps);
            // Ceiling division by the 57 payload bytes a packet carries (buf[8] to buf[64]): (310
            // + 56) / 57 = 6 packets, five full ones and a last one of 25 bytes.
            int packSum = (stream.Count + 56) / 57;
            int packIndex = 0, offset = 0;
            var acks = new BlockingCollection<bool[]>();
            // Each acknowledgement sends the next packet, and the header's answer (first true)
            // restarts the count. After the sixth packet's acknowledgement packIndex is 7, so
            // nothing more is sent; that gives one acknowledgement for the header and one for each
            // packet.
            hid.M700AMacroGet_Event += (ok, first) =>
            {
                if (first) packIndex = 0;
                packIndex++;
                if (packIndex <= packSum)
                {
                    byte[] buf = new byte[65];
                    // Packet layout: 0xfd, macro id, then the 1-based packet index and the packet
                    // total, both big-endian, the byte count in buf[7] and the payload from
                    // buf[8].
                    buf[1] = 0xfd; buf[2] = 7;
                    buf[3] = (byte)(packIndex >> 8); buf[4] = (byte)packIndex;
                    buf[5] = (byte)(packSum >> 8); buf[6] = (byte)packSum;
                    int n = 0;
                    for (int i = 8; i < 65 && offset < stream.Count; i++, n++) buf[i] = stream[offset++];
                    buf[7] = (byte)n;
                    hid.SendToDevice64(buf, false, 1);
                }
                acks.Add(new[] { ok, first });
            };
            byte[] header = new byte[65];
            // The header names macro 7 and gives the stream length big-endian (310 = 0x01, 0x36);
            // its acknowledgement starts the packet chain.
            header[1] = 0xfe; header[2] = 7; header[3] = (byte)(stream.Count >> 8); header[4] = (byte)stream.Count;
            Assert.True(hid.SendToDevice64(header, false, 1));
            Assert.Equal(new[] { true, true }, Next(acks));
            for (int i = 0; i < packSum; i++) Assert.Equal(new[] { true, false }, Next(acks));
            // The mouse keeps the reassembled stream under id 7, with the name block included.
            Assert.Equal(stream, mouse.Macros[7]);

            var bodies = new BlockingCollection<byte[]>();
            hid.MacroDataGet_Event += () => bodies.Add(hid.myMouseMacroData.ToArray());
            // Asks for macro 7; the body the event exposes is only the step bytes, without the
            // 30-byte name block.
            hid.SendToDevice64(new byte[] { 0, 0xfc, 1, 7 }, false, 1);
            Assert.Equal(steps, Next(bodies));

            var entries = new BlockingCollection<byte[]>();
            hid.M700GetMacNameInfo += r => entries.Add(r);
            Assert.True(CommandManager.GetMacroNames(hid));
            byte[] entry = Next(entries);
            // Entry layout: the id at offset 3 and 27 name bytes from offset 4, followed by the
            // byte and the 16-bit value that were written at stream offsets 27 and 28.
            Assert.Equal(7, entry[3]);
            Assert.Equal("macro7", Encoding.UTF8.GetString(entry, 4, 27).TrimEnd('\0'));
            Assert.Equal(1, entry[31]);
            Assert.Equal(300, BitConverter.ToUInt16(entry, 32));
            // The list is expected to end with an entry whose id is 0. After macro 7 is deleted,
            // that entry is the first one returned.
            Assert.Equal(0, Next(entries)[3]);

            Assert.True(CommandManager.DeleteMacro(hid, 7));
            CommandManager.GetMacroNames(hid);
            Assert.Equal(0, Next(entries)[3]);
        }

        [Fact]
        public void LightTransferIsDrivenByAcknowledgements()
        {
            Assert.True(hid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse));
            // getAllLight places this 12-byte block as the last 12 of 84 bytes, which is from
            // offset 72.
            byte[] block = { 3, 100, 0, 255, 128, 0, 0, 0, 0, 0, 0, 0 };
            byte[] all = CommandManager.getAllLight(block, 84, 0);
            Assert.Equal(block, all.Skip(72).ToArray());
            // Two packets; the mouse joins their payloads back into the 84 bytes under
            // CMD_LIGHT_DATA in Transfers.
            List<byte[]> packets = CommandManager.Gen_LightData(all);
            Assert.Equal(2, packets.Count);
            int sent = 0;
            var done = new BlockingCollection<byte>();
            // Acknowledgements for other commands are ignored. Each light acknowledgement sends
            // the next packet, and the one that follows the last packet ends the wait.
            hid.PacketAck_Event += cmd =>
            {
                if (cmd != CommandManager.CMD_LIGHT_DATA) return;
                if (++sent < packets.Count) hid.SendToDevice64(packets[sent], false, 1);
                else done.Add(cmd);
            };
            // Only the first packet goes out here; the handler sends the rest.
            hid.SendToDevice64(packets[0], false, 1);
            Next(done);
            Assert.Equal(all, mouse.Transfers[CommandManager.CMD_LIGHT_DATA]);
        }

        [Fact]
        public void MouseReportsRaiseTheirEvents()
        {
            Assert.True(hid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse));
            var levels = new BlockingCollection<int>();
            var messages = new BlockingCollection<byte>();
            var results = new BlockingCollection<byte>();
            var removed = new BlockingCollection<bool>();
            hid.SetDPI_Event += l => levels.Add(l);
            hid.AdaptationMsg_event += m => messages.Add(m);
            hid.M700CalibrationData_Event += r => results.Add(r);
            hid.DeviceRemoved_Event += () => removed.Add(true);
            // The mouse reports DPI level 3 without being asked, and the class turns this into
            // SetDPI_Event(3).
            mouse.Send(0, CommandManager.CMD_DPI_LEVEL, 3);
            Assert.Equal(3, Next(levels));
            // Each height command is expected to raise AdaptationMsg_event with its own value and
            // M700CalibrationData_Event with a result byte, in the order the commands were sent.
            CommandManager.SetHeightCmd(hid, 0x00);
            CommandManager.SetHeightCmd(hid, 0x01);
            Assert.Equal(new byte[] { 0x00, 0x01 }, new[] { Next(messages), Next(messages) });
            Assert.Equal(new byte[] { 0x81, 0x82 }, new[] { Next(results), Next(results) });
            // This report is expected to end with DeviceRemoved_Event, the detection flag cleared
            // and the simulated list empty.
            hid.SendToDevice64(new byte[] { 0, 0x11 });
            Assert.True(Next(removed));
            Assert.False(hid.myDeviceDetectedMouse);
            Assert.Empty(list.GetAllDevices());
        }

        [Fact]
        public void KeyCodesAndPackedBytes()
        {
            ConventKeys keys = new ConventKeys();
            // Each virtual-key code must come back unchanged from ConventCode followed by Dekey.
            foreach (byte vk in new byte[] { 0x41, 0x5A, 0x30, 0x31, 0x70, 0x0D, 0x20, 0xA2, 0x61 })
                Assert.Equal(vk, keys.Dekey(ConventKeys.ConventCode(vk)));
            Assert.Equal(0x04, ConventKeys.ConventCode(0x41));
            // Unknown codes map to 0 in both directions.
            Assert.Equal(0, ConventKeys.ConventCode(0xFF));
            Assert.Equal(0, keys.Dekey(0));
            // Calcbyte sets the top bit when the flag is true: 0x80 | 5 = 0x85.
            Assert.Equal(0x85, ConventKeys.Calcbyte(true, 5));
            Assert.Equal(0x05, ConventKeys.Calcbyte(false, 5));
            // intTo2Bytes is little-endian: 300 = 0x012C gives 0x2C, 0x01, the same pair the macro
            // name block carries.
            Assert.Equal(new byte[] { 0x2C, 0x01 }, ConventKeys.intTo2Bytes(300));
            Assert.Equal(1600, ConventKeys.dpiConverBignum(15));
            // Starts the timer and sleeps 30 ms, then expects at least 25 ms, which leaves room
            // for timer granularity; the upper bound is 65535.
            CalcTimer.IsCalcing = true;
            System.Threading.Thread.Sleep(30);
            int ms = CalcTimer.CalcTime();
            Assert.InRange(ms, 25, 65535);
        }
    }
}
