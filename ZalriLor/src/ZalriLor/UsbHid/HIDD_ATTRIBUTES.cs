using System.Runtime.InteropServices;

namespace ZalriLor.UsbHid
{
    /// <summary>
    /// The attributes of an opened HID device, in the layout of HIDD_ATTRIBUTES.
    /// VersionNumber is the device's release number (bcdDevice).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HIDD_ATTRIBUTES
    {
        public int Size;
        public short VendorID;
        public short ProductID;
        public short VersionNumber;
    }
}
