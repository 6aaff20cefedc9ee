using System;
using System.Collections.Generic;

namespace ZalriLor
{
    /// <summary>
    /// The mouse's buttons: the index of each in the profile and in the button report.
    /// </summary>
    public enum SetMouseBtn
    {
        MouseLeft = 0,
        MouseRight = 1,
        WhileMiddle = 2,
        WhileFront = 3,
        WhileBehind = 4,
        SwitchFront = 5,
        SwitchBehind = 6,
        DPIBtn = 7,
        Profile = 8
    }

    /// <summary>
    /// One complete mouse profile, stored as JSON: the buttons, the DPI levels, the report rate,
    /// the lighting and the database bookkeeping. The defaults are the mouse's factory state.
    /// </summary>
    public class Entity_MouseProfile
    {
        public const int NameLength = 30;
        public const int LightZones = 7;
        public const int LightBlock = 12;

        /// <summary>UTF-8, NUL-padded.</summary>
        public byte[] ProfileName = new byte[NameLength];
        public int mPid;
        public string LinkName = "";
        public bool IsChoose;

        // The eight button codes (5 bytes each), as UserDefinedForm restores them.
        public byte[] LeftBtn = { 0xb0, 0, 0, 0, 0 };
        public byte[] RightBtn = { 0xb1, 0, 0, 0, 0 };
        public byte[] MiddleBtn = { 0xb2, 0, 0, 0, 0 };
        public byte[] WhileFront = { 0xb5, 0, 0, 0, 0 };
        public byte[] WhileBehind = { 0xb6, 0, 0, 0, 0 };
        public byte[] K4Btn = { 0xb3, 0, 0, 0, 0 };
        public byte[] K5Btn = { 0xb4, 0, 0, 0, 0 };
        public byte[] DPIBtn = { 0xc1, 0, 0, 0, 0 };

        // DPI: [0] of each is the value. A level holds the X and Y code; a code is DPI / 100 - 1.
        public byte[] Cur_gears = { 1 };
        public byte[] dpi_default = { 1 };
        /// <summary>The level count less one (0..4).</summary>
        public byte[] dpi_max = { 4 };
        public byte[] gears_0 = { 3, 3 };
        public byte[] gears_1 = { 7, 7 };
        public byte[] gears_2 = { 15, 15 };
        public byte[] gears_3 = { 23, 23 };
        public byte[] gears_4 = { 31, 31 };
        public byte[] gears_5 = { 39, 39 };
        /// <summary>Per level: 1 when Y has its own DPI.</summary>
        public byte[] dpi_Enable_Y = new byte[6];
        /// <summary>[0] the report-rate id (0 1000 Hz, 2 500 Hz, 8 125 Hz).</summary>
        public byte[] gears_N_Report = { 0 };
        /// <summary>[0] the pointer speed 1..10.</summary>
        public byte[] moreSpeed = { 6 };

        /// <summary>[0] the idle-off byte (ConventKeys.Calcbyte): 5 minutes, off.</summary>
        public byte[] closeLight_mode = { 5 };
        /// <summary>[0] the brightness 0..255.</summary>
        public byte[] lightValue = { 204 };
        /// <summary>Seven zones of a 12-byte light block; static red by default.</summary>
        public byte[] LightData = DefaultLight();

        private static byte[] DefaultLight()
        {
            byte[] all = new byte[LightZones * LightBlock];
            for (int zone = 0; zone < LightZones; zone++)
            {
                all[zone * LightBlock] = 3;
                all[zone * LightBlock + 1] = 100;
                all[zone * LightBlock + 3] = 0xF5;
            }
            return all;
        }

        public void setBtnData(SetMouseBtn btn, byte[] data)
        {
            byte[] target = BtnData(btn);
            if (target != null)
            {
                Array.Copy(data, target, Math.Min(data.Length, target.Length));
            }
        }

        private byte[] BtnData(SetMouseBtn btn)
        {
            switch (btn)
            {
                case SetMouseBtn.MouseLeft: return LeftBtn;
                case SetMouseBtn.MouseRight: return RightBtn;
                case SetMouseBtn.WhileMiddle: return MiddleBtn;
                case SetMouseBtn.WhileFront: return WhileFront;
                case SetMouseBtn.WhileBehind: return WhileBehind;
                case SetMouseBtn.SwitchFront: return K4Btn;
                case SetMouseBtn.SwitchBehind: return K5Btn;
                case SetMouseBtn.DPIBtn: return DPIBtn;
                default: return null;
            }
        }

        /// <summary>The X/Y codes of level 0..5.</summary>
        public byte[] Gears(int level)
        {
            switch (level)
            {
                case 0: return gears_0;
                case 1: return gears_1;
                case 2: return gears_2;
                case 3: return gears_3;
                case 4: return gears_4;
                default: return gears_5;
            }
        }

        public void setDPI(byte level, byte xCode, byte yCode)
        {
            byte[] gears = Gears(level);
            gears[0] = xCode;
            gears[1] = yCode;
        }

        public void setDefaultDPI(byte level)
        {
            dpi_default[0] = level;
        }

        /// <summary>Stores one zone's 12-byte block; type 1 is the light data.</summary>
        public void SetLightData(int type, int zone, byte[] block)
        {
            if (type == 1 && zone >= 0 && zone < LightZones)
            {
                Array.Copy(block, 0, LightData, zone * LightBlock, Math.Min(LightBlock, block.Length));
            }
        }

        public byte[] GetAllLightData()
        {
            return (byte[])LightData.Clone();
        }

        /// <summary>
        /// The profile as the mouse takes it (CommandManager.SetLocalProfile): the name, the eight
        /// button codes, the DPI block, the report rate, the pointer speed, the idle-off byte, the
        /// brightness and the light data.
        /// </summary>
        public byte[] getData()
        {
            List<byte> data = new List<byte>();
            data.AddRange(ProfileName);
            foreach (byte[] btn in new[] { LeftBtn, RightBtn, MiddleBtn, WhileFront, WhileBehind, K4Btn, K5Btn, DPIBtn })
            {
                data.AddRange(btn);
            }
            data.Add(Cur_gears[0]);
            data.Add(dpi_default[0]);
            data.Add(dpi_max[0]);
            for (int level = 0; level < 6; level++)
            {
                data.AddRange(Gears(level));
            }
            data.AddRange(dpi_Enable_Y);
            data.Add(gears_N_Report[0]);
            data.Add(moreSpeed[0]);
            data.Add(closeLight_mode[0]);
            data.Add(lightValue[0]);
            data.AddRange(LightData);
            return data.ToArray();
        }
    }
}
