// Stand-in for the mouse (a device): a HidSharp device list holding one simulated HID mouse.
// It records every output report and answers as the mouse does, on every open stream: it
// acknowledges each report ([1] the command, [2] 1), keeps the macros uploaded with FE/FD, lists
// them on FA, returns a body on FC and deletes on FB, reassembles multi-packet light and profile
// data, runs the calibration wizard of 0x0C (echoed as 0x0F; start after enter answers 0x10 with
// 0x81 and then 0x82, start without enter 0x84; quit leaves the wizard), and on 0x11 ends every
// stream, leaves the device list and becomes the bootloader target (SimulatedBootloaderTarget).
// Send() lets a caller raise an input report of its own, as a button press would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HidSharp;

namespace Stubs
{
    public class SimulatedMouseList : DeviceList
    {
        public readonly List<Device> Devices = new List<Device>();

        public override IEnumerable<Device> GetAllDevices()
        {
            lock (Devices) return Devices.ToArray();
        }

        public override bool AreDriversBeingInstalled { get { return false; } }

        public void Add(Device device)
        {
            lock (Devices) Devices.Add(device);
            RaiseChanged();
        }

        public void Remove(Device device)
        {
            lock (Devices) Devices.Remove(device);
            RaiseChanged();
        }
    }

    public class SimulatedMouse : HidDevice
    {
        public const int VendorId = 0x1A81, ProductId = 0x2803;
        private readonly SimulatedMouseList list;
        private readonly int release;
        private readonly List<SimulatedMouseStream> streams = new List<SimulatedMouseStream>();
        private bool calibrating;

        /// <summary>Every output report written, in order.</summary>
        public readonly List<byte[]> Reports = new List<byte[]>();
        /// <summary>Stored macros: id to the uploaded stream (30-byte name block, then steps).</summary>
        public readonly Dictionary<byte, List<byte>> Macros = new Dictionary<byte, List<byte>>();
        /// <summary>The last complete multi-packet transfer of each command.</summary>
        public readonly Dictionary<byte, byte[]> Transfers = new Dictionary<byte, byte[]>();
        /// <summary>The flash file of the bootloader target the mouse becomes on 0x11.</summary>
        public string FlashFile = Path.Combine(Path.GetTempPath(), "zalrilor-flash-" + Guid.NewGuid().ToString("N") + ".txt");

        private byte uploadId;
        private readonly List<byte> upload = new List<byte>();
        private readonly Dictionary<byte, List<byte>> pending = new Dictionary<byte, List<byte>>();

        public SimulatedMouse(SimulatedMouseList list, int releaseBcd = 0x0123)
        {
            this.list = list;
            release = releaseBcd;
            list.Add(this);
        }

        public override int VendorID { get { return VendorId; } }
        public override int ProductID { get { return ProductId; } }
        public override int ReleaseNumberBcd { get { return release; } }
        public override string DevicePath { get { return "simulated-mouse"; } }
        public override string GetFileSystemName() { return DevicePath; }
        public override string GetFriendlyName() { return "Simulated mouse"; }
        public override string GetManufacturer(GetStringFlags flags) { return "Simulated"; }
        public override string GetProductName(GetStringFlags flags) { return "Simulated mouse"; }
        public override string GetSerialNumber(GetStringFlags flags) { return "0"; }
        public override int GetMaxInputReportLength() { return 65; }
        public override int GetMaxOutputReportLength() { return 65; }
        public override int GetMaxFeatureReportLength() { return 0; }

        /// <summary>
        /// The open configuration is ignored and every open succeeds, so any exclusive access a
        /// caller asks for is not enforced, unlike HidSharp, which can refuse an open while another
        /// holder has the device.
        /// </summary>
        protected override DeviceStream OpenDeviceAndRestrictAccess(OpenConfiguration openConfig)
        {
            return OpenDeviceDirectly(openConfig);
        }

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            SimulatedMouseStream stream = new SimulatedMouseStream(this);
            lock (streams) streams.Add(stream);
            return stream;
        }

        internal void Closed(SimulatedMouseStream stream)
        {
            lock (streams) streams.Remove(stream);
        }

        /// <summary>Queues an input report of the mouse's own on every open stream.</summary>
        public void Send(params byte[] report)
        {
            byte[] full = new byte[65];
            Array.Copy(report, full, Math.Min(65, report.Length));
            lock (streams) foreach (SimulatedMouseStream s in streams) s.Input.Add(full);
        }

