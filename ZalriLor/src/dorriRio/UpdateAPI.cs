/*
 * Wraps a bdu.bdu service object for update records. Each call passes the shared status and errMsg
 * fields by ref, and most methods report success as status equal to 0. InsertEntity logs in before
 * each insert and ignores whether the login succeeded. The max-record helpers fetch recent records
 * through GetTopInfo and then pick the highest version in memory.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace dorriRio
{
    public class UpdateAPI
    {
        /// <summary>
        /// Overwritten by every service call; GetTopInfo returns nothing, so this field is the only
        /// way to see its result.
        /// </summary>
        public int status;
        public string errMsg = string.Empty;
        public bdu.bdu BDU = new bdu.bdu();
      
        public bool Login()
        {
            int iRslt = 0;
            string sMsg = "";
            string userName = "<USER_NAME>";
            string password = "<PASSWORD>";
            BDU.Login(ref iRslt, ref sMsg, userName, password);
            if (iRslt == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool InsertEntity(bdu.UpdateInfo up)
        {
            this.Login();
            BDU.UpdateInfoUpdate(ref status, ref errMsg, up);
            if (status == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool GetAllInfo(ref List<bdu.UpdateInfo> list)
        {
            BDU.UpdateInfoGetAll(ref status, ref errMsg, ref list, 1);
            if (status == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool GetAllInfo(ref List<bdu.UpdateInfo> list, int fileType)
        {
            List<bdu.UpdateInfo> tempList = new List<bdu.UpdateInfo>();
            // The full list is fetched and then filtered here by FileType; list is replaced by a
            // new list holding only the matches, and the return value reflects the fetch status.
            BDU.UpdateInfoGetAll(ref status, ref errMsg, ref list, 1);
            foreach (bdu.UpdateInfo item in list)
            {
                if (item.FileType == fileType)
                {
                    tempList.Add(item);
                }
            }
            list.Clear();
            list = tempList;
            if (status == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //get top latest items
        public void GetTopInfo(ref List<bdu.UpdateInfo> list, int fileType, DateTime fileDate,int Top)
        {
            // The end date is today at midnight, obtained by formatting the current time as a date
            // and parsing it back.
            BDU.UpdateInfoGet(ref status, ref errMsg, ref list, fileType,fileDate, Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")),Top,1);
        }

        public bool DeleteInfo(int mID)
        {
            BDU.UpdateInfoDelete(ref status, ref errMsg, mID);
            if (status == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bdu.UpdateInfo GetMaxRecord(string fromDate, int filetype, int Top)
        {
            bdu.UpdateInfo retRecord = null;
            List<bdu.UpdateInfo> list1 = new List<bdu.UpdateInfo>();
            this.GetTopInfo(ref list1, filetype, Convert.ToDateTime(fromDate), Top);
            // The ordering is by FileUpVer text, but the loop still keeps the largest numeric
            // value. Since it starts at 0, a record is returned only if its version is above 0;
            // e.g. "1.5", "2" and "10" return the "10" record.
            var output = list1.OrderByDescending(p => p.FileUpVer);
            if (list1.Count > 0)
            {
                double maxVersion = 0;
                foreach (var item in output)
                {
                    double temp = Convert.ToDouble(item.FileUpVer);
                    if (temp > maxVersion)
                    {
                        maxVersion = temp;
                        retRecord = item;
                    }
                }
            }
            return retRecord;
        }

        public bdu.UpdateInfo GetDriverMaxRecord(string fromDate, int filetype, int Top)
        {
            bdu.UpdateInfo retRecord = null;
            
            List<bdu.UpdateInfo> list1 = new List<bdu.UpdateInfo>();
            this.GetTopInfo(ref list1, filetype, Convert.ToDateTime(fromDate), Top);
            var output = list1.OrderByDescending(p => p.FileUpVer);
            if (list1.Count > 0)
            {
                string tempFileVer = "1.0.0.0";
                foreach (var item in output)
                {
                    if (this.compareVersion(tempFileVer, item.FileVer))
                    {
                        tempFileVer = item.FileVer;
                        retRecord = item;
                    }
                }
            }
            return retRecord;
        }

        public bool compareVersion(string Driver, string Up)
        {
            // Returns true only when Up is a strictly greater version, and false for equal
            // versions; Version throws on strings it cannot parse, such as an empty one.
            Version a = new Version(Driver), b = new Version(Up);
            if (b > a)
                return true;
            else if (a >= b)
                return false;
            return false;
        }
        
    }
}
