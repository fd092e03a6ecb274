/*
 * Builds an empty DataTable whose columns mirror a worksheet's header row, for later filling.
 * Column A, and every column of a sheet named CoverSheet, takes its column letter as its name;
 * other columns take their trimmed header text. Two extra columns, CompanyCode and PeriodData, are
 * appended, and the table takes the sheet's name.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;


namespace ExcelAddInDRAVERA
{
    public partial class frmProgress : Form
    {
        public DataTable ConvertToDataTable_Xsd(Excel.Worksheet workSheet)
        {
            DataTable table = null;
            try
            {
                int headerRow = 1;

                table = new DataTable();

                Excel.Range range = workSheet.UsedRange;
                // This gives the last used column number, not the count, so the loop also covers
                // empty leading columns: a used range starting at column C (3) with 4 columns
                // gives 3 + 4 - 1 = 6.
                int colCount = range.Column + range.Columns.Count - 1;
                if (workSheet != null)
                {
                    string columnName = "";
                    for (int col = 1; col <= colCount; col++)
                    {
                        // The header row is 1, so an address such as "$B$1" loses its last
                        // character and its "$" signs and becomes "B". Every column of CoverSheet,
                        // and column A of any sheet, is named by its letter.
                        if (workSheet.Name == "CoverSheet" || workSheet.Cells[headerRow, col].Address.Substring(0, workSheet.Cells[headerRow, col].Address.ToString().Length - 1).Replace("$", "") == "A")
                        {
                            columnName = workSheet.Cells[headerRow, col].Address.ToString();
                            table.Columns.Add(columnName.Substring(0, columnName.Length - 1).Replace("$", ""));
                        }
                        else
                        {
                            // Columns with a blank or empty header are skipped, so table column
                            // positions can drift from sheet column positions.
                            if (!string.IsNullOrEmpty((workSheet.Cells[headerRow, col].Value ?? string.Empty).ToString()))
                            {

                                columnName = workSheet.Cells[headerRow, col].Value.ToString();
                                // Repeated header text makes Columns.Add throw, which the catch
                                // below rethrows.
                                table.Columns.Add(columnName.Trim());
                            }

                        }
                    }
                    table.Columns.Add("CompanyCode");
                    table.Columns.Add("PeriodData");
                    table.TableName = workSheet.Name;
                }
            }
            catch (Exception ex)
            {
                // The failure flag is set before rethrowing, so callers get both the flag and the
                // exception.
                this.IsSuccess = false;
                throw ex;
            }

            return table;
        }
    }
}
