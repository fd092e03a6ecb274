using System;

namespace ExcelAddInDRAVERA
{
	public partial class frmProgress : System.Windows.Forms.Form
    {
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.txtComCode = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtFilePath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.lblReportPeriod = new System.Windows.Forms.Label();
			this.cbReportPeriod = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.lblReportIssue = new System.Windows.Forms.Label();
			this.txtReportIssueCode = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtReportIssueName = new System.Windows.Forms.TextBox();
			this.lblYear = new System.Windows.Forms.Label();
			this.txtYear = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "Company Code";
			// 
			// txtComCode
			// 
			this.txtComCode.Location = new System.Drawing.Point(130, 12);
			this.txtComCode.Name = "txtComCode";
			this.txtComCode.Size = new System.Drawing.Size(200, 20);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(336, 15);
			this.label4.Name = "label4";
			this.label4.Text = "*";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 45);
			this.label2.Name = "label2";
			this.label2.Text = "Output Folder";
			// 
			// txtFilePath
			// 
			this.txtFilePath.Location = new System.Drawing.Point(130, 42);
			this.txtFilePath.Name = "txtFilePath";
			this.txtFilePath.Size = new System.Drawing.Size(200, 20);
			this.txtFilePath.ReadOnly = true;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(336, 40);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(40, 23);
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(382, 45);
			this.label5.Name = "label5";
			this.label5.Text = "*";
			// 
			// lblReportPeriod
			// 
			this.lblReportPeriod.AutoSize = true;
			this.lblReportPeriod.Location = new System.Drawing.Point(12, 75);
			this.lblReportPeriod.Name = "lblReportPeriod";
			this.lblReportPeriod.Text = "Report Period";
			// 
			// cbReportPeriod
			// 
			this.cbReportPeriod.Location = new System.Drawing.Point(130, 72);
			this.cbReportPeriod.Name = "cbReportPeriod";
			this.cbReportPeriod.Size = new System.Drawing.Size(200, 20);
			this.cbReportPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(336, 75);
			this.label7.Name = "label7";
			this.label7.Text = "*";
			// 
			// lblReportIssue
			// 
			this.lblReportIssue.AutoSize = true;
			this.lblReportIssue.Location = new System.Drawing.Point(12, 105);
			this.lblReportIssue.Name = "lblReportIssue";
			this.lblReportIssue.Text = "Report Issue";
			// 
			// txtReportIssueCode
			// 
			this.txtReportIssueCode.Location = new System.Drawing.Point(130, 102);
			this.txtReportIssueCode.Name = "txtReportIssueCode";
			this.txtReportIssueCode.Size = new System.Drawing.Size(60, 20);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(195, 105);
			this.label6.Name = "label6";
			this.label6.Text = "-";
			// 
			// txtReportIssueName
			// 
			this.txtReportIssueName.Location = new System.Drawing.Point(210, 102);
			this.txtReportIssueName.Name = "txtReportIssueName";
			this.txtReportIssueName.Size = new System.Drawing.Size(120, 20);
			// 
			// lblYear
			// 
			this.lblYear.AutoSize = true;
			this.lblYear.Location = new System.Drawing.Point(12, 135);
			this.lblYear.Name = "lblYear";
			this.lblYear.Text = "Year";
			// 
			// txtYear
			// 
			this.txtYear.Location = new System.Drawing.Point(130, 132);
			this.txtYear.Name = "txtYear";
			this.txtYear.Size = new System.Drawing.Size(60, 20);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(195, 135);
			this.label9.Name = "label9";
			this.label9.Text = "*";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(210, 135);
			this.label3.Name = "label3";
			this.label3.Text = "(e.g. 2569)";
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 165);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(420, 23);
			// 
			// lblProgress
			// 
			this.lblProgress.AutoSize = true;
			this.lblProgress.Location = new System.Drawing.Point(12, 195);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(195, 225);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(276, 225);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(357, 225);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.WorkerReportsProgress = true;
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			// 
			// frmProgress
			// 
			this.ClientSize = new System.Drawing.Size(444, 260);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtComCode);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFilePath);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblReportPeriod);
			this.Controls.Add(this.cbReportPeriod);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.lblReportIssue);
			this.Controls.Add(this.txtReportIssueCode);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtReportIssueName);
			this.Controls.Add(this.lblYear);
			this.Controls.Add(this.txtYear);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "frmProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Generate";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmProgress_FormClosing);
			this.Load += new System.EventHandler(this.frmProgress_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public System.Data.DataTable ConvertToDataTable_Xml(Microsoft.Office.Interop.Excel.Worksheet workSheet)

		{
			System.Data.DataTable dt = null;
			try
			{

				int iValueRow = 1;
				dt = new System.Data.DataTable();
				Microsoft.Office.Interop.Excel.Range excelRange = workSheet.UsedRange;
				int rowCount = excelRange.Row + excelRange.Rows.Count - 1;
				int colCount = excelRange.Column + excelRange.Columns.Count - 1;


				if (workSheet != null)

				{
					string currentColumn = "";
					int i;

					//Create columns
					for (i = 1; i <= colCount; i++)

					{
						//create columns based in column names (header row)
						if (workSheet.Name == "CoverSheet" || //always count all cells from the Coversheet
							workSheet.Cells[iValueRow, i].Address.Substring(0, workSheet.Cells[iValueRow, i].Address.ToString().Length - 1).Replace("$", "") == "A")
						{
							currentColumn = workSheet.Cells[iValueRow, i].Address.ToString();
							dt.Columns.Add(currentColumn.Substring(0, currentColumn.Length - 1).Replace("$", ""));
						}
						else
						{
							if (!System.String.IsNullOrEmpty((workSheet.Cells[iValueRow, i].Value ?? string.Empty).ToString()))
							{
								currentColumn = workSheet.Cells[iValueRow, i].Value.ToString();
								dt.Columns.Add(currentColumn.Trim());
							}
						}
					}

					//Create rows in datatable for each row in worksheet
					if (workSheet.Name == "CoverSheet")
					{
						for (i = 1; i <= rowCount; i++)
						{

							System.Data.DataRow dr = dt.NewRow();

							int j = 0;

							for (int iColumn = 1; iColumn <= colCount; iColumn++)
							{
								//put the data of the worksheet in the dr[j]
								dr[j] = workSheet.Cells[i, iColumn].Value;
								j++;
							}

							dt.Rows.Add(dr);
						} //for (i = 1; i <= rowCount; i++)
					} //if (workSheet.Name == "CoverSheet")
					else
					{
						for (i = 2; i <= rowCount; i++)
						{
							if (!(System.String.IsNullOrEmpty((workSheet.Cells[i, 1].Value ?? string.Empty).ToString()) ||
								workSheet.Cells[i, 1].Value.ToString().Split('.').Length - 1 != 4))
							{
								System.Data.DataRow dr = dt.NewRow();

								int j = 0;

								for (int iColumn = 1; iColumn <= colCount; iColumn++)
								{
									currentColumn = workSheet.Cells[iValueRow, iColumn].Address.ToString();

									//put the data of the worksheet in the dr[j]
									if (currentColumn.Substring(0, currentColumn.Length - 1).Replace("$", "") == "A")
									{
										dr[j] = workSheet.Cells[i, iColumn].Value;
										j++;
									}
									else
									{
										if (!System.String.IsNullOrEmpty((workSheet.Cells[iValueRow, iColumn].Value ?? string.Empty).ToString()))
										{
											dr[j] = workSheet.Cells[i, iColumn].Value;
											j++;
										}
									}
								}

								dt.Rows.Add(dr);
							}
						} //for (i = 2; i <= rowCount; i++)

					} //if (workSheet.Name == "CoverSheet")...else
					dt.TableName = workSheet.Name;
				}

			}
			catch (System.Exception Ex)
			{
				IsSuccess = false;
				messageError = Ex.Message;

			}
			return dt;
		}

	}
}
