/*
 * Builds two independent static helpers that share no state. The first appends an error message
 * and its time to a per-day text log. The second exports a DataTable as an XML spreadsheet. It
 * loads a template from the program folder, adds two font styles, and fills the template's Table
 * with column definitions, a header row and one row per DataRow. It then stamps the author and
 * time fields in the document properties and saves to the given path. The export returns false for
 * a null table, a template lacking the required sections, or any exception.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Data;

namespace M700Test
{
    /// <summary>
    /// Both members are static, so callers use them without creating an instance.
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// Appends the message plus a local timestamp line to DataLog\errorYYYYMMDD.txt, one file
        /// per day. The relative folder resolves against the current directory. File errors
        /// propagate to the caller.
        /// </summary>
        public static void LogOut(string Messager)
        {
            string logPath = "DataLog";
            // The leading backslash joins the folder and the file name.
            string fname = "\\error" + DateTime.Now.ToString("yyyyMMdd") + ".txt";

            if (Directory.Exists(logPath) == false)
            {
                Directory.CreateDirectory(logPath);
            }

            // AppendText creates the day's file on its first message and appends afterwards, so
            // each call adds two lines: the message, then the time line.
            StreamWriter save = File.AppendText(logPath + fname);
            save.WriteLine(Messager);
            // This time uses the current culture's format, unlike the fixed UTC stamp written by
            // the export.
            save.WriteLine("时间：" + DateTime.Now.ToString());
            save.Flush();
            save.Close();
        }

        //本地使用
        public static bool OutputToExcel(DataTable dt, string path)
        {
            // The spreadsheet and excel namespaces of the template's ss: and x: prefixes.
            string xmlns, xmlns2 = "urn:schemas-microsoft-com:office:excel";
            xmlns = "urn:schemas-microsoft-com:office:spreadsheet";
            // Stays false unless every step through the save completes; a null table returns false
            // without reading the template.
            bool blSuccess = false;


            if (dt != null)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, DTDs or external entities in the template are not fetched.
                    doc.XmlResolver = null;
                    // The template is found relative to the executable folder, whereas the log
                    // folder depends on the current directory; a missing or malformed template
                    // throws and the method returns false.
                    doc.Load(Application.StartupPath + "\\XLS\\ExportXML.xls");
                    //根节点
                    XmlNodeList nl = doc.DocumentElement.ChildNodes;
                    XmlElement elWorksheet = null;
                    XmlElement elDocumentProperties = null;
                    XmlElement elStyles = null;
                    foreach (XmlElement el in nl)
                    {
                        // Names are compared with their prefixes, so the template must use these
                        // element names unqualified; if one repeats, the last match is kept.
                        if (el.Name == "DocumentProperties") elDocumentProperties = el;
                        else if (el.Name == "Worksheet") elWorksheet = el;
                        else if (el.Name == "Styles") elStyles = el;
                    }
                    // All three sections must be direct children of the root element; deeper ones
                    // are not searched.
                    if (elDocumentProperties == null || elWorksheet == null || elStyles == null)
                    {
                        return false;
                    }

                    // The DataTable's name becomes the worksheet tab name.
                    elWorksheet.SetAttribute("Name", xmlns, dt.TableName);

                    // Style s16 is the bold header font, and cells refer to it by this ID through
                    // StyleID, so the two strings must stay identical.
                    XmlElement elStyleHeader = doc.CreateElement("Style", xmlns);
                    elStyleHeader.SetAttribute("ID", xmlns, "s16");
                    XmlElement elFontHeader = doc.CreateElement("Font", xmlns);
                    elFontHeader.SetAttribute("FontName", xmlns, "Arial");
                    elFontHeader.SetAttribute("Family", xmlns2, "Swiss");
                    elFontHeader.SetAttribute("Color", xmlns, "#000000");
                    elFontHeader.SetAttribute("Bold", xmlns, "1");
                    elStyleHeader.AppendChild(elFontHeader);
                    elStyles.AppendChild(elStyleHeader);

                    // Style s17 has the same font without Bold and is used for every data cell.
                    XmlElement elStyleRow = doc.CreateElement("Style", xmlns);
                    elStyleRow.SetAttribute("ID", xmlns, "s17");
                    XmlElement elFontRow = doc.CreateElement("Font", xmlns);
                    elFontRow.SetAttribute("FontName", xmlns, "Arial");
                    elFontRow.SetAttribute("Family", xmlns2, "Swiss");
                    elFontRow.SetAttribute("Color", xmlns, "#000000");
                    elStyleRow.AppendChild(elFontRow);
                    elStyles.AppendChild(elStyleRow);

                    // The template must keep Table as the first child of Worksheet, otherwise the
                    // cast below throws and the export returns false.
                    XmlNode xWorksheet = elWorksheet.FirstChild;

                    ((XmlElement)xWorksheet).SetAttribute("ExpandedColumnCount", xmlns, dt.Columns.Count.ToString());
                    ((XmlElement)xWorksheet).SetAttribute("ExpandedRowCount", xmlns, (dt.Rows.Count + 2).ToString());
                    // Columns are appended after anything already inside the template's Table.
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Every column gets the same width, with auto-fit enabled.
                        XmlElement elColumn = doc.CreateElement("Column", xmlns);
                        elColumn.SetAttribute("Width", xmlns, "100");
                        elColumn.SetAttribute("AutoFitWidth", xmlns, "1");
                        xWorksheet.AppendChild(elColumn);
                    }
                    // The header row takes its text from each DataColumn's string form, in column
                    // order.
                    XmlElement elRowHeader = doc.CreateElement("Row", xmlns); ;
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        XmlElement elCell = doc.CreateElement("Cell", xmlns);
                        elCell.SetAttribute("StyleID", xmlns, "s16");
                        XmlElement elData = doc.CreateElement("ss:Data", xmlns);
                        elData.SetAttribute("Type", xmlns, "String");
                        elData.InnerText = dt.Columns[i].ToString();
                        elCell.AppendChild(elData);
                        elRowHeader.AppendChild(elCell);
                    }
                    xWorksheet.AppendChild(elRowHeader);
                    // Rows are written in table order, and every value is typed as String, so
                    // numbers and dates become text. With 3 data rows, this writes 1 header row
                    // plus 3 data rows, within the ExpandedRowCount of 5 set above.
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        XmlElement elRow = doc.CreateElement("Row", xmlns);
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            XmlElement elCell = doc.CreateElement("Cell", xmlns);
                            elCell.SetAttribute("StyleID", xmlns, "s17");
                            XmlElement elData = doc.CreateElement("Data", xmlns);
                            elData.SetAttribute("Type", xmlns, "String");
                            // DBNull values convert to an empty string, which gives an empty cell.
                            elData.InnerText = dt.Rows[j][i].ToString();
                            elCell.AppendChild(elData);
                            elRow.AppendChild(elCell);
                        }
                        xWorksheet.AppendChild(elRow);
                    }
                    DateTime dt2 = System.DateTime.Now;
                    // The stamp is in UTC and ISO form, whatever the user's locale.
                    string strRowdt = dt2.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture);
                    // Only property elements already present in the template are updated; missing
                    // ones are not added, and any others keep their template values.
                    foreach (XmlNode xn in elDocumentProperties.ChildNodes)
                    {
                        if (xn.Name == "Author" || xn.Name == "LastAuthor")
                        {
                            // The author fields take the Windows user name of the running process.
                            xn.InnerText = Environment.UserName;
                        }
                        else if (xn.Name == "Created" || xn.Name == "LastSaved")
                        {
                            xn.InnerText = strRowdt;
                        }
                        else if (xn.Name == "Company")
                        {
                            // CompanyName comes from the assembly's company attribute.
                            xn.InnerText = Application.CompanyName;
                            continue;
                        }
                    }
                    // Save overwrites any existing file at path, and the template on disk is left
                    // unchanged.
                    doc.Save(path);
                    blSuccess = true;
                }
                catch (Exception ex)
                {
                    // Exceptions from loading, casting or saving all end here and are reported
                    // only through the false result.
                    blSuccess = false;
                }
            }
            // True means the file was written; false covers a null table, missing template
            // sections and any caught exception alike.
            return blSuccess;

        }
    }
}
