/*
 * Stores and looks up macro records in the MacroidInfo SQLite table through SQLiteHelper, one row
 * per macro with an integer id, a name, a checkedname and a delayTime. Creating a macro reads
 * every row to reject a duplicate name and to collect the used ids, asks AlloId for the lowest
 * free id, then inserts the row. Deleting also scans every row to report the id before removing
 * rows by name. Lookups answer -1 or an empty string when no row matches, and SaveForDb,
 * CreateMarcoId and DeleteMarco catch exceptions and return false. CreateName proposes a default
 * macro name that the given list does not already hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;

namespace ZalriLor
{
    public class MacroManage
    {
        /// <summary>
        /// 通过宏命令名称获取宏命令
        /// </summary>
        public static int GetMarcoId(string marcoName)
        {
            // The name is matched exactly as passed, with no trimming, while CreateMarcoId stores
            // names trimmed.
            SQLiteParameter[] paras = { new SQLiteParameter("@marcoName", DbType.String) };
            paras[0].Value = marcoName;
            int macroId = 0;
            DataTable dt = new DataTable();
            dt =  SQLiteHelper.ExecuteDataTable(@"select macroid from  MacroidInfo where name=@marcoName", paras);
            // Only the first matching row's id is used, and a name with no row gives -1 rather
            // than the initial 0.
            if (dt.Rows.Count > 0)
            {
                macroId = Convert.ToInt32(dt.Rows[0]["macroId"].ToString());
            }else
            {
                return -1;
            }
            return macroId;
        }
        /// <summary>
        /// Returns every column of every MacroidInfo row, with no filter or ordering.
        /// </summary>
        public static DataTable GetMarcoNames()
        {
            DataTable dt = new DataTable(); 
            return SQLiteHelper.ExecuteDataTable(@"select * from  MacroidInfo", null);
            
        }
        /// <summary>
        /// Returns the name stored for mId, or an empty string when no row has that id.
        /// </summary>
        public static String GetMarcoName(int mId)
        {
            SQLiteParameter[] paras = { new SQLiteParameter("@MacroId", DbType.Int32) };
            paras[0].Value = mId;
            string name = "";
            DataTable dt = new DataTable();
            dt = SQLiteHelper.ExecuteDataTable(@"select name from  MacroidInfo where macroId=@MacroId", paras);
            if (dt.Rows.Count > 0)
            {
                name = dt.Rows[0]["name"].ToString();
            }
            return name;

        }

        /// <summary>
        /// Overwrites only checkedname and delayTime of the row with this id and leaves its name
        /// alone. The result is UpdateData's own answer, or false if anything throws.
        /// </summary>
        public static bool SaveForDb(int mId, string checkedname,int delayTime)
        {
            try
            {
                SQLiteParameter[] paras ={new SQLiteParameter("@macroId", DbType.Int32),
                                    new SQLiteParameter("@checkedname", DbType.String),
                                    new SQLiteParameter("@delayTime", DbType.Int32)};
                paras[0].Value = mId;
                paras[1].Value = checkedname;
                paras[2].Value = delayTime;
                if (SQLiteHelper.UpdateData(@"update MacroidInfo set checkedname=@checkedname,delayTime=@delayTime where macroid=@macroId", paras))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }catch(Exception ex)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Makes the row of this id hold this name (the ids come from the mouse's macro list), so
        /// GetMarcoName finds it.
        /// </summary>
        public static bool SaveName(int mId, string marcoName)
        {
            SQLiteParameter[] paras = { new SQLiteParameter("@macroId", DbType.Int32), new SQLiteParameter("@Name", DbType.String) };
            paras[0].Value = mId;
            paras[1].Value = marcoName;
            // SQLite's upsert needs macroid to be unique or the primary key. When the id exists,
            // only the name changes, so checkedname and delayTime survive. Unlike the catching
            // writers, exceptions from this call are not caught here.
            return SQLiteHelper.UpdateData(@"insert into MacroidInfo(macroid,name) values(@macroId,@Name) on conflict(macroid) do update set name=@Name", paras);
        }

        /// <summary>
        /// 创建宏命令ID
        /// </summary>
        public static bool CreateMarcoId(string marcoName,ref byte id,string checkedname, int delayTime)
        {
            try
            {
                List<int> ids = new List<int>();
                DataTable dt = new DataTable();
                dt = SQLiteHelper.ExecuteDataTable(@"select * from  MacroidInfo", null);
                // The trimmed input is compared with each stored name as stored. A match stops
                // creation at once and leaves id untouched; every other row's id is gathered for
                // AlloId.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (marcoName.Trim() == dt.Rows[i]["name"].ToString())
                    {
                        return false;
                    }
                    ids.Add(Convert.ToInt32(dt.Rows[i]["macroId"].ToString()));
                }
                // The table holds at most 127 macros. id is set to 128 only on this path, so a
                // caller can tell a full table from other failures, which leave id as it was.
                if(dt.Rows.Count >= 127)
                {
                    id = 128;
                    return false;
                }
                int macroId = AlloId(ids);
                if (macroId == -1)
                {
                    return false;
                }
                // With at most 126 rows, AlloId returns at most 127, so the value fits the byte.
                id = (byte)macroId;
                SQLiteParameter[] paras = { new SQLiteParameter("@macroId", DbType.Int32),
                                    new SQLiteParameter("@Name", DbType.String),
                                    new SQLiteParameter("@checkedname", DbType.String),
                                    new SQLiteParameter("@delayTime", DbType.Int32)};
                paras[0].Value = macroId;
                // The name is stored trimmed, which matches the duplicate test above.
                paras[1].Value = marcoName.Trim();
                paras[2].Value = checkedname;
                paras[3].Value = delayTime;
                if (SQLiteHelper.UpdateData(@"INSERT INTO MacroidInfo(macroid,name,checkedName,delayTime)values(@macroId,@Name,@checkedname,@delayTime)", paras))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// True when at least one row has exactly this name. Unlike CreateMarcoId, the name is not
        /// trimmed first.
        /// </summary>
        public static bool IsExits(string marcoName)
        {
            DataTable dt = new DataTable();
            SQLiteParameter[] paras = { new SQLiteParameter("@Name", DbType.String) };
            paras[0].Value = marcoName;
            dt = SQLiteHelper.ExecuteDataTable(@"select macroid from  MacroidInfo where name=@name", paras);
            if(dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        public static bool DeleteMarco(string marcoName,ref int mId)
        {
            try
            {
                DataTable dt = new DataTable();
                dt = SQLiteHelper.ExecuteDataTable(@"select * from  MacroidInfo", null);
                // The scan has no break, so if several rows share the name, mId gets the id of the
                // last one. With no match, mId keeps its incoming value even though the delete
                // below still runs.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (marcoName == dt.Rows[i]["name"].ToString())
                    {
                        mId = Convert.ToInt32(dt.Rows[i]["macroid"].ToString());
                    }
                }
                SQLiteParameter[] paras = { new SQLiteParameter("@Name", DbType.String) };
                paras[0].Value = marcoName;
                // MacroIdinfo names the same table as MacroidInfo because SQLite table names are
                // case-insensitive. Every row with this name is removed.
                if (SQLiteHelper.UpdateData(@"delete  from MacroIdinfo where name=@Name", paras))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }catch(Exception ex)
            {
                return false;
            }

        }
        public static int AlloId(List<int> ids)
        {
            // Returns the smallest positive integer not in ids: {1,2,4} gives 3, {1,2,3} gives 4,
            // and an empty list gives 1. Trying 1 through Count+1 is enough, because Count values
            // cannot cover Count+1 candidates.
            for(int i =1;i<=ids.Count + 1;i++)
            {
                if (!ids.Contains(i))
                {
                    return i;
                }
            }
            return -1;
        }

        public static string CreateName(string nameStr ,ObservableCollection<EmpMarco> nameList)
        {
            int i = 1;
            bool f = true;
            string name = "宏命令";
            // Tries "宏命令" followed by i, from i = 1. Any entry whose Name equals it bumps i and
            // restarts the scan; a pass that reaches the last entry with no hit ends the loop.
            // With 宏命令1 and 宏命令2 present, the scans try 1, then 2, then settle on 宏命令3. Names in
            // other forms never match.
            while(f && nameList.Count > 0)
            {
                for(int j = 0; j < nameList.Count; j++)
                {
                    if(nameList[j].Name == name+i)
                    {
                        i++;
                        break;
                    }else if(nameList.Count - 1 == j)
                    {
                        f = false;
                        name = name + i;
                    }
                }
            }
            // An empty list skips the loop entirely, so the first name is set here.
            if(nameList.Count == 0)
            {
                name = "宏命令1";
            }
            return name;
        }
    }
}
