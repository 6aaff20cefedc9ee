using System;
using System.Runtime.InteropServices;

namespace ZalriLor
{
    /// <summary>One entry of the report-rate list: the text shown and the id sent.</summary>
    public class EmpDPIReport
    {
        public string Name { get; set; }
        public int Reportid { get; set; }
    }

    /// <summary>
    /// Applies the mouse settings that belong to Windows rather than to the mouse.
    /// </summary>
    public static class MouseConfig
    {
        private const uint SPI_SETMOUSESPEED = 0x0071;
        private const uint SPIF_UPDATEINIFILE = 0x01, SPIF_SENDCHANGE = 0x02;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        /// <summary>
        /// Sets the Windows pointer speed from the page's 1..10 (Windows takes 1..20).
        /// </summary>
        public static bool SetMousePrecision(int speed)
        {
            int windowsSpeed = Math.Max(1, Math.Min(10, speed)) * 2;
            return SystemParametersInfo(SPI_SETMOUSESPEED, 0, new IntPtr(windowsSpeed), SPIF_UPDATEINIFILE | SPIF_SENDCHANGE);
        }
    }
}
