/*
 * Holds the current profile's DPI, light and button settings as change-notifying properties for
 * the pages to bind, and converts a profile's raw byte arrays into them. Load is the entry point:
 * it fills the DPI values, then the button texts through LoadButtons, then the light timeout and
 * effect through LoadLight, and only after every property is set does it raise the events the
 * pages redraw on. GetbtnStr turns a button code into its display text, and HotkeyText resolves
 * hotkey codes from a stored hotkey name or from modifier bits and key usages. initMouseLight_1
 * resets a single effect to the defaults in MouseLight_1.DefValue_MLight without reading the
 * profile.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Media;
using ZalriLor.Model;

namespace ZalriLor
{
    /// <summary>
    /// Where the current profile lives: 0 on the mouse, 1 in the local store (the values of
    /// LastValue.LastProfileType).
    /// </summary>
    public enum CurProfileStatus
    {
        Onboard = 0,
        Local = 1
    }

    /// <summary>
    /// The current profile as the pages show and bind it: one object for the whole run
    /// (MainWindow.mCurProfData), filled from an Entity_MouseProfile by Load.
    /// </summary>
    public class MouseProfileData : BaseNotifyPropertyChanged
    {
        public delegate void ChangeLight_1(int num);
        public delegate void UpdateDpiUI(int level, bool show);
        public delegate void DpiLevel(int level);

        /// <summary>Raised with the light mode (1..5) of a loaded profile.</summary>
        public event ChangeLight_1 ChangeLight_1_Event;
        /// <summary>
        /// Load raises this once for each level 0..4, passing that level's Y flag.
        /// </summary>
        public event UpdateDpiUI UpdateDpiUIEvent;
        /// <summary>
        /// The Dpi_Default setter raises this on every assignment, whatever Set does with the
        /// field, so Load raises it too.
        /// </summary>
        public event DpiLevel SetDefineDpiEvent;
        /// <summary>
        /// Load raises this with Report after all properties are filled.
        /// </summary>
        public event DpiLevel SetReportEvent;
        /// <summary>
        /// Load raises this with the active level Dpi_num.
        /// </summary>
        public event DpiLevel SetGrade_NEvent;
        /// <summary>
        /// Load raises this first among its closing events, with the level count Dpi_max (1..5).
        /// </summary>
        public event DpiLevel SetGradeMax_Event;

        #region DPI
        /// <summary>
        /// dpi_Cur_X and dpi_Cur_Y copy the DPI of the active level at load time. Later changes to
        /// Dpi_x_n or Dpi_y_n do not update them.
        /// </summary>
        private int dpi_num, dpi_max, dpi_Default, preSpeed, report, dpi_Cur_X, dpi_Cur_Y;
        /// <summary>
        /// Per-level X and Y DPI, already converted by ConventKeys.dpiConverBignum from the
        /// profile's stored gear values.
        /// </summary>
        private int dpi_x_0, dpi_x_1, dpi_x_2, dpi_x_3, dpi_x_4, dpi_y_0, dpi_y_1, dpi_y_2, dpi_y_3, dpi_y_4;
        private bool isEnableY_0, isEnableY_1, isEnableY_2, isEnableY_3, isEnableY_4;

        /// <summary>The active level 0..4.</summary>
        public int Dpi_num { get { return dpi_num; } set { Set(ref dpi_num, value); } }
        /// <summary>The level count 1..5.</summary>
        public int Dpi_max { get { return dpi_max; } set { Set(ref dpi_max, value); } }
        /// <summary>The default level 0..4; the page's radios follow it.</summary>
        public int Dpi_Default { get { return dpi_Default; } set { Set(ref dpi_Default, value); SetDefineDpiEvent?.Invoke(value); } }
        /// <summary>
        /// The raw moreSpeed[0] byte of the profile, not converted.
        /// </summary>
        public int PreSpeed { get { return preSpeed; } set { Set(ref preSpeed, value); } }
        /// <summary>
        /// The raw gears_N_Report[0] byte of the profile, not converted.
        /// </summary>
        public int Report { get { return report; } set { Set(ref report, value); } }
        public int Dpi_Cur_X { get { return dpi_Cur_X; } set { Set(ref dpi_Cur_X, value); } }
        public int Dpi_Cur_Y { get { return dpi_Cur_Y; } set { Set(ref dpi_Cur_Y, value); } }
        public int Dpi_x_0 { get { return dpi_x_0; } set { Set(ref dpi_x_0, value); } }
        public int Dpi_x_1 { get { return dpi_x_1; } set { Set(ref dpi_x_1, value); } }
        public int Dpi_x_2 { get { return dpi_x_2; } set { Set(ref dpi_x_2, value); } }
        public int Dpi_x_3 { get { return dpi_x_3; } set { Set(ref dpi_x_3, value); } }
        public int Dpi_x_4 { get { return dpi_x_4; } set { Set(ref dpi_x_4, value); } }
        public int Dpi_y_0 { get { return dpi_y_0; } set { Set(ref dpi_y_0, value); } }
        public int Dpi_y_1 { get { return dpi_y_1; } set { Set(ref dpi_y_1, value); } }
        public int Dpi_y_2 { get { return dpi_y_2; } set { Set(ref dpi_y_2, value); } }
        public int Dpi_y_3 { get { return dpi_y_3; } set { Set(ref dpi_y_3, value); } }
        public int Dpi_y_4 { get { return dpi_y_4; } set { Set(ref dpi_y_4, value); } }
        public bool IsEnableY_0 { get { return isEnableY_0; } set { Set(ref isEnableY_0, value); } }
        public bool IsEnableY_1 { get { return isEnableY_1; } set { Set(ref isEnableY_1, value); } }
        public bool IsEnableY_2 { get { return isEnableY_2; } set { Set(ref isEnableY_2, value); } }
        public bool IsEnableY_3 { get { return isEnableY_3; } set { Set(ref isEnableY_3, value); } }
        public bool IsEnableY_4 { get { return isEnableY_4; } set { Set(ref isEnableY_4, value); } }

        /// <summary>Whether Y has its own DPI at level 0..4.</summary>
        public bool IsEnableY(int level)
        {
            // Levels 0..3 map to their own flag. Every other value, including negatives and
            // anything above 4, falls to default and returns level 4's flag.
            switch (level)
            {
                case 0: return IsEnableY_0;
                case 1: return IsEnableY_1;
                case 2: return IsEnableY_2;
                case 3: return IsEnableY_3;
                default: return IsEnableY_4;
            }
        }
        #endregion

        #region Light
        /// <summary>
        /// These defaults stay in place until Load or initMouseLight_1 replaces them. lightLevel is
        /// set by neither of those methods.
        /// </summary>
        private int lightType = 1003, lightValue = 204, lightLevel, minutesClose = 5;
        private bool isDelayLight, static_IsUseRandom, breathe_IsDoubleCol = true, breathe_IsUseRandom;
        private bool reaction_IsUseRandom, reaction_IsDoubleCol = true, waveIsLeft, waveIsRight = true;
        private int breatheSpeed = 20, reactionSpeed = 20, colorfulSpeed = 20, waveSpeed = 20, waveType;
        /// <summary>
        /// Each field calls Red() for its own brush, so no two colour properties share one brush
        /// instance.
        /// </summary>
        private SolidColorBrush staticColor = Red(), breatheColor1 = Red(), breatheColor2 = Red();
        private SolidColorBrush reactionColor1 = Red(), reactionColor2 = Red();

        private static SolidColorBrush Red()
        {
            return new SolidColorBrush(Color.FromArgb(0xff, 0xf5, 0, 0));
        }

        /// <summary>1000 PolyChrome, 1001 wave, 1002 breathe, 1003 static, 1004 colour cycle, 1005 reaction.</summary>
        public int LightType { get { return lightType; } set { Set(ref lightType, value); } }
        public int LightValue { get { return lightValue; } set { Set(ref lightValue, value); } }
        public int LightLevel { get { return lightLevel; } set { Set(ref lightLevel, value); } }
        /// <summary>
        /// Load fills this from the low seven bits of closeLight_mode, so it ranges from 0 to 127.
        /// </summary>
        public int MinutesClose { get { return minutesClose; } set { Set(ref minutesClose, value); } }
        /// <summary>
        /// Load fills this from bit 7 of closeLight_mode.
        /// </summary>
        public bool IsDelayLight { get { return isDelayLight; } set { Set(ref isDelayLight, value); } }
        public SolidColorBrush StaticColor { get { return staticColor; } set { Set(ref staticColor, value); } }
        public bool Static_IsUseRandom { get { return static_IsUseRandom; } set { Set(ref static_IsUseRandom, value); } }
        public SolidColorBrush BreatheColor1 { get { return breatheColor1; } set { Set(ref breatheColor1, value); } }
        public SolidColorBrush BreatheColor2 { get { return breatheColor2; } set { Set(ref breatheColor2, value); } }
        public bool Breathe_IsDoubleCol { get { return breathe_IsDoubleCol; } set { Set(ref breathe_IsDoubleCol, value); } }
        public bool Breathe_IsUseRandom { get { return breathe_IsUseRandom; } set { Set(ref breathe_IsUseRandom, value); } }
        public int BreatheSpeed { get { return breatheSpeed; } set { Set(ref breatheSpeed, value); } }
        public SolidColorBrush ReactionColor1 { get { return reactionColor1; } set { Set(ref reactionColor1, value); } }
        public SolidColorBrush ReactionColor2 { get { return reactionColor2; } set { Set(ref reactionColor2, value); } }
        public bool Reaction_IsUseRandom { get { return reaction_IsUseRandom; } set { Set(ref reaction_IsUseRandom, value); } }
        public bool Reaction_IsDoubleCol { get { return reaction_IsDoubleCol; } set { Set(ref reaction_IsDoubleCol, value); } }
        public int ReactionSpeed { get { return reactionSpeed; } set { Set(ref reactionSpeed, value); } }
        public int ColorfulSpeed { get { return colorfulSpeed; } set { Set(ref colorfulSpeed, value); } }
        public bool WaveIsLeft { get { return waveIsLeft; } set { Set(ref waveIsLeft, value); } }
        public bool WaveIsRight { get { return waveIsRight; } set { Set(ref waveIsRight, value); } }
        public int WaveSpeed { get { return waveSpeed; } set { Set(ref waveSpeed, value); } }
        public int WaveType { get { return waveType; } set { Set(ref waveType, value); } }

        /// <summary>
        /// Resets the settings of one effect (its LightType code) to the default light settings.
        /// </summary>
        public void initMouseLight_1(int type)
        {
            // Only the effect named by type is reset. Any other code, including 1000 (PolyChrome),
            // leaves every property unchanged.
            DefaultValue_MouseLight d = MouseLight_1.DefValue_MLight;
            switch (type)
            {
                case 1001:
                    // WaveIsLeft is set as the opposite of WaveIsRight, so exactly one direction
                    // is on, the same pairing LoadLight uses.
                    WaveSpeed = d.WaveSpeed; WaveType = d.WaveType; WaveIsRight = d.WaveIsRight; WaveIsLeft = !d.WaveIsRight;
                    break;
                case 1002:
                    // The double-colour and random flags are fixed here. Only the speed and the
                    // two colours come from the defaults.
                    BreatheSpeed = d.BreatheSpeed; Breathe_IsDoubleCol = true; Breathe_IsUseRandom = false;
                    BreatheColor1 = Brush(d.BreatheColor1); BreatheColor2 = Brush(d.BreatheColor2);
                    break;
                case 1003:
                    StaticColor = Brush(d.StaticColor); Static_IsUseRandom = false;
                    break;
                case 1004:
                    ColorfulSpeed = d.ColorfulSpeed;
                    break;
                case 1005:
                    ReactionSpeed = d.ReactionSpeed; Reaction_IsDoubleCol = true; Reaction_IsUseRandom = false;
                    ReactionColor1 = Brush(d.ReactionColor1); ReactionColor2 = Brush(d.ReactionColor2);
                    break;
            }
        }

        private static SolidColorBrush Brush(string color)
        {
            // ColorConverter.ConvertFromString throws on a string it cannot parse, so each default
            // colour must be valid colour text.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }
        #endregion

        #region Buttons
        /// <summary>
        /// Display texts of the eight buttons. Only LoadButtons sets them, from GetbtnStr.
        /// </summary>
        private string str_LeftBtn, str_RightBtn, str_MimdleBtn, str_WhlFrontBtn, str_WhlBehiBtn, str_CFrontBtn, str_CBehindBtn, str_DefindBtn;

        public string Str_LeftBtn { get { return str_LeftBtn; } set { Set(ref str_LeftBtn, value); } }
        public string Str_RightBtn { get { return str_RightBtn; } set { Set(ref str_RightBtn, value); } }
        public string Str_MimdleBtn { get { return str_MimdleBtn; } set { Set(ref str_MimdleBtn, value); } }
        public string Str_WhlFrontBtn { get { return str_WhlFrontBtn; } set { Set(ref str_WhlFrontBtn, value); } }
        public string Str_WhlBehiBtn { get { return str_WhlBehiBtn; } set { Set(ref str_WhlBehiBtn, value); } }
        public string Str_CFrontBtn { get { return str_CFrontBtn; } set { Set(ref str_CFrontBtn, value); } }
        public string Str_CBehindBtn { get { return str_CBehindBtn; } set { Set(ref str_CBehindBtn, value); } }
        public string Str_DefindBtn { get { return str_DefindBtn; } set { Set(ref str_DefindBtn, value); } }

        /// <summary>
        /// The display text of a 5-byte button code.
        /// </summary>
        public static string GetbtnStr(byte[] code)
        {
            // Only code[0] selects the function, and an unknown first byte gives an empty string.
            // The 0xc7, 0xf2 and 0xfd cases read further bytes, so a hotkey code must have at
            // least five bytes.
            switch (code[0])
            {
                case 0xb0: return "左键";
                case 0xb1: return "右键";
                case 0xb2: return "中键";
                case 0xb3: return "前进";
                case 0xb4: return "后退";
                case 0xb5: return "滚轮向上";
                case 0xb6: return "滚轮向下";
                case 0xb7: return "滚轮向左";
                case 0xb8: return "滚轮向右";
                case 0xb9: return "双击";
                case 0xc1: return "DPI循环";
                case 0xc4: return "DPI+";
                case 0xc5: return "DPI-";
                case 0xcd: return "默认DPI";
                case 0xce: return "放大";
                case 0xcf: return "缩小";
                case 0x90: return "音量+";
                case 0x91: return "音量-";
                case 0x92: return "静音";
                case 0x93: return "播放/暂停";
                case 0x94: return "停止";
                case 0x95: return "上一曲";
                case 0x96: return "下一曲";
                case 0xa0: return "媒体播放器";
                case 0xa3: return "浏览器";
                case 0xa4: return "计算器";
                // Shows text only when code[1] is 2. Any other sub-code gives an empty string.
                case 0xc7: return code[1] == 2 ? "启动程序" : "";
                // code[1] is the macro id that MacroManage.GetMarcoName looks up.
                case 0xf2: return "宏:" + MacroManage.GetMarcoName(code[1]);
                case 0xfd: return HotkeyText(code);
                default: return "";
            }
        }

        /// <summary>
        /// A stored combination shows its name; a built-in one its modifiers and keys.
        /// </summary>
        private static string HotkeyText(byte[] code)
        {
            // A nonzero code[4] is the id of a stored hotkey. Its HotkeyName is used only when the
            // lookup returns a row; otherwise the text is built from the code bytes below.
            if (code[4] != 0)
            {
                DataTable info = HotkeyManage.GetHotkeyIdInfo(code[4]);
                if (info.Rows.Count > 0)
                {
                    return info.Rows[0]["HotkeyName"].ToString();
                }
            }
            StringBuilder text = new StringBuilder();
            string[] modifiers = { "Ctrl", "Shift", "Alt", "Win" };
            for (int i = 0; i < modifiers.Length; i++)
            {
                // Bit i of code[1] selects modifiers[i]. For example, 0x05 sets bits 0 and 2 and
                // appends "Ctrl + Alt + ".
                if ((code[1] & (1 << i)) != 0)
                {
                    text.Append(modifiers[i]).Append(" + ");
                }
            }
            ConventKeys keys = new ConventKeys();
            // code[2] and code[3] are key usages. A zero usage is skipped, and each other usage
            // goes through ConventKeys.Dekey and is shown by its System.Windows.Forms.Keys name.
            foreach (byte usage in new[] { code[2], code[3] })
            {
                if (usage != 0)
                {
                    text.Append(((System.Windows.Forms.Keys)keys.Dekey(usage)).ToString()).Append(" + ");
                }
            }
            // Every appended part ends in " + ", so the last three characters are cut off. For
            // example, "Ctrl + <key> + " becomes "Ctrl + <key>", and nothing appended gives "".
            return text.Length > 3 ? text.ToString(0, text.Length - 3) : "";
        }
        #endregion

        /// <summary>
        /// Fills everything from a profile and raises the events the pages redraw on; called on
        /// the UI thread.
        /// </summary>
        public void Load(Entity_MouseProfile profile)
        {
            // Each gears_n array holds the X value at [0] and the Y value at [1].
            Dpi_x_0 = ConventKeys.dpiConverBignum(profile.gears_0[0]); Dpi_y_0 = ConventKeys.dpiConverBignum(profile.gears_0[1]);
            Dpi_x_1 = ConventKeys.dpiConverBignum(profile.gears_1[0]); Dpi_y_1 = ConventKeys.dpiConverBignum(profile.gears_1[1]);
            Dpi_x_2 = ConventKeys.dpiConverBignum(profile.gears_2[0]); Dpi_y_2 = ConventKeys.dpiConverBignum(profile.gears_2[1]);
            Dpi_x_3 = ConventKeys.dpiConverBignum(profile.gears_3[0]); Dpi_y_3 = ConventKeys.dpiConverBignum(profile.gears_3[1]);
            Dpi_x_4 = ConventKeys.dpiConverBignum(profile.gears_4[0]); Dpi_y_4 = ConventKeys.dpiConverBignum(profile.gears_4[1]);
            // Any nonzero byte counts as Y being enabled for that level.
            IsEnableY_0 = profile.dpi_Enable_Y[0] != 0;
            IsEnableY_1 = profile.dpi_Enable_Y[1] != 0;
            IsEnableY_2 = profile.dpi_Enable_Y[2] != 0;
            IsEnableY_3 = profile.dpi_Enable_Y[3] != 0;
            IsEnableY_4 = profile.dpi_Enable_Y[4] != 0;
            // The profile stores the last level index, so a stored 4 gives 5 levels.
            Dpi_max = profile.dpi_max[0] + 1;
            // This assignment raises SetDefineDpiEvent right away, before the remaining properties
            // are filled.
            Dpi_Default = profile.dpi_default[0];
            Dpi_num = profile.Cur_gears[0];
            // Gears(Dpi_num) is read after Dpi_num is set, so the current X and Y come from the
            // level just loaded.
            Dpi_Cur_X = ConventKeys.dpiConverBignum(profile.Gears(Dpi_num)[0]);
            Dpi_Cur_Y = ConventKeys.dpiConverBignum(profile.Gears(Dpi_num)[1]);
            PreSpeed = profile.moreSpeed[0];
            Report = profile.gears_N_Report[0];

            LoadButtons(profile);

            // closeLight_mode packs the delay flag in bit 7 and the minutes in bits 0-6. For
            // example, 0x85 gives delay on and 5 minutes.
            IsDelayLight = (profile.closeLight_mode[0] & 0x80) != 0;
            MinutesClose = profile.closeLight_mode[0] & 0x7F;
            LightValue = profile.lightValue[0];
            // LoadLight sets LightType, which the ChangeLight_1_Event check below reads, so it
            // must run before that check.
            LoadLight(profile.LightData);

            // The events come last so that their handlers see a fully loaded profile.
            SetGradeMax_Event?.Invoke(Dpi_max);
            for (int level = 0; level < 5; level++)
            {
                UpdateDpiUIEvent?.Invoke(level, IsEnableY(level));
            }
            SetGrade_NEvent?.Invoke(Dpi_num);
            SetReportEvent?.Invoke(Report);
            // PolyChrome (1000) gives 0 and raises nothing. A single effect gives its mode 1..5.
            int mode = LightType - 1000;
            if (mode > 0)
            {
                ChangeLight_1_Event?.Invoke(mode);
            }
        }

        /// <summary>The display texts of the profile's eight button codes.</summary>
        public void LoadButtons(Entity_MouseProfile profile)
        {
            Str_LeftBtn = GetbtnStr(profile.LeftBtn);
            Str_RightBtn = GetbtnStr(profile.RightBtn);
            Str_MimdleBtn = GetbtnStr(profile.MiddleBtn);
            Str_WhlFrontBtn = GetbtnStr(profile.WhileFront);
            Str_WhlBehiBtn = GetbtnStr(profile.WhileBehind);
            Str_CFrontBtn = GetbtnStr(profile.K4Btn);
            Str_CBehindBtn = GetbtnStr(profile.K5Btn);
            Str_DefindBtn = GetbtnStr(profile.DPIBtn);
        }

        /// <summary>
        /// One effect in every zone is that effect (its 12-byte layout as MouseLight_1 builds it);
        /// zones that differ are a PolyChrome setting.
        /// </summary>
        private void LoadLight(byte[] light)
        {
            // The first 12 bytes are zone 0's effect, so light must hold at least 12 bytes or
            // Array.Copy throws. Each later byte is compared with the byte at the same position in
            // that first block (i % 12).
            byte[] b = new byte[12];
            Array.Copy(light, b, 12);
            for (int i = 12; i < light.Length; i++)
            {
                // One mismatch marks the setting as PolyChrome and returns without touching any
                // effect property. For example, 84 bytes made of seven identical blocks count as a
                // single effect.
                if (light[i] != b[i % 12])
                {
                    LightType = 1000;
                    return;
                }
            }
            // b[0] is the mode code. LightType becomes 1000 + b[0] even when the code is outside
            // 1..5, in which case no effect property changes.
            LightType = 1000 + b[0];
            switch (b[0])
            {
                case 1:
                    // A b[5] of 0 means left, and any other value means right.
                    WaveSpeed = b[3]; WaveType = b[4]; WaveIsLeft = b[5] == 0; WaveIsRight = b[5] != 0;
                    break;
                case 2:
                    // Double colour means b[4] == 3. The colours are RGB at b[6..8] and b[9..11],
                    // fully opaque through FromRgb.
                    Breathe_IsUseRandom = b[2] != 0; BreatheSpeed = b[3]; Breathe_IsDoubleCol = b[4] == 3;
                    BreatheColor1 = new SolidColorBrush(Color.FromRgb(b[6], b[7], b[8]));
                    BreatheColor2 = new SolidColorBrush(Color.FromRgb(b[9], b[10], b[11]));
                    break;
                case 3:
                    Static_IsUseRandom = b[2] != 0;
                    // The static colour is RGB at b[3..5].
                    StaticColor = new SolidColorBrush(Color.FromRgb(b[3], b[4], b[5]));
                    break;
                case 4:
                    ColorfulSpeed = b[3];
                    break;
                case 5:
                    // Here the double-colour flag sits at b[10], after the two colours at b[4..6]
                    // and b[7..9], which is a different layout from breathe.
                    Reaction_IsUseRandom = b[2] != 0; ReactionSpeed = b[3]; Reaction_IsDoubleCol = b[10] != 0;
                    ReactionColor1 = new SolidColorBrush(Color.FromRgb(b[4], b[5], b[6]));
                    ReactionColor2 = new SolidColorBrush(Color.FromRgb(b[7], b[8], b[9]));
                    break;
            }
        }
    }
}
