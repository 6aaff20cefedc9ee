// Stand-in for the bootloader host framework (outside code that can't be had): the CyDesigner.*
// types that the bootloader host tool and BootloaderClass call, with only the members they call.
// The application keeps its settings and plug-ins; the transport plug-ins list the channels of
// their channel managers (the USB HID one lists the simulated bootloader target).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CyDesigner.Common.Base;
using CyDesigner.Common.Transport;
using CyDesigner.Common.Transport.DataTransfer;
using CyDesigner.Framework;

namespace CyDesigner.Common.Base
{
    public class CyErr
    {
        public static readonly CyErr Ok = new CyErr(0, new string[0]);

        public CyErr(string message) : this(1, message)
        {
        }

        /// <summary>An error whose message joins the given parts; code 0 with no text is Ok.</summary>
        public CyErr(int code, params string[] messages)
        {
            Message = string.Concat(messages);
            IsOk = code == 0 && Message.Length == 0;
        }

        public bool IsOk { get; private set; }
        public bool IsNotOk { get { return !IsOk; } }
        public string Message { get; private set; }
    }

    public class CyRsltOrErr<T>
    {
        public CyRsltOrErr(T value)
        {
            Value = value;
            Error = CyErr.Ok;
        }

        public CyRsltOrErr(CyErr error)
        {
            Error = error;
        }

        public T Value { get; private set; }
        public CyErr Error { get; private set; }
    }

    public class CyProductInfo
    {
        public static CyProductInfo CreatePSoCCreatorInfo()
        {
            return new CyProductInfo();
        }
    }

    /// <summary>The messages an application reports.</summary>
    public class CyMessageManager
    {
        public readonly List<string> Errors = new List<string>();
    }

    /// <summary>
    /// The running application: its settings objects, data repository (plug-ins by GUID),
    /// install location and messages. The last one constructed is the current one until disposed.
    /// </summary>
    public class CyApp : IDisposable
    {
        private static CyApp current;
        private readonly Dictionary<Type, object> settings = new Dictionary<Type, object>();

        public CyApp(string[] args, bool guiMode, bool a, bool b, bool c, bool d, CyProductInfo product)
        {
            InstallLocation = AppDomain.CurrentDomain.BaseDirectory;
            current = this;
        }

        public Dictionary<string, object> DataRepository { get; } = new Dictionary<string, object>();
        public string InstallLocation { get; set; }
        public CyMessageManager MessageManager { get; } = new CyMessageManager();
        public CyDesignerFramework Framework { get; } = new CyDesignerFramework();

        public virtual string SystemInformation
        {
            get { return Environment.OSVersion + Environment.NewLine; }
        }

        public static CyApp GetCurrentApp()
        {
            return current;
        }

        /// <summary>The current application's settings object of type T, made on first use.</summary>
        public static T AquireSettings<T>() where T : new()
        {
            if (current == null)
            {
                throw new InvalidOperationException("No application has been created");
            }
            object value;
            if (!current.settings.TryGetValue(typeof(T), out value))
            {
                value = new T();
                current.settings[typeof(T)] = value;
            }
            return (T)value;
        }

        protected virtual void Dispose(bool wasUser)
        {
            if (current == this)
            {
                current = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

    public static class CyBasic
    {
        public static Thread CreateThreadWithInvariantCulture(ParameterizedThreadStart start)
        {
            return new Thread(state =>
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                start(state);
            });
        }

        /// <summary>"0x" and hex digits, or decimal digits; nothing else.</summary>
        public static bool ParseUnsignedLongStrict(string text, out ulong value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                string hex = text.Substring(2);
                return hex.Length > 0 && hex.All(Uri.IsHexDigit) && ulong.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
            }
            return text.All(char.IsDigit) && ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }
    }

    public static class CyWinShell
    {
        /// <summary>The process the last Open started (its output is redirected).</summary>
        public static Process LastStarted;

        /// <summary>Starts a program; under Mono a .exe is started through mono.</summary>
        public static CyErr Open(string path)
        {
            if (!File.Exists(path))
            {
                return new CyErr("File not found: " + path);
            }
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : path, mono ? "\"" + path + "\"" : "")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            try
            {
                LastStarted = Process.Start(start);
                return CyErr.Ok;
            }
            catch (Exception ex)
            {
                return new CyErr(ex.Message);
            }
        }
    }

