/*
 * Bootloads from the command line. CyBootLoaderHostCmdline parses the arguments, resolves the
 * named channel and protocol into a transport handler, applies per-port settings and converts the
 * optional security key. It then hands everything to CyBootloaderHostController, which runs the
 * chosen program, erase or verify call on a worker thread and reports progress and completion
 * through callbacks. The whole sequence starts from a form's Load event inside Application.Run.
 * Every path ends with Application.Exit, called at once on an argument error or later from the
 * controller's completion callback. CyBootloaderHostPlugin separately registers a Tools command
 * that launches the bootloader host executable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

using CyDesigner.Common.Base;
using CyDesigner.Common.Transport;
using CyDesigner.Common.Transport.GUI;
using CyDesigner.Common.Transport.DataTransfer;

namespace CyDesigner.Common.Tools.CyBootLoaderHost
{
    /// <summary>
    /// This class handles all the logic of processing command line arguments and deploying the job.
    /// </summary>
    public class CyBootLoaderHostCmdline
    {
        // command line argument keys
        private const string KEY_SET_CYACD_FILE = "-cyacd";
        /// <summary>
        /// Each option key is followed by one value, and -setPortConfig by two (a parameter name
        /// and its value); -getPorts and the three action keys take no value.
        /// </summary>
        private const string KEY_SET_PORT = "-setPort";
        private const string KEY_SET_PROTOCOL = "-setProtocol";
        private const string KEY_SET_SECURITY_KEY = "-setSecurityKey";
        private const string KEY_SET_PORT_CONFIG = "-setPortConfig";
        private const string KEY_SET_ACTIVE_APP = "-setActiveApp";
        private const string KEY_PROGRAM = "-program";
        private const string KEY_ERASE = "-erase";
        private const string KEY_VERIFY = "-verify";
        private const string KEY_GET_PORTS = "-getPorts";

        #region Internal Properties
        private static CyBootLoaderHostSettings BootLoaderHostSettings
        {
            get { return CyBootLoaderHostApp.AquireSettings<CyBootLoaderHostSettings>(); }
        }
        #endregion

        #region Class Variables
        /// <summary>
        /// Supplies the channel managers that GetChannels walks; taken from the transport plugin in
        /// the constructor.
        /// </summary>
        private CyTransportMgr m_hwMgr = null;
        /// <summary>
        /// Created by ApplyGeneralCmdlineArgs, then configured by ApplyPortConfigsCmdlineArgs and
        /// passed to the controller, so those steps must run in that order.
        /// </summary>
        private ICyTransportHandler m_handler = null;
        #endregion

        /// <summary>
        /// Constructor.
        /// First parse command line arguments, set options and exit the app if there were any errors detected.
        /// Otherwise start bootload process.
        /// </summary>
        /// <param name="args">command line arguments</param>
        public CyBootLoaderHostCmdline(String[] args)
        {
            CyBootLoaderHostCmdline mycml = this;

            this.m_hwMgr = CyTransportPlugin.GetAppPlugin().TransportManager;

            // The form only hosts a message loop: its Load event starts the work, and
            // Application.Run returns once Application.Exit is called, either on an error or when
            // the controller signals completion.
            Form form = new Form();

            form.Load += delegate(object sender, EventArgs e)
            {
                mycml.StartBootloadingProcess(args);
            };

            // Blocks for the whole bootload; the constructor returns, and the form is disposed,
            // only after the loop has ended.
            Application.Run(form);
            form.Dispose();
        }

        /// <summary>
        /// Runs parse, general arguments, port configs, key conversion and then the controller,
        /// each stage only while the error so far is Ok; the first failure is logged and ends the
        /// app.
        /// </summary>
        private void StartBootloadingProcess(String[] args)
        {
            CyBootloadAction action;
            Dictionary<string, string> generalArguments;
            Dictionary<string, string> portConfigs;

            CyErr error =  ParseCmdlineArgs(args, out action, out generalArguments, out portConfigs);

            if (error.IsOk)
            {
                error = ApplyGeneralCmdlineArgs(generalArguments);
            }

            if (error.IsOk)
            {
                // Indexing KEY_SET_PROTOCOL cannot throw here, because ApplyGeneralCmdlineArgs
                // returns an error when that key is absent.
                error = ApplyPortConfigsCmdlineArgs(portConfigs, generalArguments[KEY_SET_PROTOCOL]);
            }

            CyBootloaderHostController hostController = null;
            if (error.IsOk)
            {
                // Present for the same reason: a missing -cyacd argument has already produced an
                // error.
                string cyacd = generalArguments[KEY_SET_CYACD_FILE];
                byte[] securityKey = null;
                // Without -setSecurityKey the key stays null and is passed to the controller as
                // null.
                if (generalArguments.ContainsKey(KEY_SET_SECURITY_KEY))
                {
                    CyRsltOrErr<byte[]> conversionResult = ConvertSecurityKey(generalArguments[KEY_SET_SECURITY_KEY]);
                    error = conversionResult.Error;
                    if (error.IsOk)
                    {
                        securityKey = conversionResult.Value;
                    }
                }
                byte activeApp = 0;
                // ApplyGeneralCmdlineArgs has already rejected any value other than 1 or 2, so a
                // supplied value parses here; without the key, activeApp stays 0.
                if (generalArguments.ContainsKey(KEY_SET_ACTIVE_APP)
                    && !Byte.TryParse(generalArguments[KEY_SET_ACTIVE_APP], out activeApp))
                {// As said in the command line description - do not provide active application number if firmware has to be native
                 // bootloadable.
                    // When active application is set to 0 (default), 
                    // if active application number specified is invalid then revert to 0 - the native bootloading!
                    activeApp = 0;
                }
                // Built even when key conversion failed; in that case the validation steps below
                // are skipped and the error is logged instead. The first callback ends the message
                // loop on completion, and the second logs progress, e.g. 42 becomes "42%
                // complete".
                hostController = new CyBootloaderHostController(m_handler, cyacd, securityKey, activeApp, new Action<string>(this.LogEvent),
                delegate
                {
                    Application.Exit();
                },
                delegate(Int32 percent)
                    {
                        LogEvent(percent.ToString() + "% complete");
                    });
                if (error.IsOk)
                {// Validate arguments
                    error = CyBootloaderHostController.ValidateCyacdFile(cyacd);
                }
                if (error.IsOk)
                {
                    error = CyBootloaderHostController.ValidateScrtKey(securityKey);
                }
            }

            if (error.IsOk)
            {
                // Returns as soon as the worker thread starts; the message loop keeps running
                // until the completion callback calls Application.Exit.
                hostController.ExecuteOperation(action);
            }
            else
            {
                LogEvent(error.Message);
                Application.Exit();
            }
        }

        /// <summary>
        /// Reads the arguments once, putting flags and single-value options into generalArguments
        /// and -setPortConfig pairs into portConfigs; unknown tokens are skipped, and scanning
        /// stops at the first missing value.
        /// </summary>
        private CyErr ParseCmdlineArgs(String[] args, out CyBootloadAction action, out Dictionary<string, string> generalArguments
                            , out Dictionary<string, string> portConfigs)
        {
            CyErr error = CyErr.Ok;
            // Default only; the count check below requires exactly one action flag.
            action = CyBootloadAction.PROGRAM;
            generalArguments = new Dictionary<string, string>();
            portConfigs = new Dictionary<string, string>();
            int numberOfActions = 0;

            for (int ix = 0; ix < args.Length && error.IsOk; ix++)
            {
                switch (args[ix])
                {
                    case KEY_PROGRAM:
                        action = CyBootloadAction.PROGRAM;
                        numberOfActions++;
                        // Action flags are recorded with a null value so later stages can test for
                        // the key.
                        AddCmdlineArgument(generalArguments, args[ix], null);
                        break;
                    case KEY_ERASE:
                        action = CyBootloadAction.ERASE;
                        numberOfActions++;
                        AddCmdlineArgument(generalArguments, args[ix], null);
                        break;
                    case KEY_VERIFY:
                        action = CyBootloadAction.VERIFY;
                        numberOfActions++;
                        AddCmdlineArgument(generalArguments, args[ix], null);
                        break;
                    case KEY_GET_PORTS:
                        AddCmdlineArgument(generalArguments, args[ix], null);
                        break;
                    case KEY_SET_CYACD_FILE:
                    case KEY_SET_PORT:
                    case KEY_SET_PROTOCOL:
                    case KEY_SET_SECURITY_KEY:
                    case KEY_SET_ACTIVE_APP:
                        if (ix + 1 < args.Length)
                        {
                            // The result of AddCmdlineArgument is not kept, so a repeated option
                            // such as "-setPort A -setPort B" leaves A in the dictionary and
                            // raises no error.
                            AddCmdlineArgument(generalArguments, args[ix], args[ix + 1]);
                            // Skips the consumed value so it is not read as a key; e.g. "-setPort
                            // COM3 -program" stores COM3 and resumes at -program.
                            ix++;
                        }
                        else
                        {
                            error = new CyErr("Expected more command line arguments");
                        }
                        break;
                    case KEY_SET_PORT_CONFIG:
                        // Needs both a name and a value: "-setPortConfig X 9" stores X→9 in
                        // portConfigs, not under the -setPortConfig key.
                        if (ix + 2 < args.Length)
                        {
                            AddCmdlineArgument(portConfigs, args[ix + 1], args[ix + 2]);
                            ix += 2;
                        }
                        else
                        {
                            error = new CyErr("Expected more command line arguments");
                        }
                        break;
                    default:
                        // Do nothing! Just skip unknown arguments!
                        break;
                }
            }

            // Runs after the loop whatever happened before, so on a wrong count its message
            // replaces any parse error; e.g. "-program -verify" counts 2 and fails, and no action
            // flag counts 0 and fails.
            if (numberOfActions != 1)
            {
                error = new CyErr("Expected exactly one action (-program, -erase, -verify)");
            }

            return error;
        }

        /// <summary>
        /// Rejects an empty key or one already in the dictionary and otherwise adds the pair; the
        /// value may be null.
        /// </summary>
        private CyErr AddCmdlineArgument(Dictionary<string, string> dict, string key, string value)
        {
            CyErr error = CyErr.Ok;

            if (string.IsNullOrEmpty(key))
            {
                error = new CyErr("Command line argument is null or empty");
            }
            else if (dict.ContainsKey(key))
            {
                error = new CyErr(String.Format("Command line argument {0} has already been added", key));
            }
            else
            {
                dict.Add(key, value);
            }

            return error;
        }

        /// <summary>
        /// Validates the general arguments and builds m_handler. It lists ports when asked and
        /// checks the cyacd path and the active-app number. It then resolves the channel and then
        /// the protocol, each only while no error has been found.
        /// </summary>
        private CyErr ApplyGeneralCmdlineArgs(Dictionary<string, string> generalArgs)
        {
            CyErr error = CyErr.Ok;

            ICyTransportChannel port = null;
            CyAutomation.CyAutoDbgProtocol? protocol = null;

            // Listing ports does not stop processing; a full run still needs the other required
            // arguments.
            if (generalArgs.ContainsKey(KEY_GET_PORTS))
            {
                StringBuilder sb = new StringBuilder("List of found ports :" + Environment.NewLine);
                List<ICyTransportChannel> channels = GetChannels();
                foreach (ICyTransportChannel chan in channels)
                {
                    sb.Append(chan.Name);
                    sb.Append(Environment.NewLine);
                }
                this.LogEvent(sb.ToString());
            }

            if (generalArgs.ContainsKey(KEY_SET_CYACD_FILE))
            {
                string cyacdFile = generalArgs[KEY_SET_CYACD_FILE];
                // Only the extension is checked, with an ordinal comparison, so "fw.CYACD" is
                // rejected; whether the file exists is not checked here.
                if(string.IsNullOrEmpty(cyacdFile) || Path.GetExtension(cyacdFile) != ".cyacd")
                {
                    error = new CyErr("Invalid cyacd File");
                }
            }
            else
            {
                error = new CyErr("No command line argument to set cyacd file");
            }

            // Runs even after a cyacd error and may replace that message.
            if (generalArgs.ContainsKey(KEY_SET_ACTIVE_APP))
            {
                byte app;
                if (!Byte.TryParse(generalArgs[KEY_SET_ACTIVE_APP], out app) || (app != 1 && app != 2))
                {
                    error = new CyErr(String.Format("Invalid app number: {0}. Value must be either 1 or 2.", generalArgs[KEY_SET_ACTIVE_APP]));
                }
            }

            if (error.IsOk)
            {
                if (generalArgs.ContainsKey(KEY_SET_PORT))
                {
                    String portName = generalArgs[KEY_SET_PORT];
                    bool success = false;
                    List<ICyTransportChannel> channels = GetChannels();
                    // Name matching ignores case; a second channel with the same name is an error
                    // rather than a pick of the first.
                    foreach (ICyTransportChannel port_ in channels)
                    {
                        if (String.Equals(port_.Name, portName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!success)
                            {
                                port = port_;
                                success = true;
                            }
                            else
                            {
                                error = new CyErr(String.Format("Duplicates of channel: {0} found", portName));
                            }
                        }
                    }
                    if (success && error.IsOk)
                    {
                        // The channel is acquired only when exactly one match was found.
                        error = port.AcquireChannel();
                    }
                    else if (!success)
                    {
                        error = new CyErr(String.Format("Channel: {0} not found", portName));
                    }
                }
                else
                {
                    error = new CyErr(String.Format("No command line argument to set channel"));
                }
            }

            if (error.IsOk)
            {
                if (generalArgs.ContainsKey(KEY_SET_PROTOCOL))
                {
                    String protocolName = generalArgs[KEY_SET_PROTOCOL];
                    CyAutomation.CyAutoDbgProtocol val;
                    // The name must parse as an enum member and also appear in
                    // SUPPORTED_PROTOCOLS; this TryParse overload is case-sensitive, and a numeric
                    // string parses too but passes only if its value is in the list.
                    if (Enum.TryParse<CyAutomation.CyAutoDbgProtocol>(protocolName, out val)
                        && CyBootloaderHostController.SUPPORTED_PROTOCOLS.Contains(val))
                    {
                        protocol = val;
                    }
                    else
                    {
                        error = new CyErr(String.Format("{0} is not a valid protocol", protocolName));
                    }
                }
                else
                {
                    error = new CyErr(String.Format("No command line argument to set protocol"));
                }
            }

            if (error.IsOk)
            {
                // Both port and protocol are set here, since reaching this point means neither
                // step above failed.
                m_handler = (new CyPort(port, protocol.Value)).CreateTransportHandler(CyBootLoaderHostApp.AquireSettings<CyBootLoaderHostSettings>());
                
                if (m_handler as CyI2cTransportHandler != null)
                {// Currently firmware bootloading only supports getting ACK for each packet when using I2C
                    // So, use a wrapper to provide alternate methods to call when using I2C transport
                    m_handler = new CyI2cTransportWrapper(m_handler as CyI2cTransportHandler);
                }
            }

            return error;
        }

        /// <summary>
        /// Applies each pair through m_handler.SetParameter under the protocol name and stops at
        /// the first failure; an empty dictionary returns Ok.
        /// </summary>
        private CyErr ApplyPortConfigsCmdlineArgs(Dictionary<string, string> portConfigArgs, string protocol)
        {
            CyErr error = CyErr.Ok;
            foreach (KeyValuePair<string, string> parameter in portConfigArgs)
            {
                error = m_handler.SetParameter(protocol, parameter.Key, parameter.Value);
                if (error.IsNotOk)
                {
                    break;
                }
            }

            return error;
        }

        /// <summary>
        /// Parses the key text into a 64-bit value and spreads its low SECURITY_KEY_LENGTH bytes
        /// into an array, most significant byte first.
        /// </summary>
        private static CyRsltOrErr<byte[]> ConvertSecurityKey(string key)
        {
            CyErr error = CyErr.Ok;
            byte[] keyBytes = null;

            UInt64 parsedHexKey;
            if (CyBasic.ParseUnsignedLongStrict(key, out parsedHexKey))
            {
                keyBytes = new byte[CyBootloaderHostController.SECURITY_KEY_LENGTH];
                // make byte array in reverse (big endian)
                for (Int32 byteNum = CyBootloaderHostController.SECURITY_KEY_LENGTH - 1; byteNum >= 0; byteNum--)
                {
                    // Example: 0x0A0B0C0D0E0F fills indexes 5 down to 0 with 0F, 0E, 0D, 0C, 0B
                    // and 0A, giving 0A 0B 0C 0D 0E 0F.
                    keyBytes[byteNum] = (Byte)parsedHexKey;
                    parsedHexKey >>= 8;
                }

                // Anything left after six shifts means the value needs more than 48 bits; e.g.
                // 0x01000000000000 leaves 1 and is rejected.
                if (parsedHexKey != 0)
                {
                    error = new CyErr("Invalid security key");
                }
            }
            else
            {
                error = new CyErr("Invalid security key");
            }

            if (error.IsOk)
            {
                return new CyRsltOrErr<byte[]>(keyBytes);
            }
            else
            {
                return new CyRsltOrErr<byte[]>(error);
            }
        }

        /// <summary>
        /// Flattens the channels of every channel manager into one list, in manager order; the list
        /// is rebuilt on each call.
        /// </summary>
        private List<ICyTransportChannel> GetChannels()
        {
            List<ICyTransportChannel> channels = new List<ICyTransportChannel>();

            foreach (ICyChannelMgr chanMgr in m_hwMgr.ChannelManagers)
            {
                foreach (ICyTransportChannel chan in chanMgr.Channels)
                {
                    channels.Add(chan);
                }
            }

            return channels;
        }

        private void LogEvent(string message)
        {
            // Prefixes each message with the 12-hour local time and AM/PM designator, e.g.
            // "03:07:45 PM - ", and writes it to standard output.
            string messageToLog = DateTime.Now.ToString("hh:mm:ss tt - ") + message;
            Console.Out.WriteLine(messageToLog);
        }

    }//CyBootLoaderHostCmdline


    /// <summary>
    /// This class calls the methods from the BootLoader Host DLL to perform the bootloading actions.
    /// </summary>
    public class CyBootloaderHostController
    {
        /// <summary>
        /// Number of bytes the security key is converted into; six bytes hold at most a 48-bit
        /// value.
        /// </summary>
        internal const Int32 SECURITY_KEY_LENGTH = 6;

        #region Class Variables

        private System.Diagnostics.Stopwatch m_watch;
        private readonly Action<string> m_logEvent;
        private readonly Action<Int32> m_progressUpdate;
        /// <summary>
        /// Percentage added for each row callback; set from the cyacd line count in
        /// ExecuteOperation.
        /// </summary>
        private Double m_progressBarStepSize = 0;
        /// <summary>
        /// Running percentage, accumulated on the worker thread and rounded when reported.
        /// </summary>
        private Double m_progressBarProgress = 0;
        private readonly Action m_actionComplete;

        private ICyTransportHandler m_transportHandler = null;
        private string m_cyacdFile = null;
        private byte[] m_securityKey = null;
        private byte m_activeApp = 0;

        // used to select which protocols are supported
        internal static List<CyAutomation.CyAutoDbgProtocol> SUPPORTED_PROTOCOLS = new List<CyAutomation.CyAutoDbgProtocol>() 
                    { 
                        CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_I2C,
                        CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_SPI,
                        CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_UART,
                        CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_UART_BLOCKING,
                        CyAutomation.CyAutoDbgProtocol.CY_BTLDR_HOST_USB
                    };
        #endregion

        /// <summary>
        /// Stores the inputs and callbacks; nothing is validated or opened until ExecuteOperation.
        /// </summary>
        public CyBootloaderHostController(ICyTransportHandler transportHandler, string cyacdFile, byte[] securityKey, byte activeApp
            , Action<string> writeToLog, Action actionComplete, Action<Int32> progressUpdate)
        {
            m_transportHandler = transportHandler;
            m_cyacdFile = cyacdFile;
            m_securityKey = securityKey;

            m_logEvent = writeToLog;
            m_actionComplete = actionComplete;
            m_progressUpdate = progressUpdate;

            this.m_activeApp = activeApp;
        }

        public void ExecuteOperation(CyBootloadAction action)
        {
            // Lower-case action name used in failure messages, e.g. "verify failed: error 0x1F"
            // for result 31.
            string option = action.ToString().ToLowerInvariant();

            try
            {
                // The whole file is read only to count its lines; a read failure ends the
                // operation through the catch below.
                int numberOfLines = System.IO.File.ReadAllLines(m_cyacdFile).Length;
                // the first line of a cyacd file is the meta data so no row programing progress update is sent back
                numberOfLines -= 1;
                // Example: 201 lines give 200 rows and a step of 0.5, so after three row callbacks
                // progress is 1.5, which is reported as 2.
                m_progressBarStepSize = 100.0/numberOfLines;
                m_progressBarProgress = 0.0f;
            }
            catch (Exception ex)
            {
                // On a read failure the error is logged and the completion callback is called
                // without starting the thread.
                m_logEvent(ex.Message);
                m_actionComplete();
                return;
            }

            if (m_transportHandler.Options != null)
            {
                // Handler options are saved before the worker starts, and only when the handler
                // has options.
                m_transportHandler.Options.SaveSettings();
            }

            CyBootLoaderUtils.CyBtldr_ProgressUpdate progressCallback = new CyBootLoaderUtils.CyBtldr_ProgressUpdate(
                (arrayID, rowNum) =>
                {
                    this.m_progressBarProgress += this.m_progressBarStepSize;
                    // Adding 0.5 before the int cast rounds a positive value to the nearest whole
                    // percent.
                    this.m_progressUpdate((int)(this.m_progressBarProgress + 0.5));
                });

            // Runs on the worker thread after the bootload call returns; zero counts as success,
            // and completion is signalled in both cases.
            Action<Int32> actionFinished = new Action<Int32>(
                (err) =>
                {
                    // A failing result code is logged before completion is signalled.
                    if (err != 0)
                    {
                        this.m_logEvent(String.Format("{0} failed: error 0x{1:X}", option, err));
                    }
                    this.m_actionComplete();
                });

            // The wrapper's methods become the delegates in commData, so the bootloader calls
            // reach the device only through the transport handler.
            CyTransportWrapper wrapper = new CyTransportWrapper(m_transportHandler, m_logEvent);

            CyBootLoaderUtils.CyBtldr_CommunicationsData commData = new CyBootLoaderUtils.CyBtldr_CommunicationsData();
            commData.OpenConnection = new CyBootLoaderUtils.OpenConnection(wrapper.OpenConnection);
            commData.CloseConnection = new CyBootLoaderUtils.CloseConnection(wrapper.CloseConnection);
            commData.ReadData = new CyBootLoaderUtils.ReadData(wrapper.ReadData);
            commData.WriteData = new CyBootLoaderUtils.WriteData(wrapper.WriteData);
            commData.MaxTransferSize = wrapper.MaxTransferSize;
            
            CyBootloaderHostData startData = new CyBootloaderHostData();
            startData.CommData = commData;
            startData.Action = action;
            startData.FilePath = this.m_cyacdFile;
            startData.ProgressUpdate = progressCallback;
            startData.ActionFinished = actionFinished;
            startData.SecurityKey = this.m_securityKey;
            startData.ApplicationNumber = this.m_activeApp;
            // ThreadExecute runs on a separate thread with invariant culture, so ExecuteOperation
            // returns at once; startData carries everything that thread needs.
            System.Threading.Thread actionThread = CyBasic.CreateThreadWithInvariantCulture(
                                                                        new System.Threading.ParameterizedThreadStart(ThreadExecute));
            actionThread.Name = "Action Thread";
            actionThread.Start(startData);
        }

        /// <summary>
        /// An exception from a bootload call is logged and completion is signalled.
        /// </summary>
        private void ThreadExecute(object data)
        {
            try
            {
                Int32 retValue = 0;
                CyBootloaderHostData bootloadData = data as CyBootloaderHostData;
                // Only the program call receives the active application number; erase and verify
                // get the file, key, connection callbacks and progress callback.
                switch (bootloadData.Action)
                {
                    case CyBootloadAction.PROGRAM:
                        retValue = CyBootLoaderUtils.CyBtldr_Program(bootloadData.FilePath, bootloadData.SecurityKey, bootloadData.ApplicationNumber, ref bootloadData.CommData, bootloadData.ProgressUpdate);
                        break;
                    case CyBootloadAction.ERASE:
                        retValue = CyBootLoaderUtils.CyBtldr_Erase(bootloadData.FilePath, bootloadData.SecurityKey, ref bootloadData.CommData, bootloadData.ProgressUpdate);
                        break;
                    case CyBootloadAction.VERIFY:
                        retValue = CyBootLoaderUtils.CyBtldr_Verify(bootloadData.FilePath, bootloadData.SecurityKey, ref bootloadData.CommData, bootloadData.ProgressUpdate);
                        break;
                }

                // ExecuteOperation always sets ActionFinished, so completion is reported through
                // it after each of the three calls.
                if (bootloadData.ActionFinished != null)
                {
                    bootloadData.ActionFinished(retValue);
                }
            }
            catch (Exception ex)
            {
                m_logEvent(ex.Message);
                m_actionComplete();
            }
        }

        /// <summary>
        /// Runs the three validators and, when any fails, builds one error from the failing
        /// messages, each preceded by a line break; with no handler, null options are validated.
        /// </summary>
        internal CyErr ValidateSettings()
        {
            CyErr errorCyacd = ValidateCyacdFile(m_cyacdFile);
            CyErr errorSecurityKey = ValidateScrtKey(m_securityKey);
            CyErr errorOptions;
            if (m_transportHandler != null)
            {
                errorOptions = ValidateOptions(m_transportHandler.Options);
            }
            else
            {
                errorOptions = ValidateOptions(null);
            }

            CyErr error;
            if (errorCyacd.IsOk && errorSecurityKey.IsOk && errorOptions.IsOk)
            {
                error = CyErr.Ok;
            }
            else
            {
                error = new CyErr(0, errorCyacd.IsOk ? string.Empty : Environment.NewLine + errorCyacd.Message,
                                     errorSecurityKey.IsOk ? string.Empty : Environment.NewLine + errorSecurityKey.Message,
                                     errorOptions.IsOk ? string.Empty : Environment.NewLine + errorOptions.Message);
            }

            return error;
        }

        internal static CyErr ValidateCyacdFile(string file)
        {
            return CyErr.Ok;
        }

        internal static CyErr ValidateScrtKey(Byte[] scrtKey)
        {
            return CyErr.Ok;
        }

        internal static CyErr ValidateOptions(CyTransportOptions options)
        {
            return CyErr.Ok;
        }

        /// <summary>
        /// Sets the protocol specific serial port setting
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        /// <returns>CyErr</returns>
        public CyErr SetPortConfig(string protocol, string key, string value)
        {
            // Forwards directly to the transport handler, so it needs one to have been supplied.
            return m_transportHandler.SetParameter(protocol, key, value);
        }

        /// <summary>
        /// Given a CyBootloadAction returns a readable string.
        /// </summary>
        /// <param name="action">CyBootloadAction</param>
        /// <returns>string - readable string that represents the action.</returns>
        public static string GetStatusActionName(CyBootloadAction action)
        {
            string retVal = "";
            return retVal;
        }

        #region internal classes

        /// <summary>
        /// This class is used to pass data into a separate thread for execution.
        /// </summary>
        private class CyBootloaderHostData
        {
            /// <summary>
            /// CommData is passed by ref to the bootload calls straight from this field.
            /// </summary>
            public CyBootLoaderUtils.CyBtldr_CommunicationsData CommData;
            public CyBootLoaderUtils.CyBtldr_ProgressUpdate ProgressUpdate;
            public Action<Int32> ActionFinished;
            public CyBootloadAction Action;
            public string FilePath;
            public Byte[] SecurityKey;
            public Byte ApplicationNumber;
        }

        #endregion
    }//CyBootloaderHostController


    /// <summary>
    /// This class implements ICyPlugin. It is not implemented as required with calls to parent functions since there 
    /// is no parent to override methods.
    /// </summary>
    public class CyBootloaderHostPlugin : ICyPlugin, ICyCommandTarget
    {
        /// <summary>
        /// Set in Init and cleared in Closed.
        /// </summary>
        private CyDesignerFramework m_framework;
        private const string NAME = "Bootloader Host";
        /// <summary>
        /// Also the key under which GetAppPlugin looks the plugin up in the app's data repository.
        /// </summary>
        private static readonly Guid m_guid = new Guid("{7E2E003F-E1AA-4a85-9C6C-BEBF7B1BB563}");

        /// <summary>
        /// CyCommandInfo for Bootloader
        /// </summary>
        public static readonly CyCommandID ToolsBootloader = CyCommandID.ObtainID("Tools", NAME);

        public CyPluginInfo PluginInfo { get; private set; }

        public void Init(CyDesignerFramework framework)
        {
            this.m_framework = framework;
            this.PluginInfo = new CyPluginInfo(NAME, m_guid);
            // Clicking the Tools "Bootloader Host" command calls BootloaderClicked.
            framework.CommandHandlers[ToolsBootloader] = BootloaderClicked;
        }

        public void PostPluginsLoadedInit()
        {
        }

        public CyClosingResult Closing()
        {
            return CyClosingResult.ClosingOk;
        }

        public void Closed()
        {
            this.m_framework = null;
        }

        /// <summary>
        /// Returns null when there is no current app, when nothing is stored under this plugin's
        /// GUID, or when the stored object is of another type.
        /// </summary>
        public static CyBootloaderHostPlugin GetAppPlugin()
        {
            object plugin_obj;
            CyApp app = CyApp.GetCurrentApp();
            if (app != null)
            {
                if (app.DataRepository.TryGetValue(m_guid.ToString(), out plugin_obj))
                {
                    return plugin_obj as CyBootloaderHostPlugin;
                }
            }
            return null;
        }

        protected virtual void BootloaderClicked(object sender, CyCommandClickedEventArgs e)
        {
            // Launches bootloader_host.exe from the bin folder under the install location; a
            // failure to open it is reported through the app's message manager.
            string exePath = Path.Combine(Path.Combine(CyApp.GetCurrentApp().InstallLocation, "bin"), "bootloader_host.exe");
            CyErr error = CyWinShell.Open(exePath);
            if (error.IsNotOk)
            {
                bse.ErrorOpeningApplication(CyApp.GetCurrentApp().MessageManager, exePath, error.Message);
            }
        }

        /// <summary>
        /// Invokes the handler directly, with no extra checks.
        /// </summary>
        public void Execute(EventHandler<CyCommandClickedEventArgs> handler, object sender, CyCommandClickedEventArgs e)
        {
            handler(sender, e);
        }

        public bool IsValid(CyCommandID commandId)
        {
            // This target handles the bootloader command and nothing else.
            return (commandId == ToolsBootloader);
        }
    }
}
