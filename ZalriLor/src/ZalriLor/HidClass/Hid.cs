using ZalriLor.UsbHid;

namespace ZalriLor.HidClass
{
    /// <summary>
    /// The HID device that HIDCommonClass has found.
    /// </summary>
    public class Hid
    {
        public HIDD_ATTRIBUTES DeviceAttributes;
    }
}
