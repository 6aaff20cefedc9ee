/*
 * Keeps a registry of names and numeric ids in an XML file under the process's current directory,
 * plus helpers that turn DataTables and DataSets into XML text and back and bind a table to a
 * DataGridView. Each registry method reads the file afresh into a new DataSet and works on its
 * first table, with name and macroId columns; nothing is cached between calls. CreateMarcoId and
 * DeleteMarco change that table in memory and write the whole set back through SaveDSetForPath,
 * and new ids come from AlloId.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;



namespace M700Test
{
    public class UCXML
    {
        static string macroIdXmlName = "MarcoIdInfo.xml";
        static string NameInfo = "NameInfo.xml";
        /// <summary>
        /// Returns the number stored for the name, or 0 when no row matches or the file holds no
        /// table. The loop does not stop
        /// at a match, so with duplicate names the last row wins. Stored numbers must fit in a
        /// byte, because Convert.ToByte throws above 255.
        /// </summary>
        public static byte GetMarcoId(string marcoName)
        {
            byte id = 0;
            DataSet mDataSet = new DataSet();
            string path = System.Environment.CurrentDirectory + "\\" + macroIdXmlName;
            if(File.Exists(path))
            {
                 // This read sits outside any try, so a malformed file throws to the caller
                 // instead of yielding 0.
                 mDataSet.ReadXml(path);

            }
            if (mDataSet.Tables.Count == 0)
            {
                return id;
            }
            for(int i=0 ; i<mDataSet.Tables[0].Rows.Count;i++)
            {
                // The name is compared as given, while CreateMarcoId stores trimmed names, so a
                // caller passing surrounding spaces gets 0.
                if(marcoName ==mDataSet.Tables[0].Rows[i]["name"].ToString())
                {
                    // 读取
                    id = Convert.ToByte(Convert.ToInt32(mDataSet.Tables[0].Rows[i]["macroId"].ToString()));
                }
            }


            return id;
        }
        /// <summary>
        /// Returns the file's first table as read, or a new table with no columns when the file is
        /// missing; read errors are swallowed.
        /// </summary>
        public static    DataTable GetMarcoNames()
        {
            DataSet mDataSet = new DataSet();
            // 返回所有宏录名字
            try
            {
                 string path = System.Environment.CurrentDirectory + "\\" + macroIdXmlName;
                if(File.Exists(path))
                {
                    mDataSet.ReadXml(path);

                }
            }
            catch(Exception e)
            {

            }
            if (mDataSet.Tables.Count > 0)
            {
                return mDataSet.Tables[0];
            }
            return new DataTable();
        }
        /// <summary>
        /// Returns true and sets id to the new number on success; returns false with id unchanged
        /// for an existing trimmed name, false with id 128 at 127 or more entries, and false when
        /// saving fails or any step throws.
        /// </summary>
        public static bool CreateMarcoId(string marcoName,ref byte id)
        {
            try
            {
                    // 獲取   marcoId
                 List<int> macroIds = new List<int>();
                DataSet mDataSet = new DataSet();
                 string path = System.Environment.CurrentDirectory + "\\" + macroIdXmlName;
                if(File.Exists(path))
                {
                     mDataSet.ReadXml(path);

                }
                if (mDataSet.Tables.Count == 0)
                {
                    // A missing file starts a fresh MacroId table whose name and macroId columns
                    // hold strings, so the first call creates the registry.
                    mDataSet.Tables.Add("MacroId").Columns.AddRange(new[] { new DataColumn("name"), new DataColumn("macroId") });
                }
                for(int i=0 ; i<mDataSet.Tables[0].Rows.Count;i++)
                {
                    if(marcoName.Trim() ==mDataSet.Tables[0].Rows[i]["name"].ToString())
                    {
                        // 已存在
                        return false;
                    }
                    // Each stored macroId must parse as an integer; a non-numeric value throws and
                    // the catch returns false.
                    macroIds.Add(Convert.ToInt32( mDataSet.Tables[0].Rows[i]["macroId"].ToString()));
                }
                if(mDataSet.Tables[0].Rows.Count>=127)
                {
                    // 主控限制最大宏錄128
                    id = 128;
                    return false;
                }
                DataRow dr = mDataSet.Tables[0].NewRow();
                dr["name"] = marcoName.Trim();
                // Only tables of at most 126 rows get here, so AlloId sees at most 126 ids and
                // returns a value no greater than 127, which fits the byte cast.
                int iret = AlloId(macroIds);
                id = (byte)iret;
                if(iret ==-1)
                {
                    return false;
                }
                dr["macroId"] =iret.ToString().Trim();
                mDataSet.Tables[0].Rows.Add(dr);

                if((mDataSet.Tables.Count > 0) && (mDataSet.Tables[0].Rows.Count > 0))
                {
                    if (!SaveDSetForPath(mDataSet, path))
                    {
                        return false;
                    }
                }
                return true;

            }
            catch(Exception e)
            {
                return false;
            }
        }
        // 判断宏录是否存在
        public static bool IsExits( string marcoName )
        {
             // Exact, case-sensitive match on the name as given; a missing file or one with no
             // tables gives false, while a malformed file throws because nothing here catches.
             DataSet mDataSet = new DataSet();
                 string path = System.Environment.CurrentDirectory + "\\" + macroIdXmlName;
                if(File.Exists(path))
                {
                     mDataSet.ReadXml(path);

                }
                if (mDataSet.Tables.Count == 0)
                {
                    return false;
                }
                for(int i=0 ; i<mDataSet.Tables[0].Rows.Count;i++)
                {
                    if(marcoName ==mDataSet.Tables[0].Rows[i]["name"].ToString())
                    {
                        // 已存在
                        return true;
                    }
                 
                }
                return false;
        }
        // 删除指定宏录
        public static  bool  DeleteMarco(string marcoName, ref int mId)
        {
            try
            {
                 DataSet mDataSet = new DataSet();
                 string path = System.Environment.CurrentDirectory + "\\" + macroIdXmlName;
                if(File.Exists(path))
                {
                     mDataSet.ReadXml(path);

                }
                // Tables[0] assumes the file held a table; when the file is missing the resulting
                // exception is caught and false is returned without writing.
                for(int i=0 ; i<mDataSet.Tables[0].Rows.Count;i++)
                {
                    if(marcoName ==mDataSet.Tables[0].Rows[i]["name"].ToString())
                    {
                        // mId is set on a match and left as passed otherwise; the method returns
                        // true either way, so the return value does not show whether a row was
                        // removed.
                        mId =Convert.ToInt32(mDataSet.Tables[0].Rows[i]["macroId"]);
                        mDataSet.Tables[0].Rows[i].Delete();
                        // AcceptChanges takes the deleted row out of Rows at once; left in the
                        // Deleted state it would still be counted, and reading its name later
                        // would throw.
                        mDataSet.Tables[0].AcceptChanges();
                    }
                 
                }
                // Saved with no rows too, so deleting the last entry empties the file.
                 if(mDataSet.Tables.Count > 0)
                {
                    if (!SaveDSetForPath(mDataSet, path))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch(Exception e)
            {
                return false;
            }
            

        }
        //  宏录ID 為可用ID
        public static int AlloId(List<int>ids)
        {
            // Returns the smallest positive number missing from ids by trying 1 through Count+1:
            // {1,2,4} gives 3 and {1,2,3} gives 4, so holes left by deleted entries are reused
            // first.
            for(int i=1 ; i<=ids.Count+1;i++)
            {
                if(!ids.Contains(i))
                {
                    return i;
                }
            }
            return -1;
        }


        #region 公用函式
		
        /// <summary>
        /// Serialises the table with its schema so reading it back restores column names and types;
        /// a null table, or any failure such as a table with no name, gives an empty string.
        /// </summary>
        public static string SaveTableData(DataTable mTable)
        {
            StringBuilder sb= new StringBuilder();
            try
            {
                if (mTable != null)
                {
                    using (StringWriter sr = new StringWriter(sb))
                    {
                        mTable.WriteXml(sr,XmlWriteMode.WriteSchema);

                    }
                }
                return sb.ToString();
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Writes plain XML without schema, the form the registry methods read back. An existing
        /// file is truncated so a shorter document leaves no old bytes behind; a null DataSet
        /// returns true without writing, and IO errors return false.
        /// </summary>
        public static bool SaveDSetForPath(DataSet mDataSet ,string strFileName)
        {
            try
            {
                if (mDataSet != null)
                {
                    if (File.Exists(strFileName))
                    {
                        using (FileStream fsSpace = new FileStream(strFileName, FileMode.Truncate, FileAccess.Write))
                        {
                            mDataSet.WriteXml(fsSpace);
                        }
                    }
                    else
                    {
                        using (FileStream fsSpace = new FileStream(strFileName, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            mDataSet.WriteXml(fsSpace);
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        public static string SaveDataSet(DataSet mDataSet)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (mDataSet != null)
                {
                    using (StringWriter sr = new StringWriter(sb))
                    {
                        mDataSet.WriteXml(sr, XmlWriteMode.WriteSchema);
                        
                    }
                }
                return sb.ToString();
            }
            catch
            {
                return "";
            }
        }
        
        /// <summary>
        /// Clears the table before reading, so an empty string leaves it empty; every exception,
        /// including one from a null argument, is swallowed, so a failed read can leave it empty or
        /// partly filled.
        /// </summary>
        public static void XMLReadToTable(DataTable mTable, string mXML)
        {
            try
            {
                mTable.Clear();
                if (mTable != null && mXML.Length > 0)
                {
                    using (System.IO.StringReader sr = new System.IO.StringReader(mXML))
                    {
                        mTable.ReadXml(sr);
                    }
                }
            }
            catch
            {
            }

        }
        public static void XMLReadToDataSet(DataSet mDataSet, string mXML)
        {
            try
            {
                mDataSet.Clear();
                if (mDataSet != null && mXML.Length > 0)
                {
                    using (System.IO.StringReader sr = new System.IO.StringReader(mXML))
                    {
                        mDataSet.ReadXml(sr);
                    }
                }
            }
            catch
            {
            }

        }        
        #endregion
        //建立datatable
        public static DataTable CreateTable(DataGridView mSdDataGridView,string mTableName)
        {
            // One column per grid column, named by the trimmed column Name; two grid columns whose
            // trimmed names match make Columns.Add throw, uncaught here.
            DataTable mTable = new DataTable(mTableName);
            for (int i = 0; i < mSdDataGridView.ColumnCount; i++)
            {
                // Columns whose header contains 日期 become DateTime, defaulting to the date when
                // this table was built, not when a row is added.
                if (mSdDataGridView.Columns[i].HeaderText.Contains("日期"))
                {
                    mTable.Columns.Add(mSdDataGridView.Columns[i].Name.Trim(), typeof(System.DateTime));
                    mTable.Columns[mSdDataGridView.Columns[i].Name.Trim()].DefaultValue = DateTime.Now.Date;

                }
                else
                {
                    mTable.Columns.Add(mSdDataGridView.Columns[i].Name.Trim(), typeof(string));
                }
                mSdDataGridView.Columns[i].DataPropertyName = mSdDataGridView.Columns[i].Name.Trim();
                if (mSdDataGridView.Columns[i].ReadOnly)
                {
                    mSdDataGridView.Columns[i].DefaultCellStyle.BackColor = Color.Azure;
                }
                
            }
            mSdDataGridView.DataSource = mTable;
            return mTable;

        }
        //重载自动增长
        public static DataTable CreateTable(DataGridView mSdDataGridView, string mTableName, int AutoIncrement)
        {
            // AutoIncrement is a column index; rows added afterwards get that column numbered from
            // 1 in steps of 1.
            DataTable mTable = CreateTable(mSdDataGridView, mTableName);
            mTable.Columns[AutoIncrement].AutoIncrement = true;
            mTable.Columns[AutoIncrement].AutoIncrementSeed = 1;
            mTable.Columns[AutoIncrement].AutoIncrementStep = 1;
            mSdDataGridView.DataSource = mTable;
            return mTable;

        }

        public static void AddRowsToTable(DataTable mTable,int mCount)
        {
            // Resizes the table to exactly mCount rows. Growing from 3 rows to mCount 5 adds rows
            // whose first column is 4 and 5, since Rows.Count + 1 is read before each Add.
            int startCount = mCount - mTable.Rows.Count;
            if (startCount > 0)
            {
                for (int i = 0; i < startCount; i++)
                {
                    DataRow dr = mTable.NewRow();
                    dr[0] = (mTable.Rows.Count + 1);
                    mTable.Rows.Add(dr);
                }
            }
            else
            {
                // Shrinking removes from the end: 5 rows and mCount 2 remove indexes 4, 3 and 2;
                // equal counts land here and remove nothing.
                for (int i = mTable.Rows.Count; i > mCount; i--)
                {
                    mTable.Rows.RemoveAt( i - 1 );
                }
            }

        }
    }
}
