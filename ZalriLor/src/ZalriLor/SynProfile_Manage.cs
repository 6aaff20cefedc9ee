/*
 * Keeps mouse profiles, last-used selections and color-picker rows in a local SQLite database
 * through SQLiteHelper, and steps queued profile packets out to the device. A profile is
 * serialized to bytes by JsonHelper and stored in the Datas column of LocalMouseProfile, keyed by
 * PID; DefaultMouseProfileValue holds default profile data; LastValue row PID 1 holds the last
 * chosen type and indexes; ColorPickers holds eight RGB strings per row plus Start and ColorIndex.
 * Most writers turn any exception into false, while IsExits, GetProfileNames, the entity loaders
 * and the link-name readers let it reach the caller. Three static fields are shared by every
 * caller: howBag and sendProfileData drive packet sending, and SavePross holds the save thread.
 */
using System;
using System.Threading;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using UserControlEx;

namespace ZalriLor
{
    /// <summary>
    /// Every member is static, so the fields below are shared by all callers, including the
    /// background save thread.
    /// </summary>
    public class SynProfile_Manage
    {
        /// <summary>
        /// Index into sendProfileData of the packet most recently handled. SendMouseProfileData
        /// increments it before reading, so a call with howBag at 0 sends element 1, not element 0.
        /// Nothing in this class resets it.
        /// </summary>
        public static int howBag = 0;
        /// <summary>
        /// Packets queued for the device. SendMouseProfileData sends one per call, and it finishes
        /// the switch once howBag passes the last index.
        /// </summary>
        public static List<byte[]> sendProfileData = new List<byte[]>();
        /// <summary>
        /// Most recent thread started by SaveProfileThread; null until the first save request.
        /// </summary>
        public static Thread SavePross;

        /// <summary>
        /// Rebuilds FwProfileNames from slots 0 to 4 of MainWindow.MProfile_Entity, using the slot
        /// number as EmpID. MProfile_Entity must hold at least five entries, or the indexer throws.
        /// </summary>
        public static void SynFwName()
        {
            // Cleared first so repeated calls replace the five names rather than append them.
            MainWindow.FwProfileNames.Clear();
            for (int i = 0; i < 5; i++)
            {
                string n = Encoding.UTF8.GetString(MainWindow.MProfile_Entity[i].ProfileName);
                // Strips the zero padding of a fixed-size name buffer, so the bytes of "Game"
                // followed by zeros become "Game". Only trailing zeros go; a zero inside the name
                // stays in the string.
                n = n.TrimEnd((Char)0x0);
                MainWindow.FwProfileNames.Add(new EmpProfile() { Name = n, EmpID = i });
            }
        }

