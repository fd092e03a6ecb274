/*
 * Collects an output folder and, for XML output, a company code, report period and year, then
 * writes each worksheet of the given workbook to its own .xml data file or .xsd schema file on a
 * background worker. Workbook and GenType must be set before OK is clicked: GenType "xml" picks
 * XML output and any other value picks XSD. OK copies the inputs into fields that the worker
 * reads, the worker reports per-sheet progress to the label and bar, and completion closes the
 * form. The caller then reads IsCancel, IsSuccess and MessageError for the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelAddInDRAVERA
{
    public partial class frmProgress : Form
    {
        #region "ตัวแปร Form"
        /// <summary>
        /// Holds the chosen output folder once OK is clicked; GenSheets joins each sheet name onto
        /// it to build the file path.
        /// </summary>
        private string fileName = string.Empty;
        private Excel.Workbook wb ;
        private string messageError = string.Empty;
        /// <summary>
        /// Name of the sheet being written, set by the worker just before each progress report so
        /// the progress label can show it.
        /// </summary>
        private string sheetProgress = string.Empty;
        private string genType = string.Empty;
        private bool IsSelectedPath = false;
        /// <summary>
        /// Starts true; GenSheets sets it false when an exception ends the walk, and the XML branch
        /// stops as soon as it reads false.
        /// </summary>
        private bool success = true;
        private bool cancel = false;
        private string companyCode = string.Empty;
        private string periodData = string.Empty;

        /// <summary>
        /// Maps each period name to a two-digit code, matching keys case-insensitively under the
        /// current culture; the quarter entries take 03, 06, 09 and 12, the year entry takes 13,
        /// and 12 appears twice.
        /// </summary>
        private IDictionary<string, string> _mappings = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase)
                                                        {{"มกราคม", "01"}, {"กุมภาพันธ์", "02"}, {"ไตรมาส1", "03"}, {"เมษายน", "04"},
                                                            {"พฤษภาคม", "05"}, {"ไตรมาส2", "06"}, {"กรกฎาคม", "07"}, {"สิงหาคม", "08"},
                                                            {"ไตรมาส3", "09"}, {"ตุลาคม", "10"}, {"พฤศจิกายน", "11"}, {"ไตรมาส4", "12"},
                                                            {"ปี", "13"}, {"ธันวาคม", "12"}};

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.TextBox txtComCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtFilePath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbReportPeriod;
        private System.Windows.Forms.Label lblReportPeriod;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtReportIssueName;
        private System.Windows.Forms.TextBox txtReportIssueCode;
        private System.Windows.Forms.Label lblReportIssue;
        private System.Windows.Forms.Label lblYear;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtYear;
        private System.Windows.Forms.Button btnClose;
        #endregion

        #region "Properties Form"
        public Excel.Workbook Workbook
        {
            get { return wb; }
            set { wb = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string GenType
        {
            get { return genType; }
            set { genType = value; }
        }

        public bool IsSuccess
        {
            get { return success; }
            set { success = value; }
        }

        public bool IsCancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public string MessageError
        {
            get { return messageError; }
            set { messageError = value; }
        }
        #endregion

        #region "Controls Form"
        public frmProgress()
        {
            InitializeComponent();
        }

        private void frmProgress_Load(object sender, EventArgs e)
        {
            BindControl();
        }

        /// <summary>
        /// Shows the Thai period names, each standing for its code, with none chosen.
        /// </summary>
        private void BindControl()
        {
            cbReportPeriod.DisplayMember = "Key";
            cbReportPeriod.ValueMember = "Value";
            // Setting SelectedIndex to -1 after the DataSource clears the automatic first-item
            // selection, so the combo's text stays empty and IsFilled flags it until a period is
            // picked.
            cbReportPeriod.DataSource = new List<KeyValuePair<string, string>>(_mappings);
            cbReportPeriod.SelectedIndex = -1;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    txtFilePath.Text = folderBrowserDialog.SelectedPath;
                    IsSelectedPath = true;
                }
            }
        }

        /// <summary>
        /// Marks each empty input that the generation uses; when none is empty, takes the inputs
        /// into fields for the worker and starts it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Using &= rather than && runs every IsFilled call, so all empty fields get their
            // error marker at once instead of only the first.
            bool filled = IsFilled(txtFilePath, "Please choose the output folder.");
            if (genType == "xml")
            {
                filled &= IsFilled(txtComCode, "Please enter the company code.");
                filled &= IsFilled(cbReportPeriod, "Please choose the report period.");
                filled &= IsFilled(txtYear, "Please enter the year.");
            }
            if (!filled)
                return;

            fileName = txtFilePath.Text;
            companyCode = txtComCode.Text;
            // The year text is followed directly by the period's code, so a year entry and the
            // "06" period give the year's digits with "06" appended.
            periodData = txtYear.Text + cbReportPeriod.SelectedValue;
            // Disabling OK stops a second click from calling RunWorkerAsync on a busy worker,
            // which would throw, and tells FormClosing that generation has started.
            btnOK.Enabled = false;
            backgroundWorker1.RunWorkerAsync();
        }

        private bool IsFilled(Control control, string message)
        {
            // For the combo box this reads its displayed text, which is empty while SelectedIndex
            // is -1.
            bool filled = !string.IsNullOrEmpty(control.Text);
            errorProvider1.SetError(control, filled ? string.Empty : message);
            return filled;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            cancel = true;
            this.Close();
        }

        /// <summary>
        /// A window closed before generation starts is cancelled, so no result is reported.
        /// </summary>
        private void frmProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Once OK is disabled the worker has run or is running, so closing from
            // RunWorkerCompleted leaves cancel false.
            if (btnOK.Enabled)
                cancel = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it works only from the fields set in btnOK_Click and
        /// updates the UI through ReportProgress.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (genType == "xml")
            {
                GenXml();
            }
            else
            {
                GenXsd();
            }
            
        }

        /// <summary>
        /// Raised on the UI thread, so it can set control properties directly; sheetProgress holds
        /// whatever sheet the worker named last.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (genType == "xml")
            {
                lblProgress.Text = e.ProgressPercentage.ToString() + "% : Generate xml " + sheetProgress;
            }
            else
            {
                lblProgress.Text = e.ProgressPercentage.ToString() + "% : Generate xsd " + sheetProgress;
            }
            
            // The value stays within 0 to 100 because GenSheets divides the sheets done by the
            // sheet count.
            progressBar1.Value = e.ProgressPercentage;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Closing here ends the dialog whether generation succeeded or not; the outcome lives
            // in IsSuccess and MessageError.
            this.Close(); 
        }
        #endregion

        #region "Generate"
        private void GenXml()
        {
            GenSheets("xml");
        }

        private void GenXsd()
        {
            GenSheets("xsd");
        }

        /// <summary>
        /// Writes one file a sheet, ChangeLogs left out, into the chosen folder: for "xml" the sheet's
        /// rows with CompanyCode and PeriodData, for "xsd" the schema of the same columns. The first
        /// sheet that fails ends the walk with IsSuccess false and its message in MessageError.
        /// </summary>
        private void GenSheets(string extension)
        {
            try
            {
                int done = 0;
                foreach (Excel.Worksheet workSheet in wb.Worksheets)
                {
                    if (workSheet.Name != "ChangeLogs")
                    {
                        sheetProgress = workSheet.Name;
                        // The percentage counts sheets already passed, ChangeLogs included, out of
                        // all sheets; with four sheets the third reports 2 * 100 / 4 = 50.
                        backgroundWorker1.ReportProgress(done * 100 / wb.Worksheets.Count);
                        // A backslash separates folder and sheet name, so a sheet named Data
                        // written as XML goes to the folder's Data.xml.
                        string path = fileName + "\\" + workSheet.Name + "." + extension;
                        if (extension == "xsd")
                        {
                            ConvertToDataTable_Xsd(workSheet).WriteXmlSchema(path);
                        }
                        else
                        {
                            DataTable dt = ConvertToDataTable_Xml(workSheet);
                            // Returning here skips the final 100% report and leaves earlier files
                            // written.
                            if (!success)
                                return;
                            // Both columns are added after conversion and filled with the same
                            // values on every row, so each row carries the form's company code and
                            // period.
                            dt.Columns.Add("CompanyCode");
                            dt.Columns.Add("PeriodData");
                            foreach (DataRow row in dt.Rows)
                            {
                                row["CompanyCode"] = companyCode;
                                row["PeriodData"] = periodData;
                            }
                            // IgnoreSchema writes only the rows, without an inline schema; the XSD
                            // run writes the schema separately.
                            dt.WriteXml(path, XmlWriteMode.IgnoreSchema);
                        }
                    }
                    // Counted for ChangeLogs too, keeping done in step with wb.Worksheets.Count so
                    // the last sheet reports below 100.
                    done++;
                }
                // Reached only when every sheet was written, moving the bar to 100 before
                // completion closes the form.
                backgroundWorker1.ReportProgress(100);
            }
            catch (Exception ex)
            {
                // Any exception from the workbook, conversion or file writing stops the walk at
                // that sheet and keeps only its message.
                success = false;
                messageError = ex.Message;
            }
        }
        #endregion
    }
}
