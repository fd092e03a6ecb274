/*
 * Exports the active Excel workbook to XML from ribbon buttons, and supplies the ribbon markup and
 * icons that Office asks for. GetCustomUI chooses one of two embedded markup resources by the
 * running application version, read through GetResourceText. Three export handlers each turn every
 * worksheet except "ChangeLogs" into a DataTable with ConvertToDataTable and write it out, either
 * as hand-built elements or through the DataTable's own XML and schema writers. Two further
 * handlers give the workbook and a generation type to a progress form, and report its outcome once
 * the form closes. ConvertToDataTable takes its column names from the first row and keeps only the
 * columns and rows that the header and column A allow.
 */
using System;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Drawing;

using Excel = Microsoft.Office.Interop.Excel;
using System.Data;
using System.Xml.Serialization;
using System.Xml;

using System.Xml.Schema;

namespace ExcelAddInDRAVERA
{
    /// <summary>
    /// ComVisible is needed because Office reaches GetCustomUI and the callbacks below through COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Ribbon : Microsoft.Office.Core.IRibbonExtensibility
    {
        Microsoft.Office.Core.IRibbonUI ribbon;

        public Ribbon()
        {
        }

        /// <summary>
        /// Office calls this for the ribbon markup. ribbonID is never read, so every ribbon id gets
        /// the same text, which is null when no embedded resource matches the name.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            // The version is read through late-bound reflection on an application instance created
            // from its class id, which is then quit and released, and that version decides which
            // ribbon markup is loaded.
            Excel.Application excelApplication =
                (Excel.Application)System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(new System.Guid("00024500-0000-0000-C000-000000000046")));
            // "as string" yields null if the property does not come back as a string, and null
            // then takes the else branch below.
            string excelVersion = excelApplication.GetType().InvokeMember(
                "Version", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder,
                excelApplication, new object[] { }) as string;
            // Quitting and releasing the instance created above keeps that separate application
            // from staying alive after the version is read.
            excelApplication.Quit();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApplication);
            // This is an exact string match: only "12.0" loads Ribbon.xml, and any other value,
            // null included, loads Ribbon15.xml.
            if (excelVersion == "12.0")
            {

                return GetResourceText("ExcelAddInDRAVERA.Ribbon.xml");
            }
            else
            {
                return GetResourceText("ExcelAddInDRAVERA.Ribbon15.xml");
            }

        }

        #region Ribbon Callbacks
        //Create callback methods here. For more information about adding callback methods, visit http://go.microsoft.com/fwlink/?LinkID=271226

        public void Ribbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        /// <summary>
        /// The control argument is ignored, so every control wired to this callback shows the same
        /// bitmap.
        /// </summary>
        public System.Drawing.Bitmap GetImage(IRibbonControl control)
        {
            return ExcelAddInDRAVERA.Properties.Resources.logoXml;
        }

        public System.Drawing.Bitmap GetImageXsd(IRibbonControl control)
        {
            return ExcelAddInDRAVERA.Properties.Resources.logoXsd;
        }

        /// <summary>
        /// Writes one indented UTF-8 file per worksheet, named after the sheet, into the chosen
        /// folder, replacing any file of the same name. Each file has a Worksheet root holding Name
        /// and Rows, then Row, Columns and one Column per table column.
        /// </summary>
        public void OnTextButton_No_Split(IRibbonControl control)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            // If the dialog is cancelled, nothing is written and no message appears.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = folderBrowserDialog.SelectedPath;

                Excel.Workbook workbook = Globals.ThisAddIn.Application.ActiveWorkbook;

                foreach (Excel.Worksheet workSheet in workbook.Worksheets)
                {
                    // The name match is case-sensitive, so a sheet named "changelogs" is still
                    // exported.
                    if(workSheet.Name == "ChangeLogs") continue;

                    using (XmlTextWriter w = new XmlTextWriter(selectedPath + "\\" + workSheet.Name + ".xml", System.Text.Encoding.UTF8))
                    {
                        w.Formatting = Formatting.Indented;
                        w.WriteStartDocument();

                        // The table's column names become the name attributes, and its rows the
                        // Row elements, in the same order.
                        var dt = ConvertToDataTable(workSheet);

                        w.WriteStartElement(XmlConvert.EncodeName("Worksheet"));
                        w.WriteStartElement("Name");
                        w.WriteCData(workSheet.Name);
                        w.WriteEndElement();

                        w.WriteStartElement(XmlConvert.EncodeName("Rows"));

                        foreach (DataRow row in dt.Rows)
                        {
                            w.WriteStartElement(XmlConvert.EncodeName("Row"));
                            w.WriteStartElement(XmlConvert.EncodeName("Columns"));

                            foreach (DataColumn col in dt.Columns)
                            {
                                w.WriteStartElement(XmlConvert.EncodeName("Column"));
                                w.WriteAttributeString("name", col.ColumnName);
                                // An empty cell is stored as DBNull, whose ToString gives an empty
                                // string, so it becomes an empty CDATA section.
                                w.WriteCData(row[col].ToString());
                                w.WriteEndElement();
                            }

                            // This closes Columns, and the next line closes Row, in the reverse of
                            // the order they were opened.
                            w.WriteEndElement();
                            w.WriteEndElement();
                        }

                        // This closes Rows, then Worksheet.
                        w.WriteEndElement();
                        w.WriteEndElement();

                        w.WriteEndDocument();
                        w.Flush();
                        w.Close();
                    }
                }

                // The message appears once, after every sheet has been written.
                MessageBox.Show("เสร็จแล้วนะ");
            }
        }

        /// <summary>
        /// Writes each worksheet twice into the chosen folder: the data as .xml and its schema as a
        /// matching .xsd. IgnoreSchema keeps the schema out of the data file, so the two files stay
        /// separate.
        /// </summary>
        public void OnTextButton_No_Split2(IRibbonControl control)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = folderBrowserDialog.SelectedPath;

                Excel.Workbook workbook = Globals.ThisAddIn.Application.ActiveWorkbook;

                foreach (Excel.Worksheet workSheet in workbook.Worksheets)
                {
                    if (workSheet.Name == "ChangeLogs") continue;

                    using (XmlTextWriter w = new XmlTextWriter(selectedPath + "\\" + workSheet.Name + ".xml", System.Text.Encoding.UTF8))
                    using (XmlTextWriter xmlXSD = new XmlTextWriter(selectedPath + "\\" + workSheet.Name + ".xsd", System.Text.Encoding.UTF8))
                    {
                        w.Formatting = Formatting.Indented;
                        // ConvertToDataTable sets TableName to the sheet name, and the DataTable
                        // writers use that name for the row elements.
                        var dt = ConvertToDataTable(workSheet);
                        dt.WriteXmlSchema(xmlXSD);
                        dt.WriteXml(w, XmlWriteMode.IgnoreSchema);
                        xmlXSD.Close();
                        w.Close();
                    }
                }

                MessageBox.Show("เสร็จแล้วนะ");
            }
        }

        /// <summary>
        /// Writes all exported sheets into one file the user names, inside a single Worksheets
        /// root. Each sheet gets the same Worksheet layout as OnTextButton_No_Split.
        /// </summary>
        public void OnTextButton_No(IRibbonControl control)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {

                using (XmlTextWriter w = new XmlTextWriter(saveFileDialog.FileName, System.Text.Encoding.UTF8))
                {
                    w.Formatting = Formatting.Indented;
                    w.WriteStartDocument();

                    // The root is opened once, before the sheet loop, and closed after it, so
                    // every sheet's Worksheet element becomes its child.
                    w.WriteStartElement(XmlConvert.EncodeName("Worksheets"));

                    Excel.Workbook workbook = Globals.ThisAddIn.Application.ActiveWorkbook;

                    foreach (Excel.Worksheet workSheet in workbook.Worksheets)
                    {
                        if (workSheet.Name == "ChangeLogs") continue;

                        var dt = ConvertToDataTable(workSheet);

                        w.WriteStartElement(XmlConvert.EncodeName("Worksheet"));
                        w.WriteStartElement(XmlConvert.EncodeName("Name"));
                        w.WriteCData(workSheet.Name);
                        w.WriteEndElement();

                        w.WriteStartElement(XmlConvert.EncodeName("Rows"));

                        foreach (DataRow row in dt.Rows)
                        {
                            w.WriteStartElement(XmlConvert.EncodeName("Row"));
                            w.WriteStartElement(XmlConvert.EncodeName("Columns"));

                            foreach (DataColumn col in dt.Columns)
                            {
                                w.WriteStartElement(XmlConvert.EncodeName("Column"));
                                w.WriteAttributeString("name", col.ColumnName);
                                w.WriteCData(row[col].ToString());
                                w.WriteEndElement();
                            }

                            w.WriteEndElement();
                            w.WriteEndElement();
                        }

                        w.WriteEndElement();
                        w.WriteEndElement();
                    }

                    w.WriteEndElement();

                    w.WriteEndDocument();
                    w.Flush();
                    w.Close();
                }

                MessageBox.Show("เสร็จแล้วนะ");
            }
        }

        /// <summary>
        /// The form is given the workbook and the "xml" type before the modal ShowDialog. Once it
        /// closes, its IsCancel, IsSuccess and MessageError properties decide the message. Any
        /// exception raised here is shown as an error box rather than passed to Office.
        /// </summary>
        public void OnTextButton(IRibbonControl control)
        {
            try
            {
                var workbook = Globals.ThisAddIn.Application.ActiveWorkbook;

                var frm = new frmProgress();
                frm.Workbook = workbook;
                frm.GenType = "xml";
                frm.ShowDialog();

                // A cancelled run shows neither the success message nor the error message.
                if (!frm.IsCancel)
                {
                    if (frm.IsSuccess)
                    {
                        MessageBox.Show("Generate complete.", "Complete", MessageBoxButtons.OK);
                    }
                    else
                        MessageBox.Show(frm.MessageError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// This mirrors OnTextButton but sets GenType to "xsd".
        /// </summary>
        public void OnTextButtonXsd(IRibbonControl control)
        {
            try
            {
                var workbook = Globals.ThisAddIn.Application.ActiveWorkbook;

                var frm = new frmProgress();
                frm.Workbook = workbook;
                frm.GenType = "xsd";
                frm.ShowDialog();

                if (!frm.IsCancel)
                {
                    if (frm.IsSuccess)
                    {
                        MessageBox.Show("Generate complete.", "Complete", MessageBoxButtons.OK);
                    }
                    else
                        MessageBox.Show(frm.MessageError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true when the array is empty or every entry is null. An empty string counts as a
        /// value, so {null, ""} gives false.
        /// </summary>
        private bool IsRowNull(string[] rowValues)
        {
            for (int i = 0; i < rowValues.Length; i++)
            {
                if (rowValues[i] != null)
                    return false;
            }
            return true;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Compares the requested name with each manifest resource name, ignoring case, and reads
        /// the first match whole as text. For example, "ExcelAddInDRAVERA.ribbon.xml" matches
        /// "ExcelAddInDRAVERA.Ribbon.xml". Returns null when no name matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (System.IO.StreamReader resourceReader = new System.IO.StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the spreadsheet column letters that follow colNum: null or empty gives "A", and a
        /// last character below 'Z' (code 90) is stepped up, so "AB" becomes "AC". A final 'Z', or
        /// any character coded at or above it, wraps instead. "Z" gives "AA", "AZ" recurses on "A"
        /// and appends "A" to give "BA", and "ZZ" gives "AAA".
        /// </summary>
        private static string GetNextColumnNum(string colNum)
        {
            if (string.IsNullOrEmpty(colNum))
                return "A";
            else
            {
                char lastChar = colNum[colNum.Length - 1];
                string nextColNum = colNum.Substring(0, colNum.Length - 1);

                int nAscii = lastChar;
                if (nAscii < 90)
                {
                    lastChar++;
                    return nextColNum + lastChar.ToString();
                }
                else
                {
                    if (string.IsNullOrEmpty(nextColNum))
                        return "AA";
                    else
                        return GetNextColumnNum(nextColNum) + "A";
                }
            }
        }

        /// <summary>
        /// Copies a worksheet's cells into a DataTable. On "CoverSheet", every column is named by
        /// its letters and every row, row 1 included, becomes data. On other sheets, column A is
        /// always kept and named "A", another column is kept only if its row-1 header is non-empty,
        /// and data starts at row 2.
        /// </summary>
        public System.Data.DataTable ConvertToDataTable(Excel.Worksheet workSheet)
        {
            DataTable dt = null;

            try
            {
                DataRow row;
                dt = new DataTable();

                var excelRange = workSheet.UsedRange;
                // The loops address cells from row 1 and column 1, so they run to UsedRange's last
                // row and column, which lie past its counts when it starts further in.
                var rowCount = excelRange.Row + excelRange.Rows.Count - 1;
                var colCount = excelRange.Column + excelRange.Columns.Count - 1;

                if (workSheet != null)
                {
                    string headerName = string.Empty;

                    //Build Header From First Row
                    for (int j = 1; j <= colCount; j++)
                    {
                        // Row 1's address looks like "$C$1": dropping the last character, the row
                        // digit, and every "$" leaves "C". This works because the row is always 1.
                        if (workSheet.Name == "CoverSheet" || workSheet.Cells[1, j].Address.Substring(0, workSheet.Cells[1, j].Address.ToString().Length - 1).Replace("$", "") == "A")
                        {
                            headerName = workSheet.Cells[1, j].Address.ToString();
                            dt.Columns.Add(headerName.Substring(0, headerName.Length - 1).Replace("$", ""));
                        }
                        else
                        {
                            // A column whose header cell is null or empty gets no DataColumn, and
                            // the row loop below skips its cells as well, so that colIndex stays
                            // in line with the columns added.
                            if (!String.IsNullOrEmpty((workSheet.Cells[1, j].Value ?? string.Empty).ToString()))
                            {
                                headerName = workSheet.Cells[1, j].Value.ToString();
                                // The header is trimmed. If two headers trim to the same text, or
                                // one equals "A", the DataTable rejects the second name with an
                                // exception, which ends the conversion.
                                dt.Columns.Add(headerName.Trim());
                            }
                        }
                    }

                    // CoverSheet has no header row to skip, so row 1 is read as data and no row is
                    // dropped.
                    if (workSheet.Name == "CoverSheet")
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            row = dt.NewRow();
                            var colIndex = 0;

                            //Add Content For Data Table Row
                            for (int j = 1; j <= colCount; j++)
                            {
                                row[colIndex++] = workSheet.Cells[i, j].Value;
                            }
                            dt.Rows.Add(row);
                        }
                    }
                    else
                    {
                        for (int i = 2; i <= rowCount; i++)
                        {
                            // Column A acts as the row key: a row whose column A cell is null or
                            // empty is left out entirely.
                            if (String.IsNullOrEmpty(workSheet.Cells[i, 1].Value == null ? string.Empty : workSheet.Cells[i, 1].Value.ToString()))
                                continue;

                            row = dt.NewRow();
                            var colIndex = 0;

                            //Add Content For Data Table Row
                            for (int j = 1; j <= colCount; j++)
                            {
                                // This repeats the column test of the header loop, so each kept
                                // value lands in the DataColumn created for the same sheet column.
                                headerName = workSheet.Cells[1, j].Address.ToString();

                                if (headerName.Substring(0, headerName.Length - 1).Replace("$", "") == "A")
                                {
                                    row[colIndex++] = workSheet.Cells[i, j].Value;
                                }
                                else
                                {
                                    if (!String.IsNullOrEmpty((workSheet.Cells[1, j].Value ?? string.Empty).ToString()))
                                        row[colIndex++] = workSheet.Cells[i, j].Value;
                                }
                            }
                            dt.Rows.Add(row);
                        }
                    }

                    // Naming the table after the sheet gives the DataTable XML writers in
                    // OnTextButton_No_Split2 their element name.
                    dt.TableName = workSheet.Name;
                }
            }
            catch
            {
                // Any exception here is passed on, so callers never export a partial or empty
                // table.
                throw;
            }
            return dt;
        }

        #endregion
    }
}
