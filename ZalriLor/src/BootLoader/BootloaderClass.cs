/*
 * Drives a firmware update for a HID mouse through the CyBootLoaderHost library. m_GetUpdateThread
 * fetches or reuses an image under the per-user firmware folder and checks its MD5. ExecuteUpdate
 * then sends a bootloader command over HID, and the port table's selection callback builds a
 * transport handler for the port that appears. ExecuteOperation passes that handler, PathFile and
 * the LogEvent, ActionFinished and ProgressUpdate callbacks to a CyBootloaderHostController.
 * Shared fields carry state between steps: PathFile comes from the download, m_transportHandler
 * from port selection, and m_CurrentMode with IsBootLoader decides whether detection is announced.
 * FlushMemory is a separate helper that collects garbage and trims the process working set.
 */
using System;
using System.Runtime.InteropServices;
using CyDesigner.Common.Base;
using CyDesigner.Common.Tools.CyBootLoaderHost;
using CyDesigner.Common.Transport;
using CyDesigner.Common.Transport.DataTransfer;
using CyDesigner.Common.Transport.GUI;

namespace BootLoader
{
    public class BootloaderClass
    {
        #region 基础类调用
        dorriRio.SFtpClass mySftp = new dorriRio.SFtpClass();
        #endregion

        #region 变量声明
        /// <summary>
        /// Set to true once a port's transport handler is being created, and reset on failure or
        /// when no port is present. While it is true, ExecuteUpdate sends nothing.
        /// </summary>
        public bool IsBootLoaderMode;
        public string PathFile;
        ICyTransportHandler m_transportHandler;
        public ZalriLor.HIDCommonClass m_MyHID = new ZalriLor.HIDCommonClass();
        /// <summary>
        /// Vendor ID parsed from a hex string; FindDevice pairs it with each entry of mouse_PID in
        /// turn.
        /// </summary>
        int mouse_VID = Convert.ToInt32("1A81", 16);//0x1a81 老产品
        /// <summary>
        /// Candidate product IDs, tried in array order by FindDevice; the first one
        /// ExitfindMyDevice accepts ends the search.
        /// </summary>
        int[] mouse_PID = { Convert.ToInt32("2803", 16), Convert.ToInt32("2801", 16) };

        /// <summary>
        /// Created by InitCyBootloaderTabel; TableApplyFilter dereferences it, so
        /// InitCyBootloaderTabel has to run first.
        /// </summary>
        private CyPortTable m_table;

        /// <summary>
        /// Latch that lets Message(0, ...) fire only once per detection in AT mode; it is cleared
        /// when the selection handler receives no port.
        /// </summary>
        public bool IsBootLoader;
        #endregion

        #region 委托声明
        public delegate void DelegateForm(int Type, string title, string BootloaderName, string Path);
        public event DelegateForm DelegateFormEvent;

        /// <summary>
        /// Starts as MT (value 0). ExecuteUpdate sets it to AT when a HID send succeeds, and the
        /// selection handler switches it back to MT after announcing the bootloader.
        /// </summary>
        public CyBootloaderUpdateMode m_CurrentMode;

        /// <summary>
        /// Receives percentages forwarded unchanged by ProgressUpdate from the bootloader
        /// controller.
        /// </summary>
        public delegate void UpdateBar(int Value);
        public event UpdateBar UpdateBarEvent;

        public enum CyBootloaderUpdateMode
        {
            MT = 0,
            AT = 1
        }
        #endregion

        public void AddHelp()
        {
            var app = CyApp.GetCurrentApp();
        }

        #region 添加列表
        /// <summary>
        /// 初始化列表
        /// </summary>
        public void InitCyBootloaderTabel()
        {
            // Binds the selection callback and the shared host settings; the table reports port
            // changes through Selection_SelectionChanged.
            m_table = new CyPortTable(CyBootloaderHostController.SUPPORTED_PROTOCOLS,
                                      Selection_SelectionChanged,
                                      BootLoaderHostSettings, BootLoaderHostSettings);
        }
        #endregion

        #region 设备配置
        /// <summary>
        /// Read through CyApp.AquireSettings on every access; this class keeps no copy.
        /// </summary>
        public static CyBootLoaderHostSettings BootLoaderHostSettings
        {
            get
            {
                return CyApp.AquireSettings<CyBootLoaderHostSettings>();
            }
        }

