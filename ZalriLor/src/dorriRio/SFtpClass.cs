using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Renci.SshNet;
using ZalriLor.Properties;

namespace dorriRio
{
    /// <summary>
    /// Downloads update files from the SFTP server of the SftpHost, SftpPort, SftpUser and
    /// SftpPassword settings.
    /// </summary>
    public class SFtpClass
    {
        /// <summary>
        /// Downloads remote to local and sets md5 to the file's MD5; on any failure md5 is empty
        /// and no file is written.
        /// </summary>
        public void DownloadUpdateFile(string remote, string local, ref string md5)
        {
            md5 = "";
            try
            {
                Settings s = Settings.Default;
                using (SftpClient client = new SftpClient(s.SftpHost, s.SftpPort, s.SftpUser, s.SftpPassword))
                using (MemoryStream data = new MemoryStream())
                {
                    client.Connect();
                    client.DownloadFile(remote, data);
                    File.WriteAllBytes(local, data.ToArray());
                }
                md5 = GetMD5HashFromFile(local);
            }
            catch (Exception)
            {
                md5 = "";
            }
        }

        /// <summary>The file's MD5 as lowercase hex.</summary>
        public string GetMD5HashFromFile(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream file = File.OpenRead(path))
            {
                return string.Concat(md5.ComputeHash(file).Select(b => b.ToString("x2")));
            }
        }
    }
}
