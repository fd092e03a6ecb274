using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelAddInDRAVERA
{
    public partial class frmProgress : Form
    {
        #region "ตัวแปร Form"
        private string fileName = string.Empty;
        private Excel.Workbook wb ;
        private string messageError = string.Empty;
        private string sheetProgress = string.Empty;
        private string genType = string.Empty;
        private bool IsSelectedPath = false;
        /// <summary>
        /// Starts true, so it reports success unless the export sets it false.
        /// </summary>
        private bool success = true;
        private bool cancel = false;

        /// <summary>
        /// Keys match regardless of case under the current culture. Each quarter shares the code of
        /// its last month, so ไตรมาส1 gives "03", and both ธันวาคม and ไตรมาส4 give "12". The whole
        /// year ("ปี") gets "13", past any month.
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
            BindConTrol();
        }

        /// <summary>
        /// Runs on the worker thread, so the form's controls must not be touched here. Progress
        /// goes out through the worker's progress reports instead.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Only the exact, case-sensitive "xml" produces XML. Any other value, including an
            // empty string, falls through to XSD generation.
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
        /// Runs on the UI thread and reads sheetProgress, which the worker sets before each report.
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
            
            // The value must stay within the bar's Minimum..Maximum range (0..100 by default), or
            // setting it throws.
            progressBar1.Value = e.ProgressPercentage;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Closes on success, failure or cancel alike. An exception from DoWork lands in
            // e.Error and is not rethrown here, so callers must rely on IsSuccess and
            // MessageError.
            this.Close(); 
        }
        #endregion
    }
}
