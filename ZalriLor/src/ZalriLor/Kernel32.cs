/*
 * Win32 interop helpers for finding processes and windows. GetHandleByProcessName walks a Toolhelp
 * process snapshot with Process32First and Process32Next until an entry's executable name equals
 * the given name, then returns that process's main window handle. GetProcessByName instead asks
 * System.Diagnostics for processes by name and hooks an exit handler on the first. ProcessEntry32
 * is the marshaled record the snapshot calls fill.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZalriLor
{
    public class Kernel32
    {
        /// <summary>
        /// Passed by ref to the native snapshot functions, so field order and types follow the
        /// native record layout; szExeFile is an inline 260-character buffer.
        /// </summary>
        public struct ProcessEntry32
        {
            public uint dwSize;            //PROCESSENTRY32结构大小

            public uint cntUsage;            //相关进程的引用数。这个成员在WINDOWS NT中已经被废弃不用

            public uint th32ProcessID;        //进程ID
            public IntPtr th32DefaultHeapID;    //进程默认堆ID
            public uint th32ModuleID;        //可执行模块ID
            public uint cntThreads;            //线程计数
            public uint th32ParentProcessID;    //父进程ID

            public Int32 pcPriClassBase;    //线程优先权

            public uint dwFlags;            //没用

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;        //进程可执行文件的路径
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// 获取活动窗口
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
        public static extern IntPtr GetActiveWindow();

        /// <summary>
        /// 创建系统快照的函数
        /// </summary>
        [DllImport("KERNEL32.DLL ", EntryPoint = "CreateToolhelp32Snapshot")]
        public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);

        /// <summary>
        /// 关闭句柄
        /// </summary>
        [DllImport("KERNEL32.DLL ", EntryPoint = "CloseHandle")]
        public static extern int CloseHandle(IntPtr handle);

        /// <summary>
        /// 获取第一个进程
        /// </summary>
        [DllImport("KERNEL32.DLL ", EntryPoint = "Process32First")]
        public static extern int Process32First(IntPtr handle, ref ProcessEntry32 pe);

        /// <summary>
        /// 遍历进程
        /// </summary>
        [DllImport("KERNEL32.DLL ", EntryPoint = "Process32Next")]
        public static extern int Process32Next(IntPtr handle, ref ProcessEntry32 pe);

        /// <summary>
        /// 遍历进程
        /// </summary>
        /// <param name="ProcessName"></param>
        /// <returns></returns>
        public static IntPtr GetHandleByProcessName(string ProcessName)
        {
            List<ProcessEntry32> peList = new List<ProcessEntry32>();
            // A handle value of zero or below counts as failure: nothing is enumerated and
            // IntPtr.Zero is returned.
            IntPtr handle = CreateToolhelp32Snapshot(0x00000002, 0);
            IntPtr WindowHandle = IntPtr.Zero;
            if ((int)handle > 0)
            {
                ProcessEntry32 pe32 = new ProcessEntry32();
                // The native call reads dwSize to learn the record size, so it is set before
                // Process32First.
                pe32.dwSize = (uint)Marshal.SizeOf(pe32);
                int flag = Process32First(handle, ref pe32);
                // Loops while the native calls return 1. A match sets flag to 2 and breaks, and a
                // zero from Process32Next ends the walk.
                while (flag == 1)
                {
                    IntPtr tempPtr = Marshal.AllocHGlobal((int)pe32.dwSize);
                    Marshal.StructureToPtr(pe32, tempPtr, true);
                    ProcessEntry32 data = (ProcessEntry32)Marshal.PtrToStructure(tempPtr, typeof(ProcessEntry32));
                    Marshal.FreeHGlobal(tempPtr);
                    peList.Add(data);
                    // Exact, case-sensitive comparison, e.g. "app.exe" matches neither "App.exe"
                    // nor "app".
                    if (data.szExeFile == ProcessName)
                    {
                        flag = 2;
                        // The result is IntPtr.Zero if the process has no main window.
                        // GetProcessById throws if the process has exited in the meantime.
                        WindowHandle = System.Diagnostics.Process.GetProcessById((int)data.th32ProcessID).MainWindowHandle;
                        break;
                    }
                    else
                    {
                        flag = Process32Next(handle, ref pe32);
                        continue;
                    }
                }
                // Reached on both the match path and the end-of-list path, so the snapshot handle
                // is closed either way.
                CloseHandle(handle);
            }
            return WindowHandle;
        }

        /// <summary>
        /// Kernel32
        /// </summary>
        public static List<string> processWnd = new List<string>();

        /// <summary>
        /// Returns true when at least one process has the given name, which GetProcessesByName
        /// takes without extension, and subscribes myProcess_Exited on the first one; any exception
        /// yields false.
        /// </summary>
        public static bool GetProcessByName(string processName)
        {
            try
            {
                System.Diagnostics.Process[] theProc = null;
                //检查程序是否已经存在
                theProc = System.Diagnostics.Process.GetProcessesByName(processName);
                if (theProc.Length > 0)
                {
                    theProc[0].Exited += new EventHandler(myProcess_Exited);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }



        /// <summary>
        /// 监控进程的退出事件的处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void myProcess_Exited(object sender, EventArgs e)
        {

        }
    }
}
