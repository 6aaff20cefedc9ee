// Stand-in for the `bdu` update service client (a server that can't be had here). It keeps the
// update records in an XML file (RecordFile, handed in from the program's settings) and answers
// every query from them: status 0 on success, non-zero with a message otherwise. Login accepts
// only the user and password the stand-in is configured with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace bdu
{
    /// <summary>One published file: firmware (FileType 2) or driver (FileType 1).</summary>
    public class UpdateInfo
    {
        public int ID { get; set; }
        public int FileType { get; set; }
        /// <summary>The firmware version, in the mouse's decimal release-number form.</summary>
        public string FileUpVer { get; set; }
        /// <summary>The driver version, as System.Version parses it.</summary>
        public string FileVer { get; set; }
        public DateTime FileDate { get; set; }
        /// <summary>The path of the file on the SFTP server.</summary>
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileMD5 { get; set; }
    }

    public class bdu
    {
        public static string RecordFile = "";
        public static string User = "";
        public static string Password = "";

        private static List<UpdateInfo> Read()
        {
            if (!File.Exists(RecordFile))
            {
                return new List<UpdateInfo>();
            }
            using (FileStream file = File.OpenRead(RecordFile))
            {
                return (List<UpdateInfo>)new XmlSerializer(typeof(List<UpdateInfo>)).Deserialize(file);
            }
        }

        private static void Write(List<UpdateInfo> records)
        {
            using (FileStream file = File.Create(RecordFile))
            {
                new XmlSerializer(typeof(List<UpdateInfo>)).Serialize(file, records);
            }
        }

        /// <summary>Runs a call: status 0, or 1 and the error's message.</summary>
        private static void Answer(ref int status, ref string errMsg, Action call)
        {
            try
            {
                call();
                status = 0;
                errMsg = "";
            }
            catch (Exception ex)
            {
                status = 1;
                errMsg = ex.Message;
            }
        }

        public void Login(ref int status, ref string errMsg, string user, string password)
        {
            bool ok = User.Length > 0 && user == User && password == Password;
            status = ok ? 0 : 2;
            errMsg = ok ? "" : "Login refused";
        }

        /// <summary>Adds a record (ID 0 gets the next ID) or replaces the one with its ID.</summary>
        public void UpdateInfoUpdate(ref int status, ref string errMsg, UpdateInfo info)
        {
            Answer(ref status, ref errMsg, () =>
            {
                List<UpdateInfo> records = Read();
                if (info.ID == 0)
                {
                    info.ID = records.Count == 0 ? 1 : records.Max(r => r.ID) + 1;
                }
                records.RemoveAll(r => r.ID == info.ID);
                records.Add(info);
                Write(records);
            });
        }

        public void UpdateInfoGetAll(ref int status, ref string errMsg, ref List<UpdateInfo> list, int appId)
        {
            List<UpdateInfo> found = null;
            Answer(ref status, ref errMsg, () => found = Read());
            list = found ?? new List<UpdateInfo>();
        }

        /// <summary>The newest `top` records of one type dated from..to, newest first.</summary>
        public void UpdateInfoGet(ref int status, ref string errMsg, ref List<UpdateInfo> list, int fileType, DateTime from, DateTime to, int top, int appId)
        {
            List<UpdateInfo> found = null;
            Answer(ref status, ref errMsg, () => found = Read()
                .Where(r => r.FileType == fileType && r.FileDate >= from && r.FileDate <= to)
                .OrderByDescending(r => r.FileDate).Take(top).ToList());
            list = found ?? new List<UpdateInfo>();
        }

        public void UpdateInfoDelete(ref int status, ref string errMsg, int id)
        {
            Answer(ref status, ref errMsg, () =>
            {
                List<UpdateInfo> records = Read();
                if (records.RemoveAll(r => r.ID == id) == 0)
                {
                    throw new KeyNotFoundException("No record " + id);
                }
                Write(records);
            });
        }
    }
}