        /// <summary>
        /// Null until UpdateDeviceConfiguration stores a handler, which is why
        /// UpdateDeviceConfiguration and RemoveCurrentSettings test it before use.
        /// </summary>
        CyTransportOptions TransportOptions
        {
            get
            {
                if (m_transportHandler != null)
                {
                    return m_transportHandler.Options;
                }

                return null;
            }
        }

        /// <summary>
        /// 事件执行结果
        /// </summary>
        /// <param name="Cmd"> 0：表示检测到Bootloader
        /// 1：未检测到BootLoader
        /// 2：表示更新完成
        /// 3：表示检测到新版升级固件
        /// 4：表示更新失败</param>
        /// <param name="title"></param>
        /// <param name="Device"></param>
        /// <param name="Path"></param>
        public void Message(int Cmd, string title, string Device, string Path)
        {
            // With no subscriber the result is dropped.
            if (DelegateFormEvent != null)
                DelegateFormEvent(Cmd, title, Device, Path);
        }

        /// <summary>
        /// Three outcomes. A good port creates the handler, runs the validations and, in AT mode,
        /// announces the bootloader once. A port reported with an error gets the bootloader command
        /// sent again over HID. No port clears both flags and reports code 1. An exception while
        /// building the handler also reports code 1.
        /// </summary>
        private void Selection_SelectionChanged(object sender, CyPortSelectionChangedArgs e)
        {
            CyBootLoaderHostSettings settings = CyApp.AquireSettings<CyBootLoaderHostSettings>();
            CyErr err = e.Err;
            CyPort port = e.Port;
            ICyTransportHandler transportHandler = null;

            if (port != null)
            {
                if (err.IsOk)
                {
                    try
                    {

                        // Set before the handler is created; the catch block resets it if creation
                        // throws.
                        IsBootLoaderMode = true;//表示进入Bootloader

                        transportHandler = e.Port.CreateTransportHandler(settings);

                        UpdateDeviceConfiguration(transportHandler);

                        UpdateCommandEnablement();
                        // Example: ExecuteUpdate's send succeeded, so the mode is AT. The first
                        // good port here sets IsBootLoader and switches the mode to MT, so a
                        // second selection event raises no further Message(0).
                        if (m_CurrentMode == CyBootloaderUpdateMode.AT)
                        {
                            if (!IsBootLoader)
                            {
                                IsBootLoader = true;
                                m_CurrentMode = CyBootloaderUpdateMode.MT;
                                Message(0, "检测到Bootloader", e.Port.Name, PathFile);
                            }
                        }
                    }
                    catch (Exception EX)
                    {
                        IsBootLoaderMode = false;
                        Message(1, "未检测到Bootloader", "", "");
                    }
                }
                else
                {
                    //进行AT更新
                    Byte[] OutBuff = new Byte[65];
                    // Byte 0 stays zero and the command goes in byte 1 of the 65-byte buffer, the
                    // same layout ExecuteUpdate uses.
                    OutBuff[1] = ZalriLor.CommandManager.CMD_BOOTLOADER;
                    m_MyHID.SendToDevice64(OutBuff);
                }
            }
            else
            {

                // Losing the port resets the latch, so a later detection can be announced again.
                IsBootLoader = false;
                IsBootLoaderMode = IsBootLoader;
                Message(1, "未检测到Bootloader", "", "");

            }
        }

        /// <summary>
        /// I2C handlers are wrapped before being stored, so the rest of the class works with the
        /// wrapper; other transports are stored as given.
        /// </summary>
        private void UpdateDeviceConfiguration(ICyTransportHandler transportHandler)
        {
            if (transportHandler is CyI2cTransportHandler)
            {
                transportHandler = new CyI2cTransportWrapper(transportHandler as CyI2cTransportHandler);
            }

            m_transportHandler = transportHandler;

            if (TransportOptions != null)
            {
                TransportOptions.Dock = System.Windows.Forms.DockStyle.Fill;
                // Removing before adding keeps exactly one subscription, even if the same options
                // object passes through here twice.
                TransportOptions.OnOptionsChanged -= HandleTransportOptionsChanged;
                TransportOptions.OnOptionsChanged += HandleTransportOptionsChanged;
            }
        }
        #endregion

