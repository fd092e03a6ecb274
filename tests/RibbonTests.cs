/*
 * Checks the ribbon markup against Ribbon's public callbacks, and tests the three export buttons
 * that run without the progress form. Each export test loads the workbook from Dialogs.AddIn,
 * answers the save or folder dialog and any closing message box, and then reads the files back.
 * The outputs are one XML for all worksheets, one XML per sheet, or an XML and an XSD per sheet.
 * Helpers turn the written rows into dictionaries of column name to text, so every format is
 * checked against the same expected Data rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelAddInDRAVERA;
using Microsoft.Office.Core;
using Xunit;

public class RibbonTests
{
    [Theory]
    [InlineData("ExcelAddInDRAVERA.Ribbon.xml", "http://schemas.microsoft.com/office/2006/01/customui")]
    [InlineData("ExcelAddInDRAVERA.Ribbon15.xml", "http://schemas.microsoft.com/office/2009/07/customui")]
    public void MarkupNamesCallbacksThatRibbonHolds(string resource, string ns)
    {
        // GetResourceText is private and static, so it is reached by reflection with a null
        // target.
        var markup = (string)typeof(Ribbon).GetMethod("GetResourceText", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { resource });
        XElement customUI = XElement.Parse(markup);

        Assert.Equal(XName.Get("customUI", ns), customUI.Name);
        // GetMethod finds only public methods and returns null when none matches, so a callback
        // named in the markup but missing from Ribbon fails the test.
        Assert.Equal(typeof(IRibbonUI), typeof(Ribbon).GetMethod((string)customUI.Attribute("onLoad")).GetParameters().Single().ParameterType);
        var buttons = customUI.Descendants(XName.Get("button", ns)).ToList();
        // The expected onAction values follow the order of the buttons in the markup.
        Assert.Equal(new[] { "OnTextButton", "OnTextButtonXsd", "OnTextButton_No", "OnTextButton_No_Split", "OnTextButton_No_Split2" },
            buttons.Select(b => (string)b.Attribute("onAction")));
        foreach (string callback in buttons.SelectMany(b => new[] { (string)b.Attribute("onAction"), (string)b.Attribute("getImage") }))
            Assert.Equal(typeof(IRibbonControl), typeof(Ribbon).GetMethod(callback).GetParameters().Single().ParameterType);
    }

    [Fact]
    public void AllSheetsGoToOneFile()
    {
        string file = Path.Combine(Dialogs.NewFolder(), "book.xml");
        string message = null;
        Ribbon ribbon = Dialogs.AddIn();

        // The path is typed into whichever control has focus in the save dialog, and then its
        // accept button is pressed.
        Dialogs.Answer(() => ribbon.OnTextButton_No(null),
            form => { form.ActiveControl.Text = file; return Dialogs.Click((Button)form.AcceptButton); },
            Dialogs.MessageBox(text => message = text));

        Assert.Equal("เสร็จแล้วนะ", message);
        var sheets = XElement.Load(file).Elements("Worksheet").ToList();
        // ChangeLogs is expected to be left out, as it is in the split exports.
        Assert.Equal(new[] { "CoverSheet", "Data" }, sheets.Select(s => (string)s.Element("Name")));
        // The CoverSheet text that starts at B2 must still appear among the written columns.
        Assert.Contains("DRAVERA", sheets[0].Descendants("Column").Select(c => c.Value));
        AssertRows(ColumnRows(sheets[1]));
    }

    [Fact]
    public void EachSheetGoesToItsOwnFile()
    {
        string folder = Dialogs.NewFolder();
        Ribbon ribbon = Dialogs.AddIn();

        Dialogs.Answer(() => ribbon.OnTextButton_No_Split(null), Dialogs.ChooseFolder(folder), Dialogs.MessageBox(text => { }));

        Assert.Equal(new[] { "CoverSheet.xml", "Data.xml" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        XElement data = XElement.Load(Path.Combine(folder, "Data.xml"));
        Assert.Equal("Data", data.Element("Name").Value);
        AssertRows(ColumnRows(data));
    }

    [Fact]
    public void EachSheetGoesToXmlAndXsd()
    {
        string folder = Dialogs.NewFolder();
        Ribbon ribbon = Dialogs.AddIn();

        Dialogs.Answer(() => ribbon.OnTextButton_No_Split2(null), Dialogs.ChooseFolder(folder), Dialogs.MessageBox(text => { }));

        Assert.Equal(new[] { "CoverSheet.xml", "CoverSheet.xsd", "Data.xml", "Data.xsd" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        var schema = new System.Data.DataSet();
        schema.ReadXmlSchema(Path.Combine(folder, "Data.xsd"));
        Assert.Equal(new[] { "A", "Name", "Amount" }, schema.Tables["Data"].Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
        // In this format each row is a Data element with one child per column, so it is turned
        // into the same dictionary shape for AssertRows.
        AssertRows(XElement.Load(Path.Combine(folder, "Data.xml")).Elements("Data").Select(r => r.Elements().ToDictionary(c => c.Name.LocalName, c => c.Value)).ToList());
        // Here CoverSheet cell values are read from C elements.
        Assert.Contains("DRAVERA", XElement.Load(Path.Combine(folder, "CoverSheet.xml")).Descendants("C").Select(c => c.Value));
    }

    [Fact]
    public void SheetThatFailsStopsTheExportWithItsError()
    {
        Ribbon ribbon = Dialogs.AddIn(Dialogs.Sheet("Twice", new object[,] { { "Key", "Name", "Name" }, { "1.1.1.1.1", "a", "b" } }));

        // No message box step is given, because the DuplicateNameException is expected to leave
        // the callback and pass out of Answer before its own checks run.
        Assert.Throws<System.Data.DuplicateNameException>(() => Dialogs.Answer(() => ribbon.OnTextButton_No_Split(null), Dialogs.ChooseFolder(Dialogs.NewFolder())));
    }

    /// <summary>
    /// The rows of a Worksheet element that the export buttons write, each as its columns' names and text.
    /// </summary>
    private static List<Dictionary<string, string>> ColumnRows(XElement worksheet)
    {
        // ToDictionary throws on a repeated column name, so a row that names a column twice fails
        // the test.
        return worksheet.Element("Rows").Elements("Row").Select(r => r.Descendants("Column").ToDictionary(c => (string)c.Attribute("name"), c => c.Value)).ToList();
    }

    /// <summary>
    /// Every keyed row of Data, in order, with the blank header column left out.
    /// </summary>
    private static void AssertRows(List<Dictionary<string, string>> rows)
    {
        // Unlike the generate tests, these exports are expected to keep key 1.2 and to drop only
        // the row without a key.
        Assert.Equal(new[] { "1.1.1.1.1", "1.2", "1.1.1.1.2" }, rows.Select(r => r["A"]));
        // Comparing Keys as a sequence checks the column order as well as the blank header column
        // being left out.
        Assert.Equal(new[] { "A", "Name", "Amount" }, rows[0].Keys);
        Assert.Equal("First", rows[0]["Name"]);
        // The number is compared as its written text, 100.5.
        Assert.Equal("100.5", rows[0]["Amount"]);
    }
}
