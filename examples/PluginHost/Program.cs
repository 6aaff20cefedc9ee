using System;
using CyDesigner.Common.Base;
using CyDesigner.Common.Tools.CyBootLoaderHost;
using CyDesigner.Framework;

/// <summary>
/// Does the host program's part and no more: creates the application with an install location,
/// loads and initialises the Bootloader Host plug-in, and clicks its "Tools > Bootloader Host"
/// command, which starts bin/bootloader_host.exe. Usage: PluginHost.exe [install location]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        using (CyBootLoaderHostApp app = new CyBootLoaderHostApp(new string[0], true))
        {
            if (args.Length > 0)
            {
                app.InstallLocation = args[0];
            }
            CyBootloaderHostPlugin plugin = new CyBootloaderHostPlugin();
            CyPlugin.InitializePlugins(new ICyPlugin[] { plugin });
            CyCommandID command = CyBootloaderHostPlugin.ToolsBootloader;
            if (plugin.IsValid(command))
            {
                plugin.Execute(app.Framework.CommandHandlers[command], plugin, new CyCommandClickedEventArgs());
            }
            foreach (string error in app.MessageManager.Errors)
            {
                Console.WriteLine(error);
            }
            if (CyWinShell.LastStarted != null)
            {
                Console.Write(CyWinShell.LastStarted.StandardOutput.ReadToEnd());
                CyWinShell.LastStarted.WaitForExit();
            }
        }
    }
}
