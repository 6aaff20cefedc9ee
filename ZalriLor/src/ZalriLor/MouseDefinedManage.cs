/*
 * Translates key identifiers into one-byte key codes and a modifier flag byte for key bindings.
 * getKeyName turns an internal numeric key code into a display label. getNormalData(string) turns
 * such a label into a key byte, and getModifyData turns the Shift, Alt and Ctrl words in a hotkey
 * string into flags. The overload taking a dictionary skips the label and maps the internal code
 * straight to a key byte, agreeing with the label path for most keys. Inputs with no case yield
 * 0x00 or an empty label rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLor
{
    public class MouseDefinedManage
    {
        /// <summary>
        /// Matches the label exactly and case-sensitively. A label with no case, such as "Pause",
        /// "Shift", a lowercase "a" or null, reaches default and yields 0x00.
        /// </summary>
        public static byte getNormalData(string str)
        {
            byte normalData = 0x00;
            switch (str)
            {
                // The control keys are not in code order: Enter 0x28, Esc 0x29, Back 0x2A, Tab
                // 0x2B, Space 0x2C, with Caps at 0x39 and Apps at 0x65.
                case "Esc":
                    normalData = 0x29;
                    break;
                case "Caps":
                    normalData = 0x39;
                    break;
                case "Back":
                    normalData = 0x2A;
                    break;
                case "Enter":
                    normalData = 0x28;
                    break;
                case "Apps":
                    normalData = 0x65;
                    break;
                case "Tab":
                    normalData = 0x2B;
                    break;
                case "Space":
                    normalData = 0x2C;
                    break;
                // F1 to F12 take consecutive codes 0x3A to 0x45, so Fn gives 0x39 + n; "F5" gives
                // 0x3E.
                case "F1":
                    normalData = 0x3A;
                    break;
                case "F2":
                    normalData = 0x3B;
                    break;
                case "F3":
                    normalData = 0x3C;
                    break;
                case "F4":
                    normalData = 0x3D;
                    break;
                case "F5":
                    normalData = 0x3E;
                    break;
                case "F6":
                    normalData = 0x3F;
                    break;
                case "F7":
                    normalData = 0x40;
                    break;
                case "F8":
                    normalData = 0x41;
                    break;
                case "F9":
                    normalData = 0x42;
                    break;
                case "F10":
                    normalData = 0x43;
                    break;
                case "F11":
                    normalData = 0x44;
                    break;
                case "F12":
                    normalData = 0x45;
                    break;
                //Keyboard !!
                case "`":
                    normalData = 0x35;
                    break;
                // Digits are not in numeric order. "1" to "9" take 0x1E to 0x26, and "0" follows
                // them at 0x27.
                case "0":
                    normalData = 0x27;
                    break;
                case "1":
                    normalData = 0x1E;
                    break;
                case "2":
                    normalData = 0x1F;
                    break;
                case "3":
                    normalData = 0x20;
                    break;
                case "4":
                    normalData = 0x21;
                    break;
                case "5":
                    normalData = 0x22;
                    break;
                case "6":
                    normalData = 0x23;
                    break;
                case "7":
                    normalData = 0x24;
                    break;
                case "8":
                    normalData = 0x25;
                    break;
                case "9":
                    normalData = 0x26;
                    break;
                case "-":
                    normalData = 0x2D;
                    break;
                case "=":
                    normalData = 0x2E;
                    break;
                // Letters run consecutively from 0x04 for "A" to 0x1D for "Z", so a letter gives
                // 0x04 plus its zero-based alphabet position. "G" gives 0x04 + 6 = 0x0A. Only
                // uppercase labels match.
                case "A":
                    normalData = 0x04;
                    break;
                case "B":
                    normalData = 0x05;
                    break;
                case "C":
                    normalData = 0x06;
                    break;
                case "D":
                    normalData = 0x07;
                    break;
                case "E":
                    normalData = 0x08;
                    break;
                case "F":
                    normalData = 0x09;
                    break;
                case "G":
                    normalData = 0x0A;
                    break;
                case "H":
                    normalData = 0x0B;
                    break;
                case "I":
                    normalData = 0x0C;
                    break;
                case "J":
                    normalData = 0x0D;
                    break;
                case "K":
                    normalData = 0x0E;
                    break;
                case "L":
                    normalData = 0x0F;
                    break;
                case "M":
                    normalData = 0x10;
                    break;
                case "N":
                    normalData = 0x11;
                    break;
                case "O":
                    normalData = 0x12;
                    break;
                case "P":
                    normalData = 0x13;
                    break;
                case "Q":
                    normalData = 0x14;
                    break;
                case "R":
                    normalData = 0x15;
                    break;
                case "S":
                    normalData = 0x16;
                    break;
                case "T":
                    normalData = 0x17;
                    break;
                case "U":
                    normalData = 0x18;
                    break;
                case "V":
                    normalData = 0x19;
                    break;
                case "W":
                    normalData = 0x1A;
                    break;
                case "X":
                    normalData = 0x1B;
                    break;
                case "Y":
                    normalData = 0x1C;
                    break;
                case "Z":
                    normalData = 0x1D;
                    break;
                // The bracket and backslash run 0x2F to 0x31. ";" continues at 0x33, so no label
                // here yields 0x32.
                case "[":
                    normalData = 0x2F;
                    break;
                case "]":
                    normalData = 0x30;
                    break;
                case @"\":
                    normalData = 0x31;
                    break;
                case ";":
                    normalData = 0x33;
                    break;
                case "'":
                    normalData = 0x34;
                    break;
                case ",":
                    normalData = 0x36;
                    break;
                case ".":
                    normalData = 0x37;
                    break;
                case "/":
                    normalData = 0x38;
                    break;
                //Special Key !!
                case "Scroll Lock":
                    // Scroll Lock is 0x47 and Insert to Page Down run 0x49 to 0x4E. No label here
                    // yields 0x48; the dictionary overload gives it for the code getKeyName calls
                    // Pause.
                    normalData = 0x47;
                    break;
                case "Insert":
                    normalData = 0x49;
                    break;
                case "Home":
                    normalData = 0x4A;
                    break;
                case "Page Up":
                    normalData = 0x4B;
                    break;
                case "Delete":
                    normalData = 0x4C;
                    break;
                case "End":
                    normalData = 0x4D;
                    break;
                case "Page Down":
                    normalData = 0x4E;
                    break;
                // The arrow codes are Right 0x4F, Left 0x50, Down 0x51 and Up 0x52, so these cases
                // are not listed in code order.
                case "Up":
                    normalData = 0x52;
                    break;
                case "Left":
                    normalData = 0x50;
                    break;
                case "Down":
                    normalData = 0x51;
                    break;
                case "Right":
                    normalData = 0x4F;
                    break;
                //Num !!
                case "Num *":
                    // "Num *", "Num -" and "Num +" take 0x55 to 0x57. No label here yields 0x54,
                    // which only the dictionary overload returns.
                    normalData = 0x55;
                    break;
                case "Num -":
                    normalData = 0x56;
                    break;
                case "Num +":
                    normalData = 0x57;
                    break;
                case "Num Del":
                    normalData = 0x63;
                    break;
                case "Num 0":
                    normalData = 0x62;
                    break;
                // "Num 1" to "Num 9" take 0x59 to 0x61, then "Num 0" at 0x62 and "Num Del" at
                // 0x63. Like the top-row digits, zero comes after nine.
                case "Num 1":
                    normalData = 0x59;
                    break;
                case "Num 2":
                    normalData = 0x5A;
                    break;
                case "Num 3":
                    normalData = 0x5B;
                    break;
                case "Num 4":
                    normalData = 0x5C;
                    break;
                case "Num 5":
                    normalData = 0x5D;
                    break;
                case "Num 6":
                    normalData = 0x5E;
                    break;
                case "Num 7":
                    normalData = 0x5F;
                    break;
                case "Num 8":
                    normalData = 0x60;
                    break;
                case "Num 9":
                    normalData = 0x61;
                    break;
                // Unknown labels, the empty label from getKeyName and a null label all end here as
                // 0x00.
                default:
                    normalData = 0x00;
                    break;
            }
            return normalData;
        }
        /// <summary>
        /// Builds a flag byte from substrings of hotkeyStr: Ctrl adds 0x01, Shift adds 0x02 and Alt
        /// adds 0x04. Each flag is added at most once and each is a distinct bit, so the sum equals
        /// their bitwise OR and never exceeds 0x07. "Ctrl+Shift+A" gives 0x03. Contains is ordinal
        /// and case-sensitive, so "ctrl" adds nothing, and a null hotkeyStr throws
        /// NullReferenceException.
        /// </summary>
        public static byte getModifyData(string hotkeyStr)
        {
            byte modifyData = 0x00;
            if (hotkeyStr.Contains("Shift"))
            {
                modifyData += 0x02;
            }
            if (hotkeyStr.Contains("Alt"))
            {
                modifyData += 0x04;
            }
            if (hotkeyStr.Contains("Ctrl"))
            {
                modifyData += 0x01;
            }
            return modifyData;
        }


        /// <summary>
        /// Returns the key byte for an internal key code held as a key of mNormal; hotkeyStr only
        /// decides whether the lookup runs. An empty string, or one containing "无", returns 0
        /// without reading the dictionary, and a null hotkeyStr throws on Length.
        /// </summary>
        public static byte getNormalData(string hotkeyStr, Dictionary<int, string> mNormal)
        {
            byte normalData = 0;
            int key = -1;
            if (hotkeyStr.Length > 0 && !hotkeyStr.Contains("无"))
            {
                // Only the last key the enumeration yields survives the loop, and the values are
                // never read. With several entries, all but that last one are ignored. An empty
                // dictionary leaves key at -1, which reaches default and gives 0.
                foreach (int k in mNormal.Keys)
                {
                    key = k;
                }
                // Each case gives the byte that getNormalData(string) returns for the label
                // getKeyName assigns to the same code. So 0x2C, which getKeyName labels "A",
                // yields 0x04 along either path.
                switch (key)
                {
                    // 0x12 is the code getKeyName writes in decimal as 18, Space. Esc, Tab, Caps,
                    // Back, Enter and Apps are its other decimal codes.
                    case 0x12:
                        normalData = 0x2C;
                        break;
                    case 13:
                        normalData = 0x29;
                        break;
                    case 3:
                        normalData = 0x2B;
                        break;
                    case 8:
                        normalData = 0x39;
                        break;
                    case 2:
                        normalData = 0x2A;
                        break;
                    case 6:
                        normalData = 0x28;
                        break;
                    case 72:
                        normalData = 0x65;
                        break;
                    // Internal F-key codes 0x5A to 0x65 map to 0x3A to 0x45, an offset of -0x20.
                    // 0x5E, labelled F5, gives 0x3E.
                    case 0x5A:
                        normalData = 0x3A;
                        break;
                    case 0x5B:
                        normalData = 0x3B;
                        break;
                    case 0x5C:
                        normalData = 0x3C;
                        break;
                    case 0x5D:
                        normalData = 0x3D;
                        break;
                    case 0x5E:
                        normalData = 0x3E;
                        break;
                    case 0x5F:
                        normalData = 0x3F;
                        break;
                    case 0x60:
                        normalData = 0x40;
                        break;
                    case 0x61:
                        normalData = 0x41;
                        break;
                    case 0x62:
                        normalData = 0x42;
                        break;
                    case 0x63:
                        normalData = 0x43;
                        break;
                    case 0x64:
                        normalData = 0x44;
                        break;
                    case 0x65:
                        normalData = 0x45;
                        break;
                    // The internal punctuation codes 0x8C to 0x98 sit apart from the letter and
                    // digit runs, so each is mapped on its own. 0x92, labelled with the backtick,
                    // gives 0x35.
                    case 0x92:
                        normalData = 0x35;
                        break;
                    // The internal digit codes 0x22 ("0") to 0x2B ("9") are in numeric order, but
                    // the output puts zero last. 0x23 to 0x2B give 0x1E to 0x26 (code - 5), and
                    // 0x22 gives 0x27.
                    case 0x22:
                        normalData = 0x27;
                        break;
                    case 0x23:
                        normalData = 0x1E;
                        break;
                    case 0x24:
                        normalData = 0x1F;
                        break;
                    case 0x25:
                        normalData = 0x20;
                        break;
                    case 0x26:
                        normalData = 0x21;
                        break;
                    case 0x27:
                        normalData = 0x22;
                        break;
                    case 0x28:
                        normalData = 0x23;
                        break;
                    case 0x29:
                        normalData = 0x24;
                        break;
                    case 0x2A:
                        normalData = 0x25;
                        break;
                    case 0x2B:
                        normalData = 0x26;
                        break;
                    case 0x8F:
                        normalData = 0x2D;
                        break;
                    case 0x8D:
                        normalData = 0x2E;
                        break;
                    // The internal letter codes 0x2C to 0x45 map to 0x04 to 0x1D, code - 0x28.
                    // 0x32, labelled "G", gives 0x0A.
                    case 0x2C:
                        normalData = 0x04;
                        break;
                    case 0x2D:
                        normalData = 0x05;
                        break;
                    case 0x2E:
                        normalData = 0x06;
                        break;
                    case 0x2F:
                        normalData = 0x07;
                        break;
                    case 0x30:
                        normalData = 0x08;
                        break;
                    case 0x31:
                        normalData = 0x09;
                        break;
                    case 0x32:
                        normalData = 0x0A;
                        break;
                    case 0x33:
                        normalData = 0x0B;
                        break;
                    case 0x34:
                        normalData = 0x0C;
                        break;
                    case 0x35:
                        normalData = 0x0D;
                        break;
                    case 0x36:
                        normalData = 0x0E;
                        break;
                    case 0x37:
                        normalData = 0x0F;
                        break;
                    case 0x38:
                        normalData = 0x10;
                        break;
                    case 0x39:
                        normalData = 0x11;
                        break;
                    case 0x3A:
                        normalData = 0x12;
                        break;
                    case 0x3B:
                        normalData = 0x13;
                        break;
                    case 0x3C:
                        normalData = 0x14;
                        break;
                    case 0x3D:
                        normalData = 0x15;
                        break;
                    case 0x3E:
                        normalData = 0x16;
                        break;
                    case 0x3F:
                        normalData = 0x17;
                        break;
                    case 0x40:
                        normalData = 0x18;
                        break;
                    case 0x41:
                        normalData = 0x19;
                        break;
                    case 0x42:
                        normalData = 0x1A;
                        break;
                    case 0x43:
                        normalData = 0x1B;
                        break;
                    case 0x44:
                        normalData = 0x1C;
                        break;
                    case 0x45:
                        normalData = 0x1D;
                        break;
                    case 0x95:
                        normalData = 0x2F;
                        break;
                    case 0x97:
                        normalData = 0x30;
                        break;
                    case 0x96:
                        normalData = 0x31;
                        break;
                    case 0x8C:
                        normalData = 0x33;
                        break;
                    case 0x98:
                        normalData = 0x34;
                        break;
                    case 0x8E:
                        normalData = 0x36;
                        break;
                    case 0x90:
                        normalData = 0x37;
                        break;
                    case 0x91:
                        normalData = 0x38;
                        break;
                    // 0x07, which getKeyName labels "Pause", yields 0x48 only through this
                    // overload. The string overload has no Pause case and returns 0 for that
                    // label.
                    case 0x07:
                        normalData = 0x48;
                        break;
                    case 0x73:
                        normalData = 0x47;
                        break;
                    case 0x1F:
                        normalData = 0x49;
                        break;
                    case 0x16:
                        normalData = 0x4A;
                        break;
                    case 0x13:
                        normalData = 0x4B;
                        break;
                    case 0x20:
                        normalData = 0x4C;
                        break;
                    case 0x15:
                        normalData = 0x4D;
                        break;
                    case 0x14:
                        normalData = 0x4E;
                        break;
                    // The internal arrow codes run Left 0x17, Up 0x18, Right 0x19, Down 0x1A.
                    // Their outputs, 0x50, 0x52, 0x4F and 0x51, follow a different order.
                    case 0x18:
                        normalData = 0x52;
                        break;
                    case 0x17:
                        normalData = 0x50;
                        break;
                    case 0x1A:
                        normalData = 0x51;
                        break;
                    case 0x19:
                        normalData = 0x4F;
                        break;
                    // 0x59 is the only code that yields 0x54.
                    case 0x59:
                        normalData = 0x54;
                        break;
                    case 0x54:
                        normalData = 0x55;
                        break;
                    case 0x57:
                        normalData = 0x56;
                        break;
                    case 0x55:
                        normalData = 0x57;
                        break;
                    case 0x58:
                        normalData = 0x63;
                        break;
                    // The internal Num codes 0x4A ("Num 0") to 0x53 ("Num 9") are in numeric
                    // order. 0x4B to 0x53 map to 0x59 to 0x61 (code + 0x0E), and 0x4A maps to
                    // 0x62.
                    case 0x4A:
                        normalData = 0x62;
                        break;
                    case 0x4B:
                        normalData = 0x59;
                        break;
                    case 0x4C:
                        normalData = 0x5A;
                        break;
                    case 0x4D:
                        normalData = 0x5B;
                        break;
                    case 0x4E:
                        normalData = 0x5C;
                        break;
                    case 0x4F:
                        normalData = 0x5D;
                        break;
                    case 0x50:
                        normalData = 0x5E;
                        break;
                    case 0x51:
                        normalData = 0x5F;
                        break;
                    case 0x52:
                        normalData = 0x60;
                        break;
                    case 0x53:
                        normalData = 0x61;
                        break;
                    // Codes with no case give 0, including the modifier codes 0x74 to 0x79.
                    // Modifiers are turned into flags by getModifyData, not here.
                    default:
                        normalData = 0x00;
                        break;
                }
            }
            return normalData;
        }

        /// <summary>
        /// Returns the display label for an internal key code, or an empty string for an unknown
        /// code such as -1. The labels are the strings that getNormalData(string) switches on and
        /// that getModifyData searches for, so a label made here can be passed back to them.
        /// </summary>
        public static string getKeyName(int KeyNum)
        {
            string KeyName = "";
            switch (KeyNum)
            {
                case 13:
                    KeyName = "Esc";
                    break;
                case 3:
                    KeyName = "Tab";
                    break;
                case 8:
                    KeyName = "Caps";
                    break;
                case 2:
                    KeyName = "Back";
                    break;
                case 6:
                    KeyName = "Enter";
                    break;
                case 18:
                    KeyName = "Space";
                    break;
                case 72:
                    KeyName = "Apps";
                    break;
                // F1 to F12 are internal codes 0x5A to 0x65, in order.
                case 0x5A:
                    KeyName = "F1";
                    break;
                case 0x5B:
                    KeyName = "F2";
                    break;
                case 0x5C:
                    KeyName = "F3";
                    break;
                case 0x5D:
                    KeyName = "F4";
                    break;
                case 0x5E:
                    KeyName = "F5";
                    break;
                case 0x5F:
                    KeyName = "F6";
                    break;
                case 0x60:
                    KeyName = "F7";
                    break;
                case 0x61:
                    KeyName = "F8";
                    break;
                case 0x62:
                    KeyName = "F9";
                    break;
                case 0x63:
                    KeyName = "F10";
                    break;
                case 0x64:
                    KeyName = "F11";
                    break;
                case 0x65:
                    KeyName = "F12";
                    break;
                //Keyboard !!
                case 0x92:
                    // Punctuation codes fall between 0x8C and 0x98 but are not in keyboard order:
                    // "-" is 0x8F and "=" is 0x8D.
                    KeyName = "`";
                    break;
                // The internal digit codes 0x22 to 0x2B run "0" to "9" in order. The letters
                // continue at 0x2C ("A") through 0x45 ("Z").
                case 0x22:
                    KeyName = "0";
                    break;
                case 0x23:
                    KeyName = "1";
                    break;
                case 0x24:
                    KeyName = "2";
                    break;
                case 0x25:
                    KeyName = "3";
                    break;
                case 0x26:
                    KeyName = "4";
                    break;
                case 0x27:
                    KeyName = "5";
                    break;
                case 0x28:
                    KeyName = "6";
                    break;
                case 0x29:
                    KeyName = "7";
                    break;
                case 0x2A:
                    KeyName = "8";
                    break;
                case 0x2B:
                    KeyName = "9";
                    break;
                case 0x8F:
                    KeyName = "-";
                    break;
                case 0x8D:
                    KeyName = "=";
                    break;
                case 0x2C:
                    KeyName = "A";
                    break;
                case 0x2D:
                    KeyName = "B";
                    break;
                case 0x2E:
                    KeyName = "C";
                    break;
                case 0x2F:
                    KeyName = "D";
                    break;
                case 0x30:
                    KeyName = "E";
                    break;
                case 0x31:
                    KeyName = "F";
                    break;
                case 0x32:
                    KeyName = "G";
                    break;
                case 0x33:
                    KeyName = "H";
                    break;
                case 0x34:
                    KeyName = "I";
                    break;
                case 0x35:
                    KeyName = "J";
                    break;
                case 0x36:
                    KeyName = "K";
                    break;
                case 0x37:
                    KeyName = "L";
                    break;
                case 0x38:
                    KeyName = "M";
                    break;
                case 0x39:
                    KeyName = "N";
                    break;
                case 0x3A:
                    KeyName = "O";
                    break;
                case 0x3B:
                    KeyName = "P";
                    break;
                case 0x3C:
                    KeyName = "Q";
                    break;
                case 0x3D:
                    KeyName = "R";
                    break;
                case 0x3E:
                    KeyName = "S";
                    break;
                case 0x3F:
                    KeyName = "T";
                    break;
                case 0x40:
                    KeyName = "U";
                    break;
                case 0x41:
                    KeyName = "V";
                    break;
                case 0x42:
                    KeyName = "W";
                    break;
                case 0x43:
                    KeyName = "X";
                    break;
                case 0x44:
                    KeyName = "Y";
                    break;
                case 0x45:
                    KeyName = "Z";
                    break;
                case 0x95:
                    KeyName = "[";
                    break;
                case 0x97:
                    KeyName = "]";
                    break;
                case 0x96:
                    KeyName = @"\";
                    break;
                case 0x8C:
                    KeyName = ";";
                    break;
                case 0x98:
                    KeyName = "'";
                    break;
                case 0x8E:
                    KeyName = ",";
                    break;
                case 0x90:
                    KeyName = ".";
                    break;
                case 0x91:
                    KeyName = "/";
                    break;
                //Modify !!
                case 0x74:
                    // Left and right variants share one label: 0x74 and 0x75 both give "Shift",
                    // 0x76 and 0x77 "Ctrl", and 0x78 and 0x79 "Alt". The side therefore cannot be
                    // recovered from the label, and these are the words getModifyData looks for.
                    KeyName = "Shift";
                    break;
                case 0x75:
                    KeyName = "Shift";
                    break;
                case 0x76:
                    KeyName = "Ctrl";
                    break;
                case 0x77:
                    KeyName = "Ctrl";
                    break;
                case 0x78:
                    KeyName = "Alt";
                    break;
                case 0x79:
                    KeyName = "Alt";
                    break;
                //Special Key !!
                case 0x73:
                    KeyName = "Scroll Lock";
                    break;
                // Pause has a label here but no case in getNormalData(string).
                case 0x7:
                    KeyName = "Pause";
                    break;
                case 0x1F:
                    KeyName = "Insert";
                    break;
                case 0x16:
                    KeyName = "Home";
                    break;
                case 0x13:
                    KeyName = "Page Up";
                    break;
                case 0x20:
                    KeyName = "Delete";
                    break;
                case 0x15:
                    KeyName = "End";
                    break;
                case 0x14:
                    KeyName = "Page Down";
                    break;
                // The internal arrow codes are Left 0x17, Up 0x18, Right 0x19 and Down 0x1A.
                case 0x18:
                    KeyName = "Up";
                    break;
                case 0x17:
                    KeyName = "Left";
                    break;
                case 0x1A:
                    KeyName = "Down";
                    break;
                case 0x19:
                    KeyName = "Right";
                    break;
                //Num
                case 0x59:
                    // 0x59 shares the label "/" with 0x91, so passing either label through
                    // getNormalData(string) gives 0x38.
                    KeyName = "/";
                    break;
                case 0x54:
                    KeyName = "Num *";
                    break;
                case 0x57:
                    KeyName = "Num -";
                    break;
                case 0x55:
                    KeyName = "Num +";
                    break;
                // Num Del is 0x58, placed among the Num operator codes 0x54 to 0x59 rather than
                // beside the Num digits at 0x4A to 0x53.
                case 0x58:
                    KeyName = "Num Del";
                    break;
                case 0x4A:
                    KeyName = "Num 0";
                    break;
                case 0x4B:
                    KeyName = "Num 1";
                    break;
                case 0x4C:
                    KeyName = "Num 2";
                    break;
                case 0x4D:
                    KeyName = "Num 3";
                    break;
                case 0x4E:
                    KeyName = "Num 4";
                    break;
                case 0x4F:
                    KeyName = "Num 5";
                    break;
                case 0x50:
                    KeyName = "Num 6";
                    break;
                case 0x51:
                    KeyName = "Num 7";
                    break;
                case 0x52:
                    KeyName = "Num 8";
                    break;
                case 0x53:
                    KeyName = "Num 9";
                    break;
                // Unknown codes give an empty label, which getNormalData(string) maps to 0x00.
                default:
                    KeyName = "";
                    break;
            }
            return KeyName;
        }

    }
}