    /// <summary>The framework's message texts.</summary>
    public static class bse
    {
        public static void ErrorOpeningApplication(CyMessageManager messages, string path, string error)
        {
            messages.Errors.Add(string.Format("Error opening application {0}: {1}", path, error));
        }
    }

    public interface ICyPlugin
    {
        CyPluginInfo PluginInfo { get; }
        void Init(CyDesignerFramework framework);
        void PostPluginsLoadedInit();
        CyClosingResult Closing();
        void Closed();
    }

    public interface ICyCommandTarget
    {
        void Execute(EventHandler<CyCommandClickedEventArgs> handler, object sender, CyCommandClickedEventArgs e);
        bool IsValid(CyCommandID commandId);
    }

    /// <summary>The host program's command table: the handlers plug-ins hand it.</summary>
    public class CyDesignerFramework
    {
        public readonly Dictionary<CyCommandID, EventHandler<CyCommandClickedEventArgs>> CommandHandlers =
            new Dictionary<CyCommandID, EventHandler<CyCommandClickedEventArgs>>();
    }

    public class CyCommandID
    {
        private static readonly Dictionary<string, CyCommandID> ids = new Dictionary<string, CyCommandID>();

        private CyCommandID()
        {
        }

        /// <summary>The one ID of a menu command.</summary>
        public static CyCommandID ObtainID(string category, string name)
        {
            lock (ids)
            {
                CyCommandID id;
                if (!ids.TryGetValue(category + "/" + name, out id))
                {
                    id = new CyCommandID();
                    ids[category + "/" + name] = id;
                }
                return id;
            }
        }
    }

    public class CyPluginInfo
    {
        public CyPluginInfo(string name, Guid guid)
        {
            Name = name;
            Guid = guid;
        }

        public string Name { get; private set; }
        public Guid Guid { get; private set; }
    }

    public enum CyClosingResult
    {
        ClosingOk,
        ClosingCancelled
    }

    public class CyCommandClickedEventArgs : EventArgs
    {
    }
}

namespace CyDesigner.Framework
{
    public static class CyPlugin
    {
        /// <summary>Initialises the plug-ins in order and registers each under its GUID.</summary>
        public static void InitializePlugins(ICyPlugin[] plugins)
        {
            CyApp app = CyApp.GetCurrentApp();
            foreach (ICyPlugin plugin in plugins)
            {
                plugin.Init(app.Framework);
                if (plugin.PluginInfo != null)
                {
                    app.DataRepository[plugin.PluginInfo.Guid.ToString()] = plugin;
                }
            }
            foreach (ICyPlugin plugin in plugins)
            {
                plugin.PostPluginsLoadedInit();
            }
        }

        public static void ClosePlugins(ICyPlugin[] plugins)
        {
            foreach (ICyPlugin plugin in plugins)
            {
                plugin.Closing();
                plugin.Closed();
            }
        }
    }

    /// <summary>A plug-in with no part in the tool's work.</summary>
    public class CyBasePlugin : ICyPlugin
    {
        public CyPluginInfo PluginInfo { get; protected set; }
        public virtual void Init(CyDesignerFramework framework) { }
        public void PostPluginsLoadedInit() { }
        public CyClosingResult Closing() { return CyClosingResult.ClosingOk; }
        public void Closed() { }
    }

    public class CyDocumentationPlugin : CyBasePlugin
    {
    }
}

namespace CyDesigner.Common.Transport
{
    public class CyAutomation
    {
        public enum CyAutoDbgProtocol
        {
            CY_BTLDR_HOST_I2C,
            CY_BTLDR_HOST_SPI,
            CY_BTLDR_HOST_UART,
            CY_BTLDR_HOST_UART_BLOCKING,
            CY_BTLDR_HOST_USB
        }
    }

    /// <summary>The settings of a port table: which channels it lists.</summary>
    public interface ICyPortFilterSettings
    {
        string PortFilter { get; }
    }

    /// <summary>The remembered port configuration, by key.</summary>
    public interface ICyTransportSettings
    {
        Dictionary<string, string> PortConfigs { get; }
    }

