using System;
using System.Collections.Generic;

namespace ZalriLor
{
    /// <summary>
    /// Builds and sends the mouse's 65-byte output reports: [0] report id 0, [1] command.
    /// Multi-packet data (light data, a profile) is split into reports; the caller sends the
    /// first and each acknowledgement (HIDCommonClass.PacketAck_Event) sends the next.
    /// </summary>
    public static class CommandManager
    {
        // Commands fixed by the existing code.
        public const byte CMD_PERFORMANCE = 0x04;
        public const byte CMD_BOOTLOADER = 0x11;
        public const byte CMD_MACRO_HEADER = 0xFE;
        public const byte CMD_MACRO_DATA = 0xFD;
        public const byte CMD_READ_MACRO = 0xFC;
        public const byte CMD_DELETE_MACRO = 0xFB;
        // The other commands.
        public const byte CMD_LIGHT_DATA = 0x05;
        public const byte CMD_SET_LIGHT = 0x06;
        public const byte CMD_CLOSE_LIGHT = 0x07;
        public const byte CMD_ENABLE_Y = 0x08;
        public const byte CMD_RESTORE_DEFAULT = 0x09;
        public const byte CMD_PROFILE_DATA = 0x0A;
        public const byte CMD_SWITCH_PROFILE = 0x0B;
        public const byte CMD_CALIBRATION = 0x0C;
        public const byte CMD_BUTTON = 0x0D;
        public const byte CMD_MACRO_NAMES = 0xFA;
        // Input reports the mouse sends on its own.
        public const byte CMD_DPI_LEVEL = 0x0E;
        public const byte CMD_ADAPTATION_MSG = 0x0F;
        public const byte CMD_CALIBRATION_DATA = 0x10;
        /// <summary>[2] of an acknowledgement when the mouse accepted the report.</summary>
        public const byte ACK_OK = 0x01;
        /// <summary>Payload bytes per data packet: [2] index, [3] total, [4] count, [5..64] data.</summary>
        public const int PACKET_PAYLOAD = 60;

        /// <summary>
        /// Splits data into packets of one command, numbered from 1.
        /// </summary>
        public static List<byte[]> Gen_Packets(byte command, byte[] data)
        {
            List<byte[]> packets = new List<byte[]>();
            int total = Math.Max(1, (data.Length + PACKET_PAYLOAD - 1) / PACKET_PAYLOAD);
            for (int i = 0; i < total; i++)
            {
                byte[] report = new byte[65];
                int count = Math.Min(PACKET_PAYLOAD, data.Length - i * PACKET_PAYLOAD);
                report[1] = command;
                report[2] = (byte)(i + 1);
                report[3] = (byte)total;
                report[4] = (byte)count;
                Array.Copy(data, i * PACKET_PAYLOAD, report, 5, count);
                packets.Add(report);
            }
            return packets;
        }

        public static List<byte[]> Gen_LightData(byte[] lightData)
        {
            return Gen_Packets(CMD_LIGHT_DATA, lightData);
        }

        /// <summary>
        /// One 12-byte light block copied into every zone, in the layout of
        /// Entity_MouseProfile.GetAllLightData (7 zones x 12 bytes from start).
        /// </summary>
        public static byte[] getAllLight(byte[] block, int length, int start)
        {
            byte[] all = new byte[length];
            for (int i = start; i + block.Length <= length; i += block.Length)
            {
                Array.Copy(block, 0, all, i, block.Length);
            }
            return all;
        }

        private static bool Send(HIDCommonClass hid, byte command, params byte[] args)
        {
            byte[] report = new byte[65];
            report[1] = command;
            Array.Copy(args, 0, report, 2, Math.Min(args.Length, 63));
            return hid.SendToDevice64(report, false, 1);
        }

        public static bool SetLight(HIDCommonClass hid, int brightness)
        {
            return Send(hid, CMD_SET_LIGHT, (byte)brightness);
        }

        public static bool SetSpeCloseLight(HIDCommonClass hid, byte closeTime)
        {
            return Send(hid, CMD_CLOSE_LIGHT, closeTime);
        }

        /// <summary>
        /// [2] enable, [3] the active level, then the per-level Y-enable flags.
        /// </summary>
        public static bool SetEnable_Y(HIDCommonClass hid, bool enable, int level, byte[] flags)
        {
            byte[] args = new byte[2 + flags.Length];
            args[0] = (byte)(enable ? 1 : 0);
            args[1] = (byte)level;
            Array.Copy(flags, 0, args, 2, flags.Length);
            return Send(hid, CMD_ENABLE_Y, args);
        }

        /// <summary>
        /// Restores the factory settings of one page of a profile on the mouse.
        /// </summary>
        public static bool ReUseDefault(HIDCommonClass hid, int page, byte profileIndex)
        {
            return Send(hid, CMD_RESTORE_DEFAULT, (byte)page, profileIndex);
        }

        /// <summary>
        /// Queues a profile's packets for SynProfile_Manage.SendMouseProfileData and sends the
        /// first; the acknowledgements send the rest.
        /// </summary>
        public static List<byte[]> SetLocalProfile(HIDCommonClass hid, byte[] profileData)
        {
            List<byte[]> packets = Gen_Packets(CMD_PROFILE_DATA, profileData);
            SynProfile_Manage.sendProfileData = packets;
            SynProfile_Manage.howBag = 0;
            hid.SendToDevice64(packets[0], false, 1);
            return packets;
        }

        public static bool switchProfile(HIDCommonClass hid, int profileIndex)
        {
            return Send(hid, CMD_SWITCH_PROFILE, (byte)profileIndex);
        }

        /// <summary>
        /// A step of the calibration wizard (0 enter ... 3 quit, 4 confirm).
        /// </summary>
        public static bool SetHeightCmd(HIDCommonClass hid, byte cmd)
        {
            return Send(hid, CMD_CALIBRATION, cmd);
        }

        /// <summary>
        /// Asks for the macro directory; each entry comes back through M700GetMacNameInfo.
        /// </summary>
        public static bool GetMacroNames(HIDCommonClass hid)
        {
            return Send(hid, CMD_MACRO_NAMES);
        }

        public static bool DeleteMacro(HIDCommonClass hid, byte id)
        {
            return Send(hid, CMD_DELETE_MACRO, id);
        }

        /// <summary>
        /// The button assignment report: [2] mode, [3] profile, [4] button, [5..9] the code.
        /// </summary>
        public static List<byte[]> Gen_ModeSetData(int mode, byte profileIndex, byte buttonIndex, byte[] code)
        {
            byte[] report = new byte[65];
            report[1] = CMD_BUTTON;
            report[2] = (byte)mode;
            report[3] = profileIndex;
            report[4] = buttonIndex;
            Array.Copy(code, 0, report, 5, Math.Min(5, code.Length));
            return new List<byte[]> { report };
        }
    }
}