        //更新PolyIndex
        public static bool UpdatePolyIndex(int Index)
        {
            // Writes the given index into PolyIndex of the LastValue row whose PID is 1. The
            // result is whatever SQLiteHelper.UpdateData reports, and any exception becomes false.
            try
            {
                int PID = 1;
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@Pid",DbType.Int32),
                               new SQLiteParameter("@index",DbType.Int32)
                          };

                parameters[0].Value = PID;
                parameters[1].Value = Index;
                if (SQLiteHelper.UpdateData("update LastValue set PolyIndex=@index  where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        //更新配置文件类型
        public static bool UpdateProfileType(int mType)
        {
            // Same pattern as UpdatePolyIndex, but it writes the LastProfileType column of
            // LastValue row 1.
            try
            {
                int PID = 1;
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@Pid",DbType.Int32),
                               new SQLiteParameter("@LastProfileType",DbType.Int32)
                          };

                parameters[0].Value = PID;
                parameters[1].Value = mType;
                if (SQLiteHelper.UpdateData("update LastValue set LastProfileType=@LastProfileType  where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //更新OnboardIndex
        public static bool UpdateOnboardIndex(int Pid, int type, int OnboardIndex)
        {
            try
            {
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@Pid",DbType.Int32),
                               new SQLiteParameter("@index",DbType.Int32)
                          };
                parameters[0].Value = Pid;
                parameters[1].Value = OnboardIndex;
                // The same value goes into one of two columns: type 0 writes OnboardIndex, and any
                // other type writes LocalPid. For example, UpdateOnboardIndex(1, 2, 7) sets
                // LocalPid to 7 on row PID 1 and leaves OnboardIndex alone.
                if (type == 0)
                {
                    if (SQLiteHelper.UpdateData("update LastValue set OnboardIndex=@index  where PID=@PID", parameters))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (SQLiteHelper.UpdateData("update LastValue set LocalPid=@index  where PID=@PID", parameters))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Records the profile type together with the index that belongs to it, in one statement.
        /// </summary>
        public static bool UpdateLastValue(int Pid, int LastProfileType, int OnboardIndex, int LocalPid)
        {
            try
            {
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@Pid",DbType.Int32),
                               new SQLiteParameter("@LastProfileType",DbType.Int32),
                                new SQLiteParameter("@OnboardIndex",DbType.Int32),
                                new SQLiteParameter("@LocalPid",DbType.Int32)
                          };
                parameters[0].Value = Pid;
                parameters[1].Value = LastProfileType;
                parameters[2].Value = OnboardIndex;
                parameters[3].Value = LocalPid;
                // Type 0 updates LastProfileType and OnboardIndex and leaves LocalPid as it was.
                // Any other type updates LastProfileType and LocalPid and keeps OnboardIndex. For
                // example, (1, 0, 3, 9) stores type 0 and OnboardIndex 3, and the 9 is not
                // written.
                if (LastProfileType == 0)
                {
                    if (SQLiteHelper.UpdateData("update LastValue set LastProfileType=@LastProfileType,OnboardIndex=@OnboardIndex  where PID=@PID", parameters))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (SQLiteHelper.UpdateData("update LastValue set LastProfileType=@LastProfileType,LocalPid=@LocalPid where PID=@PID", parameters))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns every column of LastValue row 1. On an exception it returns a DataTable with no
        /// rows and no columns, so callers should check Rows.Count before reading a column.
        /// </summary>
        public static DataTable SelectLastValue()
        {
            try
            {
                int PID = 1;
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@Pid",DbType.Int32)
                          };
                parameters[0].Value = PID;
                return SQLiteHelper.ExecuteDataTable("select * from  LastValue  where PID=@PID", parameters);

            }
            catch (Exception ex)
            {
                return new DataTable();
            }
        }

        //插入配置文件
        public static bool InsertProfile(string name, byte[] mData, ref int mPID)
        {
            // Inserts a new LocalMouseProfile row with the name and the serialized bytes, then
            // reads the row back by name so that the PID the database assigned reaches the caller
            // through mPID.
            try
            {
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@name",DbType.String),
                                 new SQLiteParameter("@Datas",DbType.Binary)
                          
                          };
                parameters[0].Value = name;
                parameters[1].Value = mData;
                if (SQLiteHelper.UpdateData("INSERT INTO LocalMouseProfile(name,Datas)values(@name,@Datas)", parameters))
                {
                    // Reuses the insert's parameter array for the lookup by @name. When several
                    // rows carry the same name, the first row the query returns supplies the PID.
                    dt = SQLiteHelper.ExecuteDataTable("select * from  LocalMouseProfile where name=@name", parameters);
                    // If the lookup finds nothing, mPID keeps the value the caller passed in and
                    // the method still returns true, because the insert itself succeeded.
                    if (dt.Rows.Count > 0)
                    {
                        mPID = Convert.ToInt32(dt.Rows[0]["PID"].ToString());
                    }
                    return true;
                }

                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }


        //删除配置文件
        public static bool DeleteProfile(int mPid)
        {
            // Removes the LocalMouseProfile row with the given PID. Failure or an exception
            // returns false.
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@PID",DbType.Int32)

                          };
                parameters[0].Value = mPid;
                if (SQLiteHelper.UpdateData("delete  from LocalMouseProfile where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //检查配置文件是否已存在
        public static bool IsExits(string ProfileName)
        {
            #region
            // Checks for an exact match on the name column. This method has no try/catch, so a
            // database exception reaches the caller instead of becoming false.
            DataTable dt = new DataTable();
            SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@ProfileName",DbType.String)

                          };
            parameters[0].Value = ProfileName;

            dt = SQLiteHelper.ExecuteDataTable("select name from  LocalMouseProfile where name=@ProfileName", parameters);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

            #endregion
        }


        /// <summary>
        /// Clears the collection and fills it with one EmpProfile per LocalMouseProfile row: the
        /// trimmed name and the PID as EmpID. A PID that does not parse as an int throws, and there
        /// is no catch, so the collection can be left partly filled.
        /// </summary>
        public static void GetProfileNames(ref ObservableCollection<EmpProfile> profileName)
        {
            profileName.Clear();
            DataTable dt = new DataTable();
            // No parameters are needed for an unfiltered select, so null is passed.
            dt = SQLiteHelper.ExecuteDataTable("select * from  LocalMouseProfile", null);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string n = dt.Rows[i]["name"].ToString().Trim();
                int n1 = Convert.ToInt32(dt.Rows[i]["PID"].ToString().Trim());
                profileName.Add(new EmpProfile() { EmpID = n1, Name = n });
            }
        }


        /// <summary>
        /// Packs the pid and profile into one SpObjec because ParameterizedThreadStart takes a
        /// single object argument.
        /// </summary>
        public static void SaveProfileThread(int mPid, Entity_MouseProfile emp)
        {
            SpObjec spObj = new SpObjec();
            spObj.mpid = mPid;
            spObj.emp = emp;

            // A new save thread starts when none exists or the last one is Stopped, Running,
            // Aborted or in WaitSleepJoin, as during the worker's 500 ms sleep. The save thread is
            // a background thread, so the Background flag is masked off before the comparison.
            System.Threading.ThreadState saveState = SavePross == null ? System.Threading.ThreadState.Stopped : SavePross.ThreadState & ~System.Threading.ThreadState.Background;
            if (saveState == System.Threading.ThreadState.Stopped || saveState == System.Threading.ThreadState.Running || saveState == System.Threading.ThreadState.Aborted || saveState == System.Threading.ThreadState.WaitSleepJoin)
            {
                try
                {
                    if (SavePross != null)
                    {

                        // The previous save thread is aborted before a new one is created, so only
                        // the newest request is carried through. If Abort or Start throws, the
                        // empty catch swallows it, and in the Abort case no new thread is started.
                        SavePross.Abort();
                    }
                    SavePross = new Thread(new ParameterizedThreadStart(SaveProfile));
                    SavePross.IsBackground = true;
                    SavePross.Start(spObj);
                }
                catch (Exception ex)
                {

                }

            }



        }


        /// <summary>
        /// Runs on the background thread. IsNeedSave is cleared only when SaveProfileData returns
        /// true, because that method reports failure as false rather than throwing.
        /// </summary>
        public static void SaveProfile(Object b)
        {
            // The cast sits outside the try, so an argument that is not an SpObjec throws on the
            // worker thread.
            SpObjec b1 = (SpObjec)b;
            try
            {
                if (SaveProfileData(b1.mpid, b1.emp))
                {
                    MainWindow.IsNeedSave = false;
                }
                // The 500 ms pause runs whether or not the save succeeded.
                Thread.Sleep(500);


            }
            catch (Exception ex)
            {

            }
        }


        //保存配置文件
        public static bool SaveProfileData(int mPID, Entity_MouseProfile ProfileObj)
        {
            try
            {
                // Serializes the whole profile and overwrites only the Datas column of the row
                // with that PID. The name, linkName and IsChooseLink columns are not touched.
                byte[] EntityBytes = JsonHelper.SerializeObjectToData(ProfileObj);

                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@Datas",DbType.Binary),
                               new SQLiteParameter("@PID",DbType.Int32)

                          };
                parameters[0].Value = EntityBytes;
                parameters[1].Value = mPID;

                if (SQLiteHelper.UpdateData("update LocalMouseProfile set Datas=@Datas where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        //保存配置文件
        public static bool SaveDefaultProfileData(Entity_MouseProfile ProfileObj)
        {
            try
            {
                // Overwrites Datas of the DefaultMouseProfileValue row with pid 1, which is the
                // only default row this method writes.
                byte[] EntityBytes = JsonHelper.SerializeObjectToData(ProfileObj);
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@Datas",DbType.Binary),

                          };
                parameters[0].Value = EntityBytes;
                if (SQLiteHelper.UpdateData("update DefaultMouseProfileValue set Datas=@Datas where pid=1", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        //更新配置文件
        public static bool UpdateProfileName(int mPID, string name)
        {
            // Renames the row with the given PID. Uniqueness is not checked here; IsExits is the
            // method that tests whether a name is already taken.
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@PID",DbType.Int32),
                               new SQLiteParameter("@name",DbType.String)

                          };
                parameters[0].Value = mPID;
                parameters[1].Value = name;
                if (SQLiteHelper.UpdateData("update LocalMouseProfile set name=@name where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //更新连动名称
        public static bool UpdateLinkName(int mPID, string linkName)
        {
            // Stores the link name in its own column, apart from the serialized Datas.
            // GetEntity_Profile later copies it onto the entity.
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@PID",DbType.Int32),
                               new SQLiteParameter("@linkName",DbType.String)

                          };
                parameters[0].Value = mPID;
                parameters[1].Value = linkName;
                if (SQLiteHelper.UpdateData("update LocalMouseProfile set linkName=@linkName where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        //更新连动选择状态
        public static bool UpdateIschoose(int mPID, Boolean Ischoose)
        {
            // The flag is bound as a Boolean parameter. GetEntity_Profile reads it back with
            // Convert.ToBoolean.
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                               new SQLiteParameter("@PID",DbType.Int32),
                               new SQLiteParameter("@IsChooseLink",DbType.Boolean)

                          };
                parameters[0].Value = mPID;
                parameters[1].Value = Ischoose;
                if (SQLiteHelper.UpdateData("update LocalMouseProfile set IsChooseLink=@IsChooseLink where PID=@PID", parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //获取配置文件连动名称列表
        public static DataTable GetLinkNameList()
        {
            // Returns PID, linkName and IsChooseLink for rows whose linkName is not the empty
            // string. Under SQL comparison rules a NULL linkName also fails the != test, so such
            // rows are left out. The @PID parameter does not appear in the query text. Exceptions
            // are rethrown with their stack intact.
            DataTable dt = new DataTable();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@PID",DbType.Int32)
                          };
                parameters[0].Value = 0;
                dt = SQLiteHelper.ExecuteDataTable("select PID,linkName,IsChooseLink from  LocalMouseProfile where linkName!='' ", parameters);
                return dt;
            }
            catch (Exception ex)
            {

                throw;
            }
        }
        //根据pid获取配置文件连动名称
        public static string GetLinkName(int mPid)
        {
            // Returns the linkName of the row with that PID, or "" when there is no such row. A
            // NULL column also gives "", because DBNull.ToString returns an empty string.
            DataTable dt = new DataTable();
            string str = "";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@PID",DbType.Int32)
                          };
                parameters[0].Value = mPid;
                dt = SQLiteHelper.ExecuteDataTable("select PID,linkName from  LocalMouseProfile where PID=@PID ", parameters);
                if (dt.Rows.Count > 0)
                {
                    str = dt.Rows[0]["linkName"].ToString();
                }

                return str;
            }
            catch (Exception ex)
            {

                throw;
            }
        }
        //根据pid获取配置文件对象
        public static Entity_MouseProfile GetEntity_Profile(int mPID)
        {
            // Loads the Datas bytes, turns them into a JSON string and deserializes the entity. It
            // then sets mPid, LinkName and IsChoose from their own columns, so those columns win
            // over any values inside the blob. With no matching row it returns a new
            // Entity_MouseProfile without these fields set. There is no catch, so bad data throws
            // to the caller.
            DataTable dt = new DataTable();
            SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@PID",DbType.Int32)
                          };
            parameters[0].Value = mPID;
            dt = SQLiteHelper.ExecuteDataTable("select * from  LocalMouseProfile where PID=@PID", parameters);
            if (dt.Rows.Count > 0)
            {
                string str = JsonHelper.DeSerializeDataToString((byte[])dt.Rows[0]["Datas"]);
                Entity_MouseProfile entity = JsonHelper.DeserializeJsonToObject<Entity_MouseProfile>(str);
                entity.mPid = Convert.ToInt32(dt.Rows[0]["PID"]);
                entity.LinkName = dt.Rows[0]["linkName"].ToString();
                // A NULL IsChooseLink stringifies to "" and is read as false. Any other value goes
                // through Convert.ToBoolean.
                if (dt.Rows[0]["IsChooseLink"].ToString().Length < 1)
                {
                    entity.IsChoose = false;
                }
                else
                {
                    entity.IsChoose = Convert.ToBoolean(dt.Rows[0]["IsChooseLink"]);
                }
                return entity;
            }
            else
            {
                return new Entity_MouseProfile();
            }


        }
        //根据pid获取配置文件对象
        public static Entity_MouseProfile GetDefaultEntity_Profile(int mPID)
        {
            // Deserializes the DefaultMouseProfileValue row with the given PID, without applying
            // any column values on top. A missing row yields a new Entity_MouseProfile.
            DataTable dt = new DataTable();
            SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@PID",DbType.Int32)
                          };
            parameters[0].Value = mPID;
            dt = SQLiteHelper.ExecuteDataTable("select * from  DefaultMouseProfileValue where PID=@PID", parameters);
            if (dt.Rows.Count > 0)
            {
                string str = JsonHelper.DeSerializeDataToString((byte[])dt.Rows[0]["Datas"]);
                Entity_MouseProfile entity = JsonHelper.DeserializeJsonToObject<Entity_MouseProfile>(str);
                return entity;
            }
            else
            {
                return new Entity_MouseProfile();
            }


        }
        /// <summary>
        /// Returns the raw stored Datas bytes without deserializing them. A missing row yields a
        /// zero-filled 65-byte array.
        /// </summary>
        public static byte[] GetDefaultProfileBytes(int mPID)
        {
            DataTable dt = new DataTable();
            SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@PID",DbType.Int32)
                          };
            parameters[0].Value = mPID;
            dt = SQLiteHelper.ExecuteDataTable("select * from  DefaultMouseProfileValue where PID=@PID", parameters);
            if (dt.Rows.Count > 0)
            {
                byte[] str = (byte[])dt.Rows[0]["Datas"];
                return str;
            }
            else
            {
                return new byte[65];
            }
        }

        /// <summary>
        /// Advances through sendProfileData by one packet per call. With three packets and howBag
        /// at 0, the first call sends index 1, the second sends index 2, and the third finds 3 &gt;
        /// 2 and finishes. With an empty list, Count - 1 is -1, so the first call finishes at once.
        /// </summary>
        public static void SendMouseProfileData()
        {
            SynProfile_Manage.howBag++;
            if (SynProfile_Manage.howBag <= SynProfile_Manage.sendProfileData.Count - 1)
            {
                MainWindow._MouseHid.SendToDevice64(SynProfile_Manage.sendProfileData[SynProfile_Manage.howBag], false, 1);

            }
            else
            {
                // Once the queue is used up, it sends switchProfile with 5, waits 30 ms, and only
                // then sets IsSwitchDone and isSendEnable.
                CommandManager.switchProfile(MainWindow._MouseHid, 5);
                Thread.Sleep(30);
                MainWindow.IsSwitchDone = true;
                MainWindow.isSendEnable = true;
            }
        }

        //创建配置文件名称
        public static string CreateProfileName(string nameStr)
        {
            // Builds base + k, where k is the smallest number from 1 upward that no existing
            // trimmed name equals. An empty nameStr falls back to the built-in base name.
            List<int> numList = new List<int>();
            DataTable dt = new DataTable();
            dt = SQLiteHelper.ExecuteDataTable("select * from  LocalMouseProfile", null);
            string pName = "配置文件";
            if (nameStr.Length > 0)
            {
                pName = nameStr;
            }
            int k = 1;
            bool result = true;

            // After each match, k rises and the scan restarts from row 0; the loop stops only when
            // a full pass ends at the last row without a match. For base "A" with names A1, A2 and
            // B, the passes hit A1 (k becomes 2), then A2 (k becomes 3), then no match, giving
            // "A3".
            while (result && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    if (dt.Rows[i]["name"].ToString().Trim() == pName + k)
                    {
                        k++;
                        break;
                    }
                    else if (dt.Rows.Count - 1 == i)
                    {
                        result = false;
                        pName = pName + k;
                    }
                }
            }
            // With an empty table the loop never runs, so the result is the base name with 1.
            if (dt.Rows.Count == 0)
            {
                pName = pName + 1;
            }
            return pName;
        }
        #region 颜色拾取器
        /// <summary>
        /// Binds the first eight entries of mRGBData as RGB_1 to RGB_8, so the array needs at least
        /// eight entries, and extra entries are ignored. A null entry throws at ToString and the
        /// method returns false. Start and ColorIndex are placed into the SQL text as integers.
        /// </summary>
        public static bool InsertRGB(string[] mRGBData, int Start, int ColorIndex)
        {
            try
            {
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[8];
                for (int i = 0; i < 8; i++)
                {
                    parameters[i] = new SQLiteParameter("@RGB_" + (i + 1), DbType.String);
                    parameters[i].Value = mRGBData[i].ToString();
                }

                if (SQLiteHelper.UpdateData("insert into ColorPickers(Start,ColorIndex,RGB_1,RGB_2,RGB_3,RGB_4,RGB_5,RGB_6,RGB_7,RGB_8) values(" + Start + "," + ColorIndex + ",@RGB_1,@RGB_2,@RGB_3,@RGB_4,@RGB_5,@RGB_6,@RGB_7,@RGB_8)", parameters))
                {

                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// ColorIndex picks the column RGB_(ColorIndex + 1) and is also stored. For example,
        /// ColorIndex 2 sets RGB_3, ColorIndex = 2 and Start on row WhereID. A null RGB is stored
        /// as an empty string.
        /// </summary>
        public static bool UpdateRGB(int WhereID, int Start, int ColorIndex, string RGB)
        {
            try
            {
                string tStr = "";
                tStr = tStr = string.Format("RGB_{0}=@RGB", ColorIndex + 1);
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@RGB",DbType.String)
                          };
                parameters[0].Value = RGB ?? string.Empty;
                if (SQLiteHelper.UpdateData(string.Format("Update ColorPickers set " + tStr + ",Start=" + Start + ",ColorIndex=" + ColorIndex + " Where ID=" + WhereID), parameters))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Sets only Start on row WhereID, with both integers written straight into the statement,
        /// so no parameters are passed.
        /// </summary>
        public static bool UpdateStart(int WhereID, int Start)
        {
            try
            {

                if (SQLiteHelper.UpdateData(string.Format("Update ColorPickers set Start=" + Start + " Where ID=" + WhereID)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Sets only ColorIndex on row WhereID, in the same way as UpdateStart.
        /// </summary>
        public static bool UpdateColorIndex(int WhereID, int ColorIndex)
        {
            try
            {

                if (SQLiteHelper.UpdateData(string.Format("Update ColorPickers set ColorIndex=" + ColorIndex + " Where ID=" + WhereID)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool UpdateAllRGB(int Start, int ColorIndex, int WhereID, string[] mRGB)
        {
            try
            {
                string tStrAll = string.Empty;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                for (int i = 0; i < mRGB.Length; i++)
                {
                    if (i + 1 < mRGB.Length)
                    {
                        tStrAll += "RGB_" + (i + 1) + "=@RGB_" + (i + 1) + ",";
                    }
                    else
                    {
                        tStrAll += "RGB_" + (i + 1) + "=@RGB_" + (i + 1);
                    }
                    SQLiteParameter parameter = new SQLiteParameter("@RGB_" + (i + 1), DbType.String);
                    parameter.Value = mRGB[i] ?? string.Empty;
                    parameters.Add(parameter);
                }

                // Start and ColorIndex follow the RGB assignments in the same statement, so all of
                // them are written in one update of row WhereID.
                if (SQLiteHelper.UpdateData(string.Format("Update ColorPickers set " + tStrAll + ",Start=" + Start + ",ColorIndex=" + ColorIndex + " Where ID=" + WhereID), parameters.ToArray()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }




        /// <summary>
        /// When a row is found, the list holds 11 strings in this order: ID, Start, ColorIndex,
        /// then RGB_1 to RGB_8.
        /// </summary>
        public static List<string> GetAllRGB(int mID)
        {
            List<string> list = new List<string>();
            try
            {
                DataTable dt = new DataTable();
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                              new SQLiteParameter("@ID",DbType.Int32)
                          };
                parameters[0].Value = mID;
                dt = SQLiteHelper.ExecuteDataTable("select * from Colorpickers where id=@ID", parameters);
                // The ID is read as an int, since ids grow past 255. Convert.ToByte throws for
                // Start or ColorIndex above 255, leaving the list partly filled. With no matching
                // row, Rows[0] throws and the empty list comes back from the catch.
                list.Add(Convert.ToInt32(dt.Rows[0]["ID"]).ToString());
                list.Add(Convert.ToByte(dt.Rows[0]["Start"]).ToString());
                list.Add(Convert.ToByte(dt.Rows[0]["ColorIndex"]).ToString());
                if (dt.Rows.Count > 0)
                {
                    for (int i = 1; i < 9; i++)
                    {
                        list.Add(dt.Rows[0]["RGB_" + i].ToString());
                    }
                    return list;
                }
                else
                {
                    return list;
                }
            }
            catch (Exception ex)
            {
                return list;
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the PID and the profile into the save thread as the single object that SaveProfile
    /// casts back.
    /// </summary>
    internal class SpObjec
    {
        public int mpid;
        public Entity_MouseProfile emp;

    }
}
