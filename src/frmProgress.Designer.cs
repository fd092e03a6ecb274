using System;

namespace ExcelAddInDRAVERA
{
	public partial class frmProgress : System.Windows.Forms.Form
    {
		public System.Data.DataTable ConvertToDataTable_OLD(Microsoft.Office.Interop.Excel.Worksheet workSheet)

		{
			System.Data.DataTable dt = null;
			try
			{

				int iValueRow = 1;
				dt = new System.Data.DataTable();
				Microsoft.Office.Interop.Excel.Range excelRange = workSheet.UsedRange;
				int rowCount = excelRange.Rows.Count;
				int colCount = excelRange.Columns.Count;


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
							dt.Columns.Add(currentColumn.Substring(0, currentColumn.ToString().Length - 1).Replace("$", ""));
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
									if (currentColumn.Substring(0, currentColumn.ToString().Length - 1).Replace("$", "") == "A")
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
