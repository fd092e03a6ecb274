/*
 * Drives the two generate buttons end to end through their progress dialog. A shared helper fills
 * the company code, period and year, presses Browse, picks a fresh temporary folder in the folder
 * dialog and presses OK. It then hands the next topmost form to a step that each test gives. The
 * tests check the message shown and the XML or XSD files written, including empty input and a
 * sheet whose header repeats a name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelAddInDRAVERA;
using Xunit;

public class GenerateTests
{
    [Fact]
    public void GenerateXmlWritesKeyedRowsWithCompanyCodeAndPeriod()
    {
        string folder = Dialogs.NewFolder();
        Ribbon ribbon = Dialogs.AddIn();
        string message = null;

        // The test expects only the keys with four dots, 1.1.1.1.1 and 1.1.1.1.2, in Data.xml, so
        // the rows for 1.2 and for the missing key are left out.
        Generate(() => ribbon.OnTextButton(null), folder, "C001", Dialogs.MessageBox(text => message = text));

        Assert.Equal("Generate complete.", message);
        // ChangeLogs is in the workbook, yet no file is expected for it.
        Assert.Equal(new[] { "CoverSheet.xml", "Data.xml" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        var rows = XElement.Load(Path.Combine(folder, "Data.xml")).Elements("Data").ToList();
        Assert.Equal(new[] { "1.1.1.1.1", "1.1.1.1.2" }, rows.Select(r => (string)r.Element("A")));
        // The blank header column is dropped, the key column is named A, and CompanyCode and
        // PeriodData follow the sheet's own columns.
        Assert.Equal(new[] { "A", "Name", "Amount", "CompanyCode", "PeriodData" }, rows[0].Elements().Select(e => e.Name.LocalName));
        Assert.All(rows, r => Assert.Equal("C001|256903", r.Element("CompanyCode").Value + "|" + r.Element("PeriodData").Value));
    }

    [Fact]
    public void GenerateXsdWritesTheColumnsOfEachSheet()
    {
        string folder = Dialogs.NewFolder();
        Ribbon ribbon = Dialogs.AddIn();
        string message = null;

        // The company code is left empty here, yet a complete message is still expected from the
        // XSD callback.
        Generate(() => ribbon.OnTextButtonXsd(null), folder, string.Empty, Dialogs.MessageBox(text => message = text));

        Assert.Equal("Generate complete.", message);
        Assert.Equal(new[] { "CoverSheet.xsd", "Data.xsd" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        // Reading the schema into a DataSet checks that the file parses as a schema and gives its
        // columns by name.
        var schema = new System.Data.DataSet();
        schema.ReadXmlSchema(Path.Combine(folder, "Data.xsd"));
        Assert.Equal(new[] { "A", "Name", "Amount", "CompanyCode", "PeriodData" },
            schema.Tables["Data"].Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
    }

    [Fact]
    public void EmptyInputIsMarkedAndClosingBeforeGeneratingReportsNothing()
    {
        string folder = Dialogs.NewFolder();
        Ribbon ribbon = Dialogs.AddIn();
        string[] marks = null;

        Generate(() => ribbon.OnTextButton(null), folder, string.Empty, form =>
        {
            // After OK with an empty company code, the progress form is expected to stay open, so
            // this last step receives it. The step reads the private errorProvider1 by reflection
            // and then closes the form.
            var errorProvider = (ErrorProvider)typeof(frmProgress).GetField("errorProvider1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            marks = new[] { "txtComCode", "txtYear" }.Select(name => errorProvider.GetError(Dialogs.Find<Control>(form, name))).ToArray();
            form.Close();
            return true;
        });

        // The empty company code is marked, the filled year is not, and nothing is written once
        // the form is closed.
        Assert.NotEmpty(marks[0]);
        Assert.Empty(marks[1]);
        Assert.Empty(Directory.GetFiles(folder));
    }

    [Theory]
    [InlineData("OnTextButton", "Data.xml")]
    [InlineData("OnTextButtonXsd", "Data.xsd")]
    public void SheetThatFailsEndsGenerationWithItsError(string callback, string written)
    {
        string folder = Dialogs.NewFolder();
        // Twice repeats the Name header, and the test expects it to fail that sheet alone, after
        // Data has already been written.
        Ribbon ribbon = Dialogs.AddIn(Dialogs.Sheet("Twice", new object[,] { { "Key", "Name", "Name" }, { "1.1.1.1.1", "a", "b" } }));
        string message = null;

        // Calling by name lets one theory run both callbacks, each with a null control.
        Generate(() => typeof(Ribbon).GetMethod(callback).Invoke(ribbon, new object[] { null }), folder, "C001", Dialogs.MessageBox(text => message = text));

        Assert.Contains("Name", message);
        Assert.Contains(written, Directory.GetFiles(folder).Select(Path.GetFileName));
        Assert.DoesNotContain("Twice", string.Concat(Directory.GetFiles(folder)));
    }

    /// <summary>
    /// Fills the dialog's inputs, chooses the folder, presses OK, then hands on to the last step.
    /// </summary>
    private static void Generate(Action callback, string folder, string companyCode, Func<Form, bool> last)
    {
        Dialogs.Answer(callback,
            form =>
            {
                // Returning false makes the timer try again on a later tick, until the progress
                // form is the topmost visible form.
                if (!(form is frmProgress))
                    return false;
                Dialogs.Find<TextBox>(form, "txtComCode").Text = companyCode;
                ComboBox period = Dialogs.Find<ComboBox>(form, "cbReportPeriod");
                // FindStringExact returns -1 when the item is absent, and setting that index would
                // leave no period selected.
                period.SelectedIndex = period.FindStringExact("ไตรมาส1");
                Dialogs.Find<TextBox>(form, "txtYear").Text = "2569";
                // Click posts the press with BeginInvoke, so the folder dialog that Browse opens
                // is answered by the next step on a later tick.
                return Dialogs.Click(Dialogs.Find<Button>(form, "btnBrowse"));
            },
            Dialogs.ChooseFolder(folder),
            form => form is frmProgress && Dialogs.Click(Dialogs.Find<Button>(form, "btnOK")),
            last);
    }
}
