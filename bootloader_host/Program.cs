using System;
using CyDesigner.Common.Tools.CyBootLoaderHost;

namespace BootloaderHost
{
    /// <summary>The command-line bootloader host: bootloader_host.exe -cyacd FILE -setPort P -setProtocol X -program|-erase|-verify.</summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            using (new CyBootLoaderHostApp(args, false))
            {
                new CyBootLoaderHostCmdline(args);
            }
        }
    }
}
