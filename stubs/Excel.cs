// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel), which no registry serves and
// which needs Excel itself: cells live in memory per sheet, and an .xlsx is opened through
// ExcelDataReader. Only the members that the add-in and the host example call.
using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbook ActiveWorkbook { get; set; }

        public Workbooks Workbooks { get; private set; }

        public string Version { get { return "16.0"; } }

        /// <summary>
        /// Nothing runs behind the stand-in, so there is nothing to end.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Reads every sheet of the file, each value as ExcelDataReader gives it at its own row and
        /// column, and makes the workbook the active one.
        /// </summary>
        public Workbook Open(string Filename)
        {
            var workbook = new Workbook();
            using (var stream = File.OpenRead(Filename))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var workSheet = new Worksheet(reader.Name);
                    for (int row = 1; reader.Read(); row++)
                    {
                        for (int column = 1; column <= reader.FieldCount; column++)
                            workSheet.Cells[row, column].Value = reader.GetValue(column - 1);
                    }
                    workbook.Worksheets.Add(workSheet);
                } while (reader.NextResult());
            }
            application.ActiveWorkbook = workbook;
            return workbook;
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new List<Worksheet>();
        }

        public List<Worksheet> Worksheets { get; private set; }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> values = new Dictionary<Tuple<int, int>, object>();

        public Worksheet(string name)
        {
            Name = name;
            Cells = new Range(this, 1, 1, 1048576, 16384);
        }

        public string Name { get; set; }

        public Range Cells { get; private set; }

        /// <summary>
        /// From the first to the last non-empty row and column, or A1 alone on an empty sheet.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                if (values.Count == 0)
                    return new Range(this, 1, 1, 1, 1);
                int top = int.MaxValue, left = int.MaxValue, bottom = 0, right = 0;
                foreach (var cell in values.Keys)
                {
                    top = Math.Min(top, cell.Item1);
                    left = Math.Min(left, cell.Item2);
                    bottom = Math.Max(bottom, cell.Item1);
                    right = Math.Max(right, cell.Item2);
                }
                return new Range(this, top, left, bottom, right);
            }
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int top, left, bottom, right;

        internal Range(Worksheet sheet, int top, int left, int bottom, int right)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        public int Row { get { return top; } }

        public int Column { get { return left; } }

        public int Count { get { return (bottom - top + 1) * (right - left + 1); } }

        public Range Rows { get { return new Range(sheet, top, left, bottom, left); } }

        public Range Columns { get { return new Range(sheet, top, left, top, right); } }

        /// <summary>
        /// The cell at row and column counted from this range's first cell, both from 1.
        /// </summary>
        public Range this[int row, int column]
        {
            get { return new Range(sheet, top + row - 1, left + column - 1, top + row - 1, left + column - 1); }
        }

        public string Address
        {
            get
            {
                string first = "$" + ColumnLetters(left) + "$" + top;
                return Count == 1 ? first : first + ":$" + ColumnLetters(right) + "$" + bottom;
            }
        }

        /// <summary>
        /// The value of the range's first cell; null or an empty string empties it.
        /// </summary>
        public object Value
        {
            get
            {
                object value;
                return sheet.values.TryGetValue(Tuple.Create(top, left), out value) ? value : null;
            }
            set
            {
                if (value == null || value as string == string.Empty)
                    sheet.values.Remove(Tuple.Create(top, left));
                else
                    sheet.values[Tuple.Create(top, left)] = value;
            }
        }

        private static string ColumnLetters(int column)
        {
            string letters = string.Empty;
            for (; column > 0; column = (column - 1) / 26)
                letters = (char)('A' + (column - 1) % 26) + letters;
            return letters;
        }
    }
}
