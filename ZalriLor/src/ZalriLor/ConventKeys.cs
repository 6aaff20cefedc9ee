using System;
using System.Diagnostics;

namespace ZalriLor
{
    /// <summary>
    /// Key-code and number conversions for the mouse's reports.
    /// </summary>
    public class ConventKeys
    {
        /// <summary>
        /// Pairs of Windows virtual-key code and HID keyboard usage.
        /// </summary>
        private static readonly byte[,] VkToUsage =
        {
            { 0x0D, 0x28 }, { 0x1B, 0x29 }, { 0x08, 0x2A }, { 0x09, 0x2B }, { 0x20, 0x2C },
            { 0xBD, 0x2D }, { 0xBB, 0x2E }, { 0xDB, 0x2F }, { 0xDD, 0x30 }, { 0xDC, 0x31 },
            { 0xBA, 0x33 }, { 0xDE, 0x34 }, { 0xC0, 0x35 }, { 0xBC, 0x36 }, { 0xBE, 0x37 },
            { 0xBF, 0x38 }, { 0x14, 0x39 }, { 0x2C, 0x46 }, { 0x91, 0x47 }, { 0x13, 0x48 },
            { 0x2D, 0x49 }, { 0x24, 0x4A }, { 0x21, 0x4B }, { 0x2E, 0x4C }, { 0x23, 0x4D },
            { 0x22, 0x4E }, { 0x27, 0x4F }, { 0x25, 0x50 }, { 0x28, 0x51 }, { 0x26, 0x52 },
            { 0x90, 0x53 }, { 0x6F, 0x54 }, { 0x6A, 0x55 }, { 0x6D, 0x56 }, { 0x6B, 0x57 },
            { 0x60, 0x62 }, { 0x6E, 0x63 }, { 0x5D, 0x65 },
            { 0xA2, 0xE0 }, { 0xA0, 0xE1 }, { 0xA4, 0xE2 }, { 0x5B, 0xE3 },
            { 0xA3, 0xE4 }, { 0xA1, 0xE5 }, { 0xA5, 0xE6 }, { 0x5C, 0xE7 },
            { 0x11, 0xE0 }, { 0x10, 0xE1 }, { 0x12, 0xE2 }
        };

        /// <summary>
        /// Windows virtual-key code to HID keyboard usage; 0 for a key without one.
        /// </summary>
        public static byte ConventCode(byte vk)
        {
            if (vk >= 0x41 && vk <= 0x5A) return (byte)(vk - 0x41 + 0x04);   // A..Z
            if (vk >= 0x31 && vk <= 0x39) return (byte)(vk - 0x31 + 0x1E);   // 1..9
            if (vk == 0x30) return 0x27;                                      // 0
            if (vk >= 0x70 && vk <= 0x7B) return (byte)(vk - 0x70 + 0x3A);   // F1..F12
            if (vk >= 0x61 && vk <= 0x69) return (byte)(vk - 0x61 + 0x59);   // Num 1..9
            for (int i = 0; i < VkToUsage.GetLength(0); i++)
            {
                if (VkToUsage[i, 0] == vk) return VkToUsage[i, 1];
            }
            return 0;
        }

        /// <summary>
        /// HID keyboard usage back to the Windows virtual-key code (the left-hand modifier keys for
        /// the modifier usages); 0 for an unknown usage.
        /// </summary>
        public int Dekey(int usage)
        {
            for (int vk = 0xFF; vk > 0; vk--)
            {
                if (ConventCode((byte)vk) == usage && usage != 0) return vk;
            }
            return 0;
        }

        /// <summary>Little-endian: [low, high].</summary>
        public static byte[] intTo2Bytes(int value)
        {
            return new byte[] { (byte)value, (byte)(value >> 8) };
        }

        /// <summary>Little-endian, four bytes.</summary>
        public static byte[] intToBytes(int value)
        {
            return new byte[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
        }

        /// <summary>
        /// The idle-off byte: bit 7 the enable flag, bits 0-6 the minutes.
        /// </summary>
        public static byte Calcbyte(bool enable, byte minutes)
        {
            return (byte)((enable ? 0x80 : 0x00) | (minutes & 0x7F));
        }

        /// <summary>
        /// A DPI code of the mouse to DPI: (code + 1) * 100.
        /// </summary>
        public static int dpiConverBignum(byte code)
        {
            return (code + 1) * 100;
        }
    }

    /// <summary>
    /// Measures the delays between recorded macro steps.
    /// </summary>
    public static class CalcTimer
    {
        private static readonly Stopwatch watch = new Stopwatch();
        private static bool isCalcing;

        /// <summary>Setting it true restarts the stopwatch; false stops it.</summary>
        public static bool IsCalcing
        {
            get { return isCalcing; }
            set
            {
                isCalcing = value;
                if (value) watch.Restart(); else watch.Stop();
            }
        }

        /// <summary>
        /// Milliseconds since the last start or call, at most 65535; restarts the count.
        /// </summary>
        public static int CalcTime()
        {
            long ms = watch.ElapsedMilliseconds;
            watch.Restart();
            return (int)Math.Min(ms, 65535);
        }
    }
}