        internal void Receive(byte[] report)
        {
            lock (Reports) Reports.Add((byte[])report.Clone());
            byte cmd = report[1];
            switch (cmd)
            {
                case 0x11:
                    list.Remove(this);
                    lock (streams)
                    {
                        foreach (SimulatedMouseStream s in streams) s.Input.CompleteAdding();
                        streams.Clear();
                    }
                    SimulatedBootloaderTarget.Attach(new SimulatedBootloaderTarget(FlashFile));
                    return;
                case 0xFE:
                    uploadId = report[2];
                    upload.Clear();
                    break;
                case 0xFD:
                    upload.AddRange(report.Skip(8).Take(report[7]));
                    if (((report[3] << 8) | report[4]) == ((report[5] << 8) | report[6]))
                        Macros[uploadId] = new List<byte>(upload);
                    break;
                case 0xFB:
                    Macros.Remove(report[2]);
                    break;
                case 0xFA:
                    foreach (KeyValuePair<byte, List<byte>> m in Macros.OrderBy(m => m.Key))
                    {
                        byte[] entry = new byte[65];
                        entry[1] = 0xFA;
                        entry[3] = m.Key;
                        m.Value.Take(30).ToArray().CopyTo(entry, 4);
                        Send(entry);
                    }
                    Send(0, 0xFA, 0, 0);
                    return;
                case 0xFC:
                    SendBody(report[3]);
                    return;
                case 0x05:
                case 0x0A:
                    // [2] index, [3] total, [4] count, [5..] payload.
                    if (report[2] == 1) pending[cmd] = new List<byte>();
                    if (pending.ContainsKey(cmd))
                    {
                        pending[cmd].AddRange(report.Skip(5).Take(report[4]));
                        if (report[2] == report[3]) Transfers[cmd] = pending[cmd].ToArray();
                    }
                    break;
                case 0x0C:
                    // [2] the step: 0 enter, 1 start, 2 pause, 3 quit, 4 confirm.
                    Send(0, 0x0F, report[2]);
                    if (report[2] == 0) calibrating = true;
                    else if (report[2] == 3) calibrating = false;
                    else if (report[2] == 1 && calibrating) { Send(0, 0x10, 0x81); Send(0, 0x10, 0x82); }
                    else if (report[2] == 1) Send(0, 0x10, 0x84);
                    break;
            }
            Send(0, cmd, 1);
        }

        private void SendBody(byte id)
        {
            List<byte> body;
            if (!Macros.TryGetValue(id, out body)) body = new List<byte>();
            int total = Math.Max(1, (body.Count + 56) / 57);
            for (int i = 1; i <= total; i++)
            {
                byte[] packet = new byte[65];
                byte[] part = body.Skip((i - 1) * 57).Take(57).ToArray();
                packet[1] = 0xFC;
                packet[2] = id;
                packet[3] = (byte)(i >> 8);
                packet[4] = (byte)i;
                packet[5] = (byte)(total >> 8);
                packet[6] = (byte)total;
                packet[7] = (byte)part.Length;
                part.CopyTo(packet, 8);
                Send(packet);
            }
        }
    }

    public class SimulatedMouseStream : HidStream
    {
        internal readonly BlockingCollection<byte[]> Input = new BlockingCollection<byte[]>();
        private readonly SimulatedMouse mouse;

        public SimulatedMouseStream(SimulatedMouse mouse) : base(mouse)
        {
            this.mouse = mouse;
            // TryTake with -1 waits without limit, so Read blocks until a report arrives or the
            // stream ends unless a caller sets ReadTimeout; HidSharp streams start with a finite
            // timeout instead.
            ReadTimeout = -1;
        }

        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] report;
            try
            {
                if (!Input.TryTake(out report, ReadTimeout)) throw new TimeoutException();
            }
            catch (InvalidOperationException)
            {
                throw new IOException("The device was removed.");
            }
            int n = Math.Min(count, report.Length);
            Array.Copy(report, 0, buffer, offset, n);
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Writing after the stream has ended, whether by 0x11 or Dispose, throws IOException,
            // much as a removed device fails in HidSharp; otherwise the report goes straight to
            // Receive on the writer's thread, not to hardware.
            if (Input.IsAddingCompleted) throw new IOException("The device was removed.");
            byte[] report = new byte[count];
            Array.Copy(buffer, offset, report, 0, count);
            mouse.Receive(report);
        }

        /// <summary>
        /// Feature reports throw NotSupportedException in this stub, where HidSharp would pass them
        /// to the device.
        /// </summary>
        public override void GetFeature(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override void SetFeature(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            mouse.Closed(this);
            Input.CompleteAdding();
            base.Dispose(disposing);
        }
    }
}
