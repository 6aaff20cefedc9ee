/*
 * Application context for the bootloader host. On construction it builds a fixed set of plugins
 * (documentation, transport, serial, USB HID and PP device I/O), hands them to
 * CyPlugin.InitializePlugins and records itself as the current instance. Disposing closes those
 * same plugins before the base class cleans up. GetCurrentApp gives the recorded instance to code
 * that holds no reference to the app.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using CyDesigner.Common.Base;
using CyDesigner.Common.Transport;
using CyDesigner.Common.Transport.Win32DeviceIO.Serial;
using CyDesigner.Common.Transport.Win32DeviceIO.UsbHid;
using CyDesigner.Common.Transport.PPDeviceIO;
using CyDesigner.Framework;

namespace CyDesigner.Common.Tools.CyBootLoaderHost
{
    /// <summary>
    /// This class represents the application context for the Bootloader Host application.
    /// </summary>
    public class CyBootLoaderHostApp : CyApp
    {
        /// <summary>
        /// Set by the constructor; GetCurrentApp returns null until an instance exists, and the
        /// most recently built instance after that.
        /// </summary>
        private static CyBootLoaderHostApp m_instance = null;
        private ICyPlugin[] m_plugins = null;

        internal IEnumerable<ICyPlugin> Plugins
        {
            get { return this.m_plugins; }
        }

        public override string SystemInformation
        {
            get
            {
                String versionString = Environment.Version.ToString();
                // Argument 1 is the base text and argument 2 the runtime version, followed by two
                // line breaks from argument 0, so the CLR line is appended after the base
                // information.
                string retVal = string.Format("{1}CLR Version: {2}{0}{0}", Environment.NewLine, base.SystemInformation, versionString);
                return retVal;
            }
        }

        public CyBootLoaderHostApp(string[] args, bool guiMode)
            : base(args, guiMode, false, true, false, false, CyProductInfo.CreatePSoCCreatorInfo())
        {
            this.m_plugins = new ICyPlugin[] 
            { 
                new CyDocumentationPlugin(),
                new CyTransportPlugin(),
                new CySerialTransportPlugin(),
                new CyUsbHidTransportPlugin(),
                new CyPPDeviceIOPlugin(true)
            };

            CyPlugin.InitializePlugins(m_plugins);

            m_instance = this;
        }

        /// <summary>
        /// Gets a list of all assemblies loaded in the current appdomain
        /// </summary>
        /// <returns>Loaded assemblies</returns>
        public static Assembly[] GetLoadedAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public static CyBootLoaderHostApp GetCurrentApp()
        {
            return m_instance;
        }

        protected override void Dispose(bool wasUser)
        {
            if (wasUser)
            {
                // Plugins are closed only on an explicit dispose; on the finalizer path only the
                // base cleanup runs.
                CyPlugin.ClosePlugins(m_plugins);
            }

            base.Dispose(wasUser);
        }
    }
}