    /// <summary>
    /// An open connection to a bootloader: whole packets are written and the answer read back.
    /// </summary>
    public interface ICyTransportHandler
    {
        CyTransportOptions Options { get; }
        CyErr SetParameter(string protocol, string key, string value);
        CyErr Open();
        CyErr Close();
        CyErr Write(byte[] data);
        CyRsltOrErr<byte[]> Read(int count);
        uint MaxTransferSize { get; }
    }

    public interface ICyTransportChannel
    {
        string Name { get; }
        CyErr AcquireChannel();
        IEnumerable<CyAutomation.CyAutoDbgProtocol> Protocols { get; }
        ICyTransportHandler CreateHandler(CyAutomation.CyAutoDbgProtocol protocol);
    }

    public interface ICyChannelMgr
    {
        IEnumerable<ICyTransportChannel> Channels { get; }
    }

    public class CyTransportMgr
    {
        public List<ICyChannelMgr> ChannelManagers { get; } = new List<ICyChannelMgr>();
    }

    /// <summary>The options panel of a connection: its port configuration.</summary>
    public class CyTransportOptions : System.Windows.Forms.UserControl
    {
        private readonly ICyTransportSettings settings;

        public CyTransportOptions(string protocol, ICyTransportSettings settings)
        {
            Protocol = protocol;
            this.settings = settings;
            foreach (KeyValuePair<string, string> saved in settings.PortConfigs)
            {
                Values[saved.Key] = saved.Value;
            }
        }

        public string Protocol { get; private set; }
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public event EventHandler OnOptionsChanged;

        public CyErr Set(string protocol, string key, string value)
        {
            if (protocol != Protocol)
            {
                return new CyErr(string.Format("{0} does not apply to {1}", key, protocol));
            }
            Values[key] = value;
            OnOptionsChanged?.Invoke(this, EventArgs.Empty);
            return CyErr.Ok;
        }

        public void SaveSettings()
        {
            foreach (KeyValuePair<string, string> value in Values)
            {
                settings.PortConfigs[value.Key] = value.Value;
            }
        }
    }

    public class CyTransportPlugin : CyBasePlugin
    {
        private static readonly Guid guid = new Guid("0d1a31c4-6a4e-4b8e-9b1e-3e2f61c0a001");

        public CyTransportPlugin()
        {
            PluginInfo = new CyPluginInfo("Transport", guid);
        }

        public CyTransportMgr TransportManager { get; } = new CyTransportMgr();

        public static CyTransportPlugin GetAppPlugin()
        {
            CyApp app = CyApp.GetCurrentApp();
            object plugin = null;
            return app != null && app.DataRepository.TryGetValue(guid.ToString(), out plugin) ? (CyTransportPlugin)plugin : null;
        }
    }

    /// <summary>A transport plug-in: adds its channel manager to the transport plug-in's.</summary>
    public class CyChannelPlugin : CyBasePlugin
    {
        private readonly ICyChannelMgr manager;

        protected CyChannelPlugin(ICyChannelMgr manager)
        {
            this.manager = manager;
        }

        public override void Init(CyDesignerFramework framework)
        {
            CyTransportPlugin.GetAppPlugin().TransportManager.ChannelManagers.Add(manager);
        }
    }
}

namespace CyDesigner.Common.Transport.DataTransfer
{
    /// <summary>
    /// An I2C connection. A bootloader on I2C is only reached with an acknowledge for each
    /// packet: WriteWithAck and ReadWithAck; the plain Read and Write refuse.
    /// </summary>
    public class CyI2cTransportHandler : ICyTransportHandler
    {
        private readonly ICyTransportHandler bus;

        public CyI2cTransportHandler(ICyTransportHandler bus)
        {
            this.bus = bus;
            Options = bus.Options;
        }

        public CyTransportOptions Options { get; private set; }
        public uint MaxTransferSize { get { return bus.MaxTransferSize; } }
        public CyErr SetParameter(string protocol, string key, string value) { return Options.Set(protocol, key, value); }
        public CyErr Open() { return bus.Open(); }
        public CyErr Close() { return bus.Close(); }
        public CyErr Write(byte[] data) { return new CyErr("I2C bootloading needs an acknowledge for each packet"); }
        public CyRsltOrErr<byte[]> Read(int count) { return new CyRsltOrErr<byte[]>(Write(null)); }
        public CyErr WriteWithAck(byte[] data) { return bus.Write(data); }
        public CyRsltOrErr<byte[]> ReadWithAck(int count) { return bus.Read(count); }
    }
}

