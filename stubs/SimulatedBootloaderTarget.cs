// Stand-in for the bootloader target the firmware is written to (a device): a channel of the USB
// HID channel manager that also takes I2C. It keeps its flash rows in a file (FlashFile; in a
// separate process the ZALRILOR_BOOTLOADER_FLASH environment variable names it and attaches the
// target) and answers the packets of CyBootLoaderUtils: enter, program, verify and erase a row, exit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyDesigner.Common.Base;
using CyDesigner.Common.Tools.CyBootLoaderHost;
using CyDesigner.Common.Transport;
using CyDesigner.Common.Transport.DataTransfer;

namespace Stubs
{
    public class SimulatedBootloaderTarget : ICyTransportChannel, ICyTransportHandler
    {
        public const int Arrays = 4, RowsPerArray = 1024, RowSize = 256;
        private static readonly List<SimulatedBootloaderTarget> attached = new List<SimulatedBootloaderTarget>();

        private readonly List<byte> input = new List<byte>();
        private readonly Queue<byte> output = new Queue<byte>();
        private Dictionary<string, byte[]> flash;
        private bool open;

        public SimulatedBootloaderTarget(string flashFile)
        {
            FlashFile = flashFile;
            Options = new CyTransportOptions(CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_USB.ToString(), new Settings());
        }

        public string FlashFile { get; private set; }
        public string Name { get { return "USB Bootloader"; } }
        public CyTransportOptions Options { get; private set; }
        public uint MaxTransferSize { get { return 64; } }

        public IEnumerable<CyAutomation.CyAutoDbgProtocol> Protocols
        {
            get { return new[] { CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_USB, CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_I2C }; }
        }

        /// <summary>The targets present: those attached, and the one the environment names.</summary>
        public static IEnumerable<ICyTransportChannel> Attached()
        {
            string file = Environment.GetEnvironmentVariable("ZALRILOR_BOOTLOADER_FLASH");
            lock (attached)
            {
                if (!string.IsNullOrEmpty(file) && !attached.Any(t => t.FlashFile == file))
                {
                    attached.Add(new SimulatedBootloaderTarget(file));
                }
                return attached.ToArray();
            }
        }

        public static void Attach(SimulatedBootloaderTarget target)
        {
            lock (attached) attached.Add(target);
        }

        public static void DetachAll()
        {
            lock (attached) attached.Clear();
        }

        public CyErr AcquireChannel()
        {
            return CyErr.Ok;
        }

        public ICyTransportHandler CreateHandler(CyAutomation.CyAutoDbgProtocol protocol)
        {
            if (protocol == CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_I2C)
            {
                return new CyI2cTransportHandler(this);
            }
            return this;
        }

        public CyErr SetParameter(string protocol, string key, string value)
        {
            return Options.Set(protocol, key, value);
        }

        /// <summary>The stored rows, by "array:row".</summary>
        public Dictionary<string, byte[]> ReadFlash()
        {
            Dictionary<string, byte[]> rows = new Dictionary<string, byte[]>();
            if (File.Exists(FlashFile))
            {
                foreach (string[] parts in File.ReadAllLines(FlashFile).Select(l => l.Split(' ')).Where(p => p.Length == 2))
                {
                    rows[parts[0]] = Enumerable.Range(0, parts[1].Length / 2).Select(i => Convert.ToByte(parts[1].Substring(2 * i, 2), 16)).ToArray();
                }
            }
            return rows;
        }

        public CyErr Open()
        {
            flash = ReadFlash();
            input.Clear();
            output.Clear();
            open = true;
            return CyErr.Ok;
        }

        public CyErr Close()
        {
            open = false;
            return CyErr.Ok;
        }

        public CyErr Write(byte[] data)
        {
            if (!open)
            {
                return new CyErr("The bootloader connection is not open");
            }
            input.AddRange(data);
            byte command;
            byte[] body = CyBootLoaderUtils.Parse(input, out command);
            if (body != null)
            {
                input.Clear();
                byte[] answer;
                byte status = Execute(command, body, out answer);
                foreach (byte b in CyBootLoaderUtils.Packet(status, answer)) output.Enqueue(b);
            }
            return CyErr.Ok;
        }

        public CyRsltOrErr<byte[]> Read(int count)
        {
            if (!open || output.Count == 0)
            {
                return new CyRsltOrErr<byte[]>(new CyErr("No answer from the bootloader"));
            }
            List<byte> data = new List<byte>();
            while (data.Count < count && output.Count > 0) data.Add(output.Dequeue());
            return new CyRsltOrErr<byte[]>(data.ToArray());
        }

        private byte Execute(byte command, byte[] body, out byte[] answer)
        {
            answer = new byte[0];
            // ENTER is answered with no data here, whereas a real bootloader answers it with its
            // silicon ID, silicon revision and bootloader version.
            if (command == CyBootLoaderUtils.CMD_ENTER || command == CyBootLoaderUtils.CMD_EXIT)
            {
                return CyBootLoaderUtils.STATUS_OK;
            }
            if (body.Length < 3 || body[0] >= Arrays || (body[1] | (body[2] << 8)) >= RowsPerArray)
            {
                return 2;
            }
            string key = body[0] + ":" + (body[1] | (body[2] << 8));
            switch (command)
            {
                case CyBootLoaderUtils.CMD_PROGRAM_ROW:
                    if (body.Length - 3 > RowSize)
                    {
                        return 2;
                    }
                    flash[key] = body.Skip(3).ToArray();
                    break;
                case CyBootLoaderUtils.CMD_ERASE_ROW:
                    flash.Remove(key);
                    break;
                case CyBootLoaderUtils.CMD_VERIFY_ROW:
                    answer = flash.ContainsKey(key) ? flash[key] : new byte[0];
                    return CyBootLoaderUtils.STATUS_OK;
                default:
                    return 1;
            }
            File.WriteAllLines(FlashFile, flash.Select(r => r.Key + " " + BitConverter.ToString(r.Value).Replace("-", "")));
            return CyBootLoaderUtils.STATUS_OK;
        }

        private class Settings : ICyTransportSettings
        {
            public Dictionary<string, string> PortConfigs { get; } = new Dictionary<string, string>();
        }
    }
}
