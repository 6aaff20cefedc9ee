/*
 * Wraps the native SynoAPI2 fingerprint reader library for a WPF window. One USB device is opened
 * and connected, and its handle is kept in hDev. Enrollment runs on a background thread, and the
 * enrolled fingers of the current user are painted onto the window. The static CurUId and CurFlId
 * pick the user and finger that search, enroll, list and delete calls act on. The device must be
 * opened with OpenDevice and connected with InitDevice first; checkPress then starts
 * RecogThreadProc, which polls the sensor, updates the window's progress bar through its
 * Dispatcher, and on success calls GetFIDs to refresh the finger display.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Threading;
using Renci.SshNet;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLor
{
    public class Recog_SY_Manager
    {
        /// <summary>
        /// Window whose Dispatcher carries UI updates from the enrollment thread, and whose
        /// controls (progress bar, tabs, label, finger grid) this class writes.
        /// </summary>
        private MainWindow mainForm;
        /// <summary>
        /// Native device handle shared by every call. IntPtr.Zero means no device is open:
        /// getDeviceID and GetFIDs open one on demand when it is zero, and CloseDevice sets it back
        /// to zero.
        /// </summary>
        public IntPtr hDev;
        /// <summary>
        /// Static, so every instance and every native call that takes a finger id sees the same
        /// selected finger.
        /// </summary>
        public static int CurFlId;
        /// <summary>
        /// Static user id that scopes search, enrollment checks, finger listing and single-finger
        /// deletion.
        /// </summary>
        public static int CurUId;
        /// <summary>
        /// Enrollment worker thread. checkPress starts a new one only when this is null or the
        /// previous thread has stopped.
        /// </summary>
        private Thread threadAutoTest;
        #region dll
        //USB 设备打开
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_OpenDevice(int nDeviceNum, out IntPtr pHandle);

        //USB 设备关闭
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_CloseDevice(IntPtr pHandle);

        //USB 设备初始化
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_Connect(IntPtr pHandle);

        //采集指纹
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_GetImg(IntPtr pHandle, out uint DWord);

        //指纹检测
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_Detect(IntPtr pHandle);

        //录入指纹
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_DoEnroll(IntPtr pHandle, out int lpnSetp, byte nCheckstep);

        //结束指纹录入
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_FinishEnroll(IntPtr pHandle, int nFgID, int nUIDp, byte[] pHash);

        //检查指纹是否重复录入
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_CheckReEnroll(IntPtr pHandle, int nUID);

        //查找录入库中的指纹
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_Search(IntPtr pHandle, out int pnFgID, out byte pbFlag, byte[] pHash, int nUID);

        //获取芯片序列
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_GetChipID(IntPtr pHandle, byte[] pChipSN, out int pn);

        //获取指纹列表
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_GetFIDs(IntPtr hHandle, ushort[] plsFIDs, out int pnum, int nUID);

        //通过的SID获取UID
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_GetUIDbySID(IntPtr hHandle, out int pnUID, byte[] szSid);

        //通过UID获取SID
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_GetSIDbyUID(IntPtr hHandle, int nUID, byte[] szSid, out int cbSid);

        //删除UID
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_DeleteUIDbyID(IntPtr hHandle, int nUID);

        //删除指纹方法
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_DeleteFgID(IntPtr hHandle, int nFgID, int nUID);

        //获取指纹标志
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_FP_GetRegFlag(IntPtr hHandle, out int pnFlag, int nFgID = 0, int nUID = 0);

        //创建一个文件
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_CreateFile(IntPtr pHandle, char[] szFileName, int nFileSize = 2048);

        //删除某个文件
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_DeteleFile(IntPtr pHandle, char[] szFileName);

        //往文件写数据
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_WriteDataByFileName(IntPtr pHandle, byte[] pData, int nLen, char[] szFileName, uint nOff = 0);

        //读取文件数据
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_ReadDataByFileName(IntPtr pHandle, byte[] pData, ref int nReadLen, char[] szFileName, uint nOff = 0);

        //删除文件数据
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_DeleteDataByFileName(IntPtr pHandle, char[] szFileName, uint nOff = 0, int nDelLen = 0);

        //设置马达用途
        [DllImport("SynoAPI2", CallingConvention = CallingConvention.StdCall)]
        static extern int SY2_SetMotor(IntPtr pHandle, byte[] pSetData, int nDelLen = 5);


        #endregion
        #region 参数
        //芯片序列
        public byte[] tempbyte = new byte[32];
        /// <summary>
        /// Motor settings buffer. SetMotor fills the first 7 of its 12 bytes and sends 7 of them.
        /// </summary>
        public byte[] motordata = new byte[12];
        /// <summary>
        /// Shared SID buffer: GetUIDbySID reads it as input, while GetSIDbyUID lets the library
        /// write into it.
        /// </summary>
        public byte[] szSID = new byte[32];
        /// <summary>
        /// Five slots for finger ids that SY2_FP_GetFIDs fills. GetFIDs compares them with finger
        /// indexes 0 to 4.
        /// </summary>
        public ushort[] FIDs_temp = new ushort[5];
        /// <summary>
        /// Loop flag for RecogThreadProc. It is set to true when the thread starts, and
        /// CancleDevice clears it after the user confirms, which ends the loop at its next check.
        /// </summary>
        public bool CancleEn = true;
        /// <summary>
        /// Every file method uses this name, so changing it retargets all of them. It is passed
        /// with a terminating zero.
        /// </summary>
        public String sFileName = "TestFile";
        #endregion

        public Recog_SY_Manager(MainWindow mainf)
        {
            mainForm = mainf;
        }
     
        public bool OpenDevice()
        {
            try
            {
                // Opens device number 0. The return code is not checked; success is judged only by
                // whether a non-zero handle came back.
                int i = SY2_OpenDevice(0, out hDev);
                if (IntPtr.Zero != hDev)
                {
                    mainForm.Dispatcher.Invoke(new Action(delegate
                    {
                    }));
                    return true;
                }
                else
                {
                    mainForm.Dispatcher.Invoke(new Action(delegate
                    {
                    }));
                    // The failure message is shown on the calling thread and blocks it until
                    // dismissed.
                    System.Windows.Forms.MessageBox.Show("fail");
                    return false;
                }
            }
            catch (Exception ex)
            {

                throw;
            }

        }

        public bool CloseDevice()
        {
            try
            {
                // Only a native return of 0 counts as closed, and then the handle is cleared.
                if (SY2_CloseDevice(hDev) == 0)
                {
                    hDev = IntPtr.Zero;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {

                throw;
            }


        }

        public bool InitDevice()
        {
            try
            {
                // Only a native return of 0 counts as a successful connect; any other code shows a
                // message box and returns false.
                if (SY2_FP_Connect(hDev) == 0)
                {
                    mainForm.Dispatcher.Invoke(new Action(delegate
                    {
                    }));
                    return true;
                }
                else
                {
                    mainForm.Dispatcher.Invoke(new Action(delegate
                    {
                    }));
                    System.Windows.Forms.MessageBox.Show("Connect fail");
                    return false;
                }
            }
            catch (Exception ex)
            {

                throw;
            }

        }

        public int CancleDevice()
        {
            // Only a Yes answer clears CancleEn; the method returns 0 whichever button is pressed.
            if (System.Windows.Forms.MessageBox.Show("确定取消录入？", "", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                CancleEn = false;
            }
            return 0;
        }
        public void getDeviceID(MainWindow from)
        {
            // An open device is reused rather than opened again.
            if (hDev == IntPtr.Zero)
                SY2_OpenDevice(0, out hDev);
            string str = "";
            for (int i = 0; i < tempbyte.Length; i++)
            {
                // {0:X} has no padding, so bytes 0x05 and 0xFF give "5,FF,".
                str += string.Format("{0:X}", tempbyte[i]) + ",";

            }
        }

        public void checkPress()
        {
            // A running enrollment is left alone, so calling this again while the thread is alive
            // does not start a second polling loop on the same handle.
            if (threadAutoTest == null || threadAutoTest.ThreadState == ThreadState.Stopped)
            {
                try
                {
                    if (threadAutoTest != null)
                    {
                        threadAutoTest.Abort();
                    }
                    threadAutoTest = new Thread(new ThreadStart(RecogThreadProc));
                    threadAutoTest.Start();
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Two phases drive this method. While InputStatus is true it waits for a press and
        /// searches the user's library: a non-zero result (not found) moves to the enroll phase and
        /// sets progress to 10, while a match asks for a different finger. In the enroll phase each
        /// press adds one DoEnroll step until progress reaches 100. removeStartStep0 makes the loop
        /// wait for the finger to lift (detect returns 2) before it handles the next press, so one
        /// touch counts once.
        /// </summary>
        private void RecogThreadProc()
        {
            try
            {
                bool removeStartStep0 = false;
                bool InputStatus = true;
                int stepSum;
                byte bFlag;
                CancleEn = true;
                while (CancleEn)
                {
                    if (InputStatus == true)
                    {
                        // After a press has been handled, nothing more happens until the sensor
                        // reports the finger has been removed.
                        if (removeStartStep0 == true)
                        {
                            if (SY2_FP_Detect(hDev) == 2)
                            {
                                removeStartStep0 = false;
                            }
                        }
                        else if (SY2_FP_Detect(hDev) == 0)//检测到指纹
                        {
                            int nFgID;
                            // No hash buffer is passed, and the search is limited to the current
                            // user's enrolled fingers.
                            int searchResult = SY2_FP_Search(hDev, out nFgID, out bFlag, null, Recog_SY_Manager.CurUId);
                            {
                                // Set whatever the search result is, so a rejected finger also has
                                // to be lifted before the next try.
                                removeStartStep0 = true;
                                if (searchResult != 0)//指纹不存在
                                {
                                    InputStatus = false;
                                    mainForm.Dispatcher.Invoke(new Action(delegate
                                    {
                                        mainForm.ReprogressBar.Value = 10;
                                    }));
                                }
                                else
                                {
                                    // This message box opens on the worker thread and stalls
                                    // polling until it is dismissed.
                                    System.Windows.Forms.MessageBox.Show("请更换手指");
                                }
                            }
                        }
                    }
                    else
                    {
                        if (removeStartStep0 == true)
                        {
                            if (SY2_FP_Detect(hDev) == 2)
                            {
                                removeStartStep0 = false;
                            }
                        }
                        else if (SY2_FP_Detect(hDev) == 0)//检测到指纹
                        {
                            System.Threading.Thread.Sleep(50);
                            // The library reports cumulative progress in stepSum, which becomes
                            // the progress bar value directly; 100 or more means capture is
                            // complete. For example, steps that return 35 and then 100 show 35 and
                            // then end capture.
                            SY2_FP_DoEnroll(hDev, out stepSum, 0);
                            mainForm.Dispatcher.Invoke(new Action(delegate
                            {
                                // Invoke is synchronous, so stepSum is read here before the next
                                // enroll step can change it.
                                mainForm.ReprogressBar.Value = stepSum;
                            }));
                            if (stepSum >= 100)
                            {
                                // The re-enroll check decides the outcome. 0 finishes: it switches
                                // to tab3, sets the status text and refreshes the finger list. 48
                                // reconnects the device. 53 reconnects and returns to tab1. Any
                                // other code does nothing.
                                switch (SY2_FP_CheckReEnroll(hDev, CurUId))
                                {
                                    case 0://录入成功
                                        mainForm.Dispatcher.Invoke(new Action(delegate
                                        {
                                            // GetFIDs writes UI controls, so it is called here
                                            // inside the Dispatcher delegate rather than on the
                                            // worker thread.
                                            mainForm.tbCrtl_Recog.SelectedItem = mainForm.tab3;
                                            mainForm.tbl_enterstatus.Text = "录入完成";
                                            //获取指纹列表

                                            GetFIDs(mainForm);
                                        }));
                                        break;
                                    case 48://已有这个指纹录入
                                        SY2_FP_Connect(hDev);
                                        break;
                                    case 53://指纹相似只有前两个手指反回
                                        SY2_FP_Connect(hDev);
                                        mainForm.Dispatcher.Invoke(new Action(delegate
                                        {
                                            mainForm.tbCrtl_Recog.SelectedItem = mainForm.tab1;
                                        }));
                                        break;
                                    default:
                                        break;
                                }

                                // Leaves the while loop whatever the check returned, so the thread
                                // ends after one complete capture.
                                break;
                            }
                            else
                            {
                                // A step below 100 waits for the finger to lift before the next
                                // enroll step.
                                removeStartStep0 = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the loop ends the thread after showing its message.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }


        //查询指纹是否存在
        public bool SearchFIDStatu(int mUid, int mFid)
        {

            return true;
        }
        //查询绑定指纹列表 输出指纹列表方法
        public int GetFIDs(MainWindow mainform)
        {
            // Reads the current user's finger ids, shows them as a comma list in lb_RecogInof, and
            // colors the rectangles finger_0 to finger_4 in mainform.rec. Enrolled fingers get
            // #FF5050FF and the rest #FFFFFFE1. It touches controls, so it must run on the UI
            // thread. Example: FIDs_temp {1,3} with nnum 2 gives the label "1,3," and colors
            // finger_1 and finger_3 as enrolled.
            int nnum = 0;
            int i = 0;
            // An open device is reused rather than opened again.
            if (hDev == IntPtr.Zero)
                SY2_OpenDevice(0, out hDev);
            // The enrolled fingers of the current user fill FIDs_temp, nnum of them.
            SY2_FP_GetFIDs(hDev, FIDs_temp, out nnum, CurUId);
            // All painting and the label update happen on the first pass, where i is 0.
            for (i = 0; i < 4; i++)
            {
                string vhname = "";
                for (int i1 = 0; i1 < nnum; i1++)
                {
                    vhname += FIDs_temp[i1] + ",";
                }
                // With nnum 0 the inner search finds nothing, so all five rectangles get the pale
                // color.
                if (nnum >= 0 && i == 0)
                {
                    for (int i1 = 0; i1 < 5; i1++)
                    {
                        string Finger_Name = "";
                        System.Windows.Media.Brush fillcolor;
                        bool finded = false;
                        for (int i2 = 0; i2 < nnum; i2++)
                        {

                            // Finger ids are matched against the rectangle index, so only ids 0 to
                            // 4 can be shown as enrolled.
                            if (i1 == FIDs_temp[i2])
                            {
                                Finger_Name = "finger_" + i1;
                                fillcolor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF5050FF"));
                                SetNotEditable(mainform.rec, Finger_Name, fillcolor);
                                finded = true;
                                break;
                            }

                        }
                        if (finded == false)
                        {
                            Finger_Name = "finger_" + i1;
                            fillcolor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFE1"));
                            SetNotEditable(mainform.rec, Finger_Name, fillcolor);
                        }
                    }
                }
                if (i == 0)
                {
                    // An empty list is replaced by a placeholder message, so the label never ends
                    // up blank.
                    if (vhname.Length < 1)
                        vhname = "没有存在指纹~";
                    mainForm.lb_RecogInof.Content = vhname;
                }
                nnum = 0;
            }
            return nnum;
        }
        /// <summary>
        /// Sets Fill on every Rectangle that is a direct child of the grid and has the given name.
        /// Nested children are not searched, and a name with no match changes nothing.
        /// </summary>
        private void SetNotEditable(System.Windows.Controls.Grid Grid1, string name, System.Windows.Media.Brush br)
        {
            foreach (System.Windows.UIElement rt in Grid1.Children)
            {
                if (rt is Rectangle && ((Rectangle)rt).Name == name)
                    ((Rectangle)rt).Fill = br;
            }
        }
        //删除当前流程
        public int DeleteFgID()
        {
            // Removes finger CurFlId of user CurUId. The native result is not passed on; 0 is
            // returned.
            SY2_FP_DeleteFgID(hDev, CurFlId, CurUId);
            return 0;
        }
        //删除当前UID 下去全部流程
        public int DeleteAllFgId(int mUid)
        {
            // Starts at -1 but is always overwritten by the native result, because exceptions are
            // rethrown.
            int ret = -1;
            try
            {
                // Deletes by the given user id; since exceptions are rethrown, the value returned
                // is always the native result.
                ret = Recog_SY_Manager.SY2_FP_DeleteUIDbyID(hDev, mUid);
            }
            catch (Exception e)
            {

                throw;
            }

            return ret;
        }

        //获取芯片ID
        public int GetChipID()
        {
            return 0;
        }
        //SID--UID
        public int GetUIDbySID()
        {
            int UID = 0;
            // szSID is the input here. The returned value is whatever the library wrote to the out
            // parameter.
            SY2_GetUIDbySID(hDev, out UID, szSID);
            return UID;
        }
        //UID--SID
        public int GetSIDbyUID()
        {
            int cbSID = 0;
            // Fills szSID for CurUId. The SID length in cbSID is not passed back, and the method
            // returns 0.
            SY2_GetSIDbyUID(hDev, CurUId, szSID, out cbSID);
            return 0;
        }
        //获取流程名称和描述（预留）
        public int GetFgName()
        {
            return 0;
        }
        //设置流程名称和描述（预留）
        public int SetFgName()
        {
            return 0;
        }
        //获取指纹标志（预留）
        public int GetRegFlag()
        {
            return 0;
        }
        //查询联想方法（预留）
        public int SearchLenovo()
        {
            return 0;
        }
        //SRAM 写入数据（预留）
        public int WriteDataByAddr()
        {
            return 0;
        }
        //SRAM 读取数据（预留）
        public int ReadDataByAddr()
        {
            return 0;
        }
        //SRAM 删除数据（预留）
        public int DeleteDataByAddr()
        {
            return 0;
        }
        //文件系统中创建文件，szFileName文件名
        public int CreateFile()
        {
            // The name is sent as a zero-terminated char array, and the size 1024 replaces the
            // declaration's default of 2048.
            SY2_CreateFile(hDev, (sFileName + "\0").ToCharArray(), 1024);
            return 0;
        }

        //文件系统中删除文件，szFileName文件名
        public int DeleteFile()
        {
            // The same zero-terminated sFileName is used, so this removes the file that CreateFile
            // made.
            SY2_DeteleFile(hDev, (sFileName + "\0").ToCharArray());
            return 0;
        }

        // szFileName 文件名  pData 读取内容的缓冲区, nReadLen为需要读取的长度
        public int ReadDataByFileName()
        {
            int leng = 5;
            byte[] bts = new byte[10];
            // Asks for 5 bytes from offset 0 into a 10-byte buffer. The length is passed by ref so
            // the library can report the count actually read.
            SY2_ReadDataByFileName(hDev, bts, ref leng, (sFileName + "\0").ToCharArray(), 0);
            return 0;
        }

        // 删除文件特定位置的数据， szFileName 文件名
        public int DeleteDataByFileName()
        {
            int leng = 5;
            // Deletes 5 bytes starting at offset 0 of the named file.
            SY2_DeleteDataByFileName(hDev, (sFileName + "\0").ToCharArray(), 0, leng);
            return 0;
        }
        // 往已创建的文件名里写数据， szFileName  pData  nLen
        public int WriteDataByFileName()
        {
            int leng = 5;
            byte[] bts = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55 };
            // Writes the five fixed bytes at offset 0, which is the same range that
            // ReadDataByFileName and DeleteDataByFileName use.
            SY2_WriteDataByFileName(hDev, bts, leng, (sFileName + "\0").ToCharArray(), 0);
            return 0;
        }
        //密码授权匹配方式保存密码（预留）
        public int SavePassword()
        {
            return 0;
        }
        //密码授权匹配方式获取密码（预留）
        public int GetPassword()
        {
            return 0;
        }

        /// <summary>
        /// Sends seven fixed settings bytes; the length 7 overrides the declaration's default of 5.
        /// The remaining bytes of motordata are not sent, and the native result is not returned.
        /// </summary>
        public int SetMotor()
        {
            motordata[0] = 0;
            motordata[1] = 0;
            motordata[2] = 250;
            motordata[3] = 0;
            motordata[4] = 100;
            motordata[5] = 100;
            motordata[6] = 3;

            SY2_SetMotor(hDev, motordata, 7);
            return 0;
        }

    }
}
