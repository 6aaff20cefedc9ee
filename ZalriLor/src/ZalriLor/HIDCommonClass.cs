using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HidSharp;
using ZalriLor.HidClass;
using ZalriLor.UsbHid;

namespace ZalriLor
{
    /// <summary>
    /// The mouse's HID transport: finds the mouse by VID/PID, writes 65-byte output reports
    /// ([0] report id 0, [1] command) and decodes the input reports on a background reader,
    /// raising the events below. Several instances may be open at once.
    /// </summary>
    public class HIDCommonClass
    {
        public enum Devices
        {
            Mouse,
            Keyboard
        }

        public delegate void M700MacroData(bool IsGetPower, bool isFirst);
        public delegate void MacroData();
        public delegate void M700GetMacroNameInfo(byte[] inputReportBuffer);
        public delegate void SetDPI(int mIndex);
        public delegate void DeviceMessage(byte msg);
        public delegate void PacketAck(byte command);
        public delegate void DeviceRemoved();

        /// <summary>The answer to an FE header (isFirst true) or an FD packet.</summary>
        public event M700MacroData M700AMacroGet_Event;
        /// <summary>Raised when the body asked for with FC is in myMouseMacroData.</summary>
        public event MacroData MacroDataGet_Event;
        /// <summary>Raised once per macro directory entry.</summary>
        public event M700GetMacroNameInfo M700GetMacNameInfo;
        public event SetDPI SetDPI_Event;
        public event DeviceMessage AdaptationMsg_event;
        public event DeviceMessage M700CalibrationData_Event;
        /// <summary>Raised for every report the mouse acknowledges, with its command.</summary>
        public event PacketAck PacketAck_Event;
        public event DeviceRemoved DeviceRemoved_Event;

        /// <summary>
        /// Where the mouse is searched; a run or test without a real mouse hands in another list.
        /// </summary>
        public static DeviceList DeviceSource;

        public bool isReadEvent;
        public IntPtr frmMouseHandle;
        public bool myDeviceDetectedMouse;
        public Hid MyHid = new Hid();
        /// <summary>The step bytes of the macro body read with FC.</summary>
        public List<byte> myMouseMacroData = new List<byte>();

        private HidStream stream;
        private readonly List<byte> macroBody = new List<byte>();

        public bool ExitfindMyDevice(int vid, int pid, Devices kind)
        {
            if (DeviceSource == null)
            {
                DeviceSource = DeviceList.Local;
            }
            HidDevice device = DeviceSource.GetHidDevices(vid, pid, null, null).FirstOrDefault(d => d.GetMaxOutputReportLength() == 65);
            HidStream opened;
            if (device == null || !device.TryOpen(out opened))
            {
                return false;
            }
            Close();
            stream = opened;
            stream.ReadTimeout = Timeout.Infinite;
            MyHid.DeviceAttributes = new HIDD_ATTRIBUTES
            {
                Size = 10,
                VendorID = (short)device.VendorID,
                ProductID = (short)device.ProductID,
                VersionNumber = (short)device.ReleaseNumberBcd
            };
            myDeviceDetectedMouse = true;
            if (isReadEvent)
            {
                new Thread(ReadReports) { IsBackground = true, Name = "HID reader" }.Start(opened);
            }
            return true;
        }

        public bool SendToDevice64(byte[] report65, bool isWait = false, int tries = 1)
        {
            for (int i = 0; i < Math.Max(1, tries); i++)
            {
                HidStream s = stream;
                if (s == null)
                {
                    return false;
                }
                try
                {
                    byte[] report = new byte[65];
                    Array.Copy(report65, report, Math.Min(65, report65.Length));
                    s.Write(report);
                    return true;
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
            return false;
        }

        public void Close()
        {
            HidStream s = stream;
            stream = null;
            myDeviceDetectedMouse = false;
            if (s != null)
            {
                s.Dispose();
            }
        }

        private void ReadReports(object opened)
        {
            HidStream s = (HidStream)opened;
            byte[] report = new byte[65];
            try
            {
                while (true)
                {
                    int n = s.Read(report);
                    if (n > 0)
                    {
                        Decode((byte[])report.Clone());
                    }
                }
            }
            catch (Exception)
            {
                if (stream == s)
                {
                    stream = null;
                    myDeviceDetectedMouse = false;
                    DeviceRemoved_Event?.Invoke();
                }
            }
        }

        private void Decode(byte[] report)
        {
            switch (report[1])
            {
                case CommandManager.CMD_MACRO_NAMES:
                    M700GetMacNameInfo?.Invoke(report);
                    break;
                case CommandManager.CMD_READ_MACRO:
                    // [3..4] packet index, [5..6] packet total (high byte first), [7] byte count.
                    int index = (report[3] << 8) | report[4];
                    int total = (report[5] << 8) | report[6];
                    if (index <= 1)
                    {
                        macroBody.Clear();
                    }
                    macroBody.AddRange(report.Skip(8).Take(report[7]));
                    if (index >= total)
                    {
                        // The body leads with the 30-byte name block; the callers parse steps only.
                        myMouseMacroData.Clear();
                        myMouseMacroData.AddRange(macroBody.Skip(30));
                        MacroDataGet_Event?.Invoke();
                    }
                    break;
                case CommandManager.CMD_DPI_LEVEL:
                    SetDPI_Event?.Invoke(report[2]);
                    break;
                case CommandManager.CMD_ADAPTATION_MSG:
                    AdaptationMsg_event?.Invoke(report[2]);
                    break;
                case CommandManager.CMD_CALIBRATION_DATA:
                    M700CalibrationData_Event?.Invoke(report[2]);
                    break;
                default:
                    // Any other report acknowledges the command in [1]; [2] is 1 when accepted.
                    if (report[1] == CommandManager.CMD_MACRO_HEADER || report[1] == CommandManager.CMD_MACRO_DATA)
                    {
                        M700AMacroGet_Event?.Invoke(report[2] == CommandManager.ACK_OK, report[1] == CommandManager.CMD_MACRO_HEADER);
                    }
                    PacketAck_Event?.Invoke(report[1]);
                    break;
            }
        }
    }
}
