/*
 * Checks the M700Test helpers that write files relative to the process's current directory: the
 * daily error log, the Excel export, the macro id store, and XML round trips of tables and data
 * sets. It also checks the tab-page and statistics helpers. The constructor points the current
 * directory at a fresh temp folder, so each test starts with no log or id file. Dispose restores
 * the old directory before it deletes the folder and everything in it. Because the current
 * directory applies to the whole process, these tests rely on runs not being parallel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using M700Test;
using Xunit;

namespace ZalriLor.Tests
{
    public class M700TestHelpersTests : IDisposable
    {
        readonly string oldDir = Environment.CurrentDirectory;
        /// <summary>
        /// A Guid without hyphens gives each test instance its own folder name.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public M700TestHelpersTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LogOutAppendsToTheDaysFile()
        {
            LogManager.LogOut("first");
            LogManager.LogOut("second");
            // The log file is DataLog/error plus today's yyyyMMdd plus .txt under the current
            // directory, and both calls append to it in order.
            string text = File.ReadAllText(Path.Combine(dir, "DataLog", "error" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.True(text.IndexOf("first") < text.IndexOf("second"));
            Assert.Contains("时间：", text);
        }

        [Fact]
        public void OutputToExcelFillsTheShippedTemplate()
        {
            DataTable dt = new DataTable("Sheet");
            dt.Columns.Add("Name");
            dt.Rows.Add("mouse");
            string path = Path.Combine(dir, "out.xls");
            // The template ships beside the program; the test host runs from elsewhere.
            string xls = Path.Combine(System.Windows.Forms.Application.StartupPath, "XLS");
            bool placed = !Directory.Exists(xls);
            if (placed)
            {
                Directory.CreateDirectory(xls);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XLS", "ExportXML.xls"), Path.Combine(xls, "ExportXML.xls"));
            }
            try
            {
                Assert.True(LogManager.OutputToExcel(dt, path));
            }
            finally
            {
                if (placed) Directory.Delete(xls, true);
            }
            XmlDocument doc = new XmlDocument();
            // The export is SpreadsheetML and loads as XML; the second Data element holds the
            // single row's cell.
            doc.Load(path);
            Assert.Contains("mouse", doc.DocumentElement.InnerText);
            Assert.Contains(Environment.UserName, doc.DocumentElement.InnerText);
            string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            Assert.Equal("Sheet", ((XmlElement)doc.GetElementsByTagName("Worksheet", ss)[0]).GetAttribute("Name", ss));
            Assert.Equal("mouse", doc.GetElementsByTagName("Data", ss)[1].InnerText);
            // A null table makes the export return false.
            Assert.False(LogManager.OutputToExcel(null, path));
        }

        [Fact]
        public void MacroIdFileCreateLookUpListDelete()
        {
            // Ids are handed out from 1, and a name that is not stored yields 0.
            byte id = 0;
            Assert.Equal(0, UCXML.GetMarcoId("one"));
            Assert.False(UCXML.IsExits("one"));
            Assert.True(UCXML.CreateMarcoId("one", ref id));
            Assert.Equal(1, id);
            Assert.True(UCXML.CreateMarcoId("two", ref id));
            Assert.Equal(2, id);
            // A duplicate name is refused and id is left unchanged.
            Assert.False(UCXML.CreateMarcoId("one", ref id));
            Assert.Equal(2, UCXML.GetMarcoId("two"));
            Assert.Equal(0, UCXML.GetMarcoId("none"));
            Assert.True(UCXML.IsExits("one"));
            Assert.Equal(2, UCXML.GetMarcoNames().Rows.Count);
            int mId = 0;
            // Deleting returns the freed id through mId, and the next CreateMarcoId reuses that
            // lowest free id, so "three" gets 1.
            Assert.True(UCXML.DeleteMarco("one", ref mId));
            Assert.Equal(1, mId);
            Assert.False(UCXML.IsExits("one"));
            Assert.True(UCXML.CreateMarcoId("three", ref id));
            Assert.Equal(1, id);
            // AlloId returns the smallest positive id not in the list: with 1, 2 and 3 taken it
            // gives 4.
            Assert.Equal(4, UCXML.AlloId(new List<int> { 1, 2, 3 }));
            Assert.True(UCXML.DeleteMarco("two", ref mId));
            Assert.True(UCXML.DeleteMarco("three", ref mId));
            Assert.False(UCXML.IsExits("three"));
            Assert.Equal(0, UCXML.GetMarcoId("three"));
        }

        [Fact]
        public void DataSetAndTableXmlRoundTrip()
        {
            DataTable table = new DataTable("T");
            table.Columns.Add("n", typeof(int));
            table.Rows.Add(5);
            DataTable back = new DataTable();
            // The saved XML carries the schema, so the column comes back typed as int rather than
            // as text.
            UCXML.XMLReadToTable(back, UCXML.SaveTableData(table));
            Assert.Equal(typeof(int), back.Columns["n"].DataType);
            Assert.Equal(5, back.Rows[0]["n"]);

            DataSet set = new DataSet("S");
            set.Tables.Add(table.Copy());
            DataSet setBack = new DataSet();
            UCXML.XMLReadToDataSet(setBack, UCXML.SaveDataSet(set));
            Assert.Equal(5, setBack.Tables["T"].Rows[0]["n"]);
            // A null table saves as an empty string.
            Assert.Equal("", UCXML.SaveTableData(null));
        }

        [Fact]
        public void TabPagesAndStatisticsHelpers()
        {
            // Page lookup is case-sensitive. The swapped-case call finds no rows but still returns
            // a table with the three columns.
            DataTable mouse = TableManage.initTabpages("mouse", "DEVICE", "");
            Assert.Equal(5, mouse.Rows.Count);
            Assert.Equal("性能参数", mouse.Rows[1]["page_String"]);
            Assert.Equal(0, TableManage.initTabpages("MOUSE", "device", "").Rows.Count);
            Assert.Equal(3, TableManage.initTabpages("MOUSE", "device", "").Columns.Count);

            // timeConvert reads the string as UTC and formats its local time; the expected value
            // is built the same way from a UTC DateTime.
            DateTime utc = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            Assert.Equal(utc.ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                BigDataManage.timeConvert(new DateTime(2020, 1, 2, 3, 4, 5).ToString(), "yyyy-MM-dd HH:mm"));
            Assert.Equal(2.5, BigDataManage.getFiveScale(30, 60));
        }
    }
}