namespace CyDesigner.Common.Transport.GUI
{
    public class CyPortSelectionChangedArgs : EventArgs
    {
        public CyPortSelectionChangedArgs(CyPort port, CyErr err)
        {
            Port = port;
            Err = err;
        }

        public CyPort Port { get; private set; }
        public CyErr Err { get; private set; }
    }

    /// <summary>A channel used with one protocol.</summary>
    public class CyPort
    {
        private readonly ICyTransportChannel channel;
        private readonly CyAutomation.CyAutoDbgProtocol protocol;

        public CyPort(ICyTransportChannel channel, CyAutomation.CyAutoDbgProtocol protocol)
        {
            this.channel = channel;
            this.protocol = protocol;
        }

        public string Name { get { return channel.Name; } }

        /// <summary>A connection with the remembered port configuration applied.</summary>
        public ICyTransportHandler CreateTransportHandler(ICyTransportSettings settings)
        {
            ICyTransportHandler handler = channel.CreateHandler(protocol);
            foreach (KeyValuePair<string, string> saved in settings.PortConfigs)
            {
                handler.SetParameter(protocol.ToString(), saved.Key, saved.Value);
            }
            return handler;
        }
    }

    /// <summary>
    /// The list of channels that speak one of the given protocols; the first one found is the
    /// selection, reported through the callback (a null port when there is none). ApplyFilter
    /// scans again.
    /// </summary>
    public class CyPortTable
    {
        private readonly List<CyAutomation.CyAutoDbgProtocol> protocols;
        private readonly EventHandler<CyPortSelectionChangedArgs> selectionChanged;
        private readonly ICyPortFilterSettings filter;

        public CyPortTable(List<CyAutomation.CyAutoDbgProtocol> protocols, EventHandler<CyPortSelectionChangedArgs> selectionChanged,
            ICyPortFilterSettings filter, ICyTransportSettings transport)
        {
            this.protocols = protocols;
            this.selectionChanged = selectionChanged;
            this.filter = filter;
            ApplyFilter();
        }

        public void ApplyFilter()
        {
            CyPort port = null;
            CyErr err = CyErr.Ok;
            foreach (ICyTransportChannel channel in CyTransportPlugin.GetAppPlugin().TransportManager.ChannelManagers.SelectMany(m => m.Channels))
            {
                CyAutomation.CyAutoDbgProtocol[] usable = channel.Protocols.Where(protocols.Contains).ToArray();
                if (usable.Length > 0 && channel.Name.IndexOf(filter.PortFilter ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    port = new CyPort(channel, usable[0]);
                    err = channel.AcquireChannel();
                    break;
                }
            }
            selectionChanged(this, new CyPortSelectionChangedArgs(port, err));
        }
    }
}

namespace CyDesigner.Common.Transport.Win32DeviceIO.Serial
{
    /// <summary>Serial ports: none are simulated here.</summary>
    public class CySerialTransportPlugin : CyChannelPlugin
    {
        public CySerialTransportPlugin() : base(new CyChannelList())
        {
        }
    }

    public class CyChannelList : ICyChannelMgr
    {
        public IEnumerable<ICyTransportChannel> Channels { get { return new ICyTransportChannel[0]; } }
    }
}

namespace CyDesigner.Common.Transport.Win32DeviceIO.UsbHid
{
    /// <summary>USB HID bootloaders: the attached simulated targets.</summary>
    public class CyUsbHidTransportPlugin : CyChannelPlugin
    {
        public CyUsbHidTransportPlugin() : base(new CyUsbHidChannelMgr())
        {
        }
    }

    public class CyUsbHidChannelMgr : ICyChannelMgr
    {
        public IEnumerable<ICyTransportChannel> Channels { get { return Stubs.SimulatedBootloaderTarget.Attached(); } }
    }
}

namespace CyDesigner.Common.Transport.PPDeviceIO
{
    /// <summary>Programmer ports: none are simulated here.</summary>
    public class CyPPDeviceIOPlugin : CyChannelPlugin
    {
        public CyPPDeviceIOPlugin(bool register) : base(new Win32DeviceIO.Serial.CyChannelList())
        {
        }
    }
}