        #region 验证设备是否支持
        /// <summary>
        /// 设备验证是否文件是否存在、验证是否可以识别、验证是否协议转换是否正确、
        /// </summary>
        private void UpdateCommandEnablement()
        {
            // Runs the checks in sequence, each only while err is still Ok: the cyacd file at
            // PathFile, then the security key, then the transport options. Any exception is caught
            // here, so both callers carry on regardless.
            try
            {
                CyErr err = CyErr.Ok;
                if (err.IsOk)
                {
                    err = CyBootloaderHostController.ValidateCyacdFile(PathFile);
                }

                if (err.IsOk)
                {
                    var securityKeyResult = GetSecurityKeyAsByteArray();
                    err = securityKeyResult.Error;
                    if (err.IsOk)
                    {
                        err = CyBootloaderHostController.ValidateScrtKey(securityKeyResult.Value);
                    }
                }

                if (err.IsOk)
                {
                    err = CyBootloaderHostController.ValidateOptions(TransportOptions);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The local err starts as Ok, so the branch always runs; the result wraps ret, which is
        /// never assigned and stays null.
        /// </summary>
        private CyRsltOrErr<byte[]> GetSecurityKeyAsByteArray()
        {
            CyErr err = CyErr.Ok;
            byte[] ret = null;
            CyRsltOrErr<byte[]> result = null;

            if (err.IsOk)
            {
                result = new CyRsltOrErr<byte[]>(ret);
            }

            return result;
        }

        #endregion

        #region 执行更新

        /// <summary>
        /// 执行自动更新程序
        /// </summary>
        public void ExecuteUpdate()
        {
            // Acts only while no bootloader port has been seen; IsBootLoaderMode is set by the
            // port selection handler.
            if (!this.IsBootLoaderMode)
            {

                //进行AT更新
                Byte[] OutBuff = new Byte[65];
                OutBuff[1] = ZalriLor.CommandManager.CMD_BOOTLOADER;
                // A true return from SendToDevice64 means AT. A failed first send is retried once:
                // false then true ends in AT, and false twice leaves MT.
                m_CurrentMode = m_MyHID.SendToDevice64(OutBuff) ? CyBootloaderUpdateMode.AT : CyBootloaderUpdateMode.MT;

                if (m_CurrentMode == CyBootloaderUpdateMode.MT)
                {
                    m_CurrentMode = m_MyHID.SendToDevice64(OutBuff) ? CyBootloaderUpdateMode.AT : CyBootloaderUpdateMode.MT;
                }
            }
        }

        /// <summary>
        /// 执行自动更新程序
        /// </summary>
        public void ExecuteOperation(CyBootloadAction action)
        {
            try
            {
                CyRsltOrErr<byte[]> securityKeyResult = GetSecurityKeyAsByteArray();
                CyErr err = securityKeyResult.Error;
                byte scrt = 0;
                // The controller reports back through the three callbacks: LogEvent,
                // ProgressUpdate, and ActionFinished at the end. scrt is passed as zero.
                CyBootloaderHostController cyBootloaderUpdater = new CyBootloaderHostController(m_transportHandler, PathFile, securityKeyResult.Value, scrt, LogEvent, ActionFinished, ProgressUpdate);
                // Cleared before each run, because ActionFinished judges success only by whether
                // LogEvent has set it since.
                m_error = null;
                // If validation fails, the operation never starts and code 4 is raised here
                // instead of from ActionFinished.
                if (cyBootloaderUpdater.ValidateSettings().IsOk)
                {
                    cyBootloaderUpdater.ExecuteOperation(action);
                }
                else
                {
                    Message(4, "更新失败", "", "");
                }

            }
            catch (Exception EX)
            {
                Message(4, "更新失败：" + EX.Message, "", "");
            }

        }
        #endregion

        #region 析构函数
        /// <summary>
        /// Unhooks the handler attached in UpdateDeviceConfiguration, then saves the transport
        /// options.
        /// </summary>
        private void RemoveCurrentSettings()
        {
            if (TransportOptions != null)
            {
                TransportOptions.OnOptionsChanged -= HandleTransportOptionsChanged;
                TransportOptions.SaveSettings();
            }
        }
        #endregion

        #region 事件处理区域
        /// <summary>
        /// Revalidates on every options change, so the checks see the latest transport settings.
        /// </summary>
        private void HandleTransportOptionsChanged(object sender, EventArgs e)
        {
            UpdateCommandEnablement();
        }
        #endregion

        #region 设备相应
        /// <summary>
        /// 查找设备
        /// </summary>
        public void FindDevice(IntPtr MyHandle)
        {
            // The HID helper is switched to read events and given the window handle before any
            // search runs.
            if (!m_MyHID.isReadEvent)
            {
                m_MyHID.isReadEvent = true;
            }

            m_MyHID.frmMouseHandle = MyHandle;

            // Example: if the first PID matches, the second is never tried; if neither matches,
            // the loop ends with no further effect here.
            for (int i = 0; i < mouse_PID.Length; i++)
            {
                if (m_MyHID.ExitfindMyDevice(mouse_VID, mouse_PID[i], ZalriLor.HIDCommonClass.Devices.Mouse))
                {
                    break;
                }
            }
        }
        #endregion

        public void TableApplyFilter()
        {
            m_table.ApplyFilter();
        }

        #region 共用模块 

        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        public static extern bool InternetGetConnectedState(int Description, int ReservedValue);

        #endregion

        #region 更新Bootloader
        // The controller logs only failures, so a logged message marks the operation failed.
        string m_error;
        /// <summary>
        /// Keeps only the latest message, overwriting any earlier one.
        /// </summary>
        void LogEvent(string message)
        {
            m_error = message;
        }
        /// <summary>
        /// Reports code 2 if LogEvent never ran since ExecuteOperation cleared m_error; otherwise
        /// it reports code 4 with the last logged text.
        /// </summary>
        void ActionFinished()
        {
            if (m_error == null)
                Message(2, "更新完成", "", "");
            else
                Message(4, "更新失败：" + m_error, "", "");
        }
        void ProgressUpdate(int percent)
        {
            if (UpdateBarEvent != null)
                UpdateBarEvent(percent);
        }

        /// <summary>
        /// 确认是否下载更新
        /// </summary>
        public void m_GetUpdateThread(string ServerDownPath, string SaveTempPath, string FileMD5)
        {
            // Both arguments must be non-empty, or nothing happens and PathFile is left as it was.
            // An existing file is hashed instead of downloaded. On an MD5 mismatch the file is
            // deleted and fetched once more, and a second mismatch deletes the new download too.
            if (!String.IsNullOrEmpty(ServerDownPath) && !String.IsNullOrEmpty(SaveTempPath))
            {
                //获取文件是否存在
                string fileMD5 = String.Empty;

                // SaveTempPath is appended with no separator, e.g. "\fw.cyacd" gives
                // "<AppData>\ZalriLor\Firmware\fw.cyacd".
                PathFile = GetDoFilePath() + SaveTempPath;

                if (!System.IO.File.Exists(PathFile))
                {
                    // DownloadUpdateFile fills fileMD5 through ref, and the comparison below uses
                    // that value.
                    mySftp.DownloadUpdateFile(ServerDownPath, PathFile, ref fileMD5);
                }
                else
                {
                    fileMD5 = mySftp.GetMD5HashFromFile(PathFile);
                }



                //比较MD5码是否相同
                if (FileMD5 == fileMD5)
                {
                    // On a match the file stays at PathFile and is handed to the UI as Path.
                    Message(3, "检测到新版固件", "", PathFile);
                    return;
                }
                else
                {
                    //删除本地文件
                    if (System.IO.File.Exists(PathFile))
                    {
                        //删除
                        System.IO.File.Delete(PathFile);
                    }

                    // Second and last attempt; there is no further retry after it.
                    mySftp.DownloadUpdateFile(ServerDownPath, PathFile, ref fileMD5);

                    //再次比较MD5码是否相同
                    if (FileMD5 == fileMD5)
                    {
                        Message(3, "检测到新版固件", "", PathFile);
                    }
                    else if (System.IO.File.Exists(PathFile))
                    {
                        //删除
                        System.IO.File.Delete(PathFile);
                    }
                }
            }

        }

        /// <summary>
        /// 获取执行目录
        /// </summary>
        /// <returns></returns>
        public string GetDoFilePath()
        {
            // Per-user application data folder, created on first use so the download can write
            // into it.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ZalriLor\Firmware";

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return path;
        }


        /// <summary>
        /// 检查本机是否互联网连接。
        /// </summary>
        public static bool IsConnectInternet()
        {
            return InternetGetConnectedState(0, 0);
        }

        public bool GetUpdateFile(string ServerDownPath, string SaveTempPath, string FileMD5)
        {
            bool state = false;

            return state;
        }
        #endregion
    }

    #region 内存回收
    /// <summary>
    /// Static helper that forces a garbage collection, waits for finalizers, then on NT-family
    /// Windows trims the process working set.
    /// </summary>
    public class FlushMemory
    {
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);
        public static void Flush()
        {
            //强制回收.
            GC.Collect();

            //挂起当前线程，直到处理终结器队列的线程清空该队列为止。
            GC.WaitForPendingFinalizers();

            // Passing -1 for both sizes asks Windows to trim the working set; this only happens on
            // Win32NT platforms.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                //回收windows进程占用的内存.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
    }
    #endregion
}
