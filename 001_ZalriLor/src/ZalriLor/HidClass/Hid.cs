using System.Runtime.InteropServices;

namespace ZalriLor.HidClass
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

    /// <summary>
    /// The HID device that HIDCommonClass has found.
    /// </summary>
    public class Hid
    {
        public HIDD_ATTRIBUTES DeviceAttributes;
    }
}
