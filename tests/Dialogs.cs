using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExcelAddInDRAVERA;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Answers the dialogs that a ribbon callback opens: a Windows Forms timer on the callback's own
/// thread hands the topmost open form to each step in turn, until the step says it is done.
/// </summary>
internal static class Dialogs
{
    public static void Answer(Action callback, params Func<Form, bool>[] steps)
    {
        int next = 0, ticks = 0;
        string unanswered = null;
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null)
                    return;
                if (next < steps.Length && steps[next](form))
                    next++;
                else if (next == steps.Length || ++ticks > 300)
                {
                    unanswered = unanswered ?? form.Text;
                    form.Close();
                }
            };
            timer.Start();
            callback();
        }
        Assert.Null(unanswered);
        Assert.Equal(steps.Length, next);
    }

    public static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Clicks after the timer's tick returns, so that a dialog that the click opens is answered too.
    /// </summary>
    public static bool Click(Button button)
    {
        button.BeginInvoke((Action)button.PerformClick);
        return true;
    }

    /// <summary>
    /// Mono's folder dialog: selects the tree node of the folder and presses OK.
    /// </summary>
    public static Func<Form, bool> ChooseFolder(string folder)
    {
        return form =>
        {
            TreeView tree = form.Controls.OfType<TreeView>().SingleOrDefault();
            if (tree == null)
                return false;
            tree.SelectedNode = FindNode(tree.Nodes, folder);
            return Click((Button)form.AcceptButton);
        };
    }

    private static TreeNode FindNode(TreeNodeCollection nodes, string folder)
    {
        foreach (TreeNode node in nodes)
        {
            string path = (string)node.Tag;
            if (path == folder)
                return node;
            if (path == "Desktop://" || path == "MyComputer://" || folder.StartsWith(path.TrimEnd('/') + "/"))
            {
                node.Expand();
                TreeNode found = FindNode(node.Nodes, folder);
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Mono's message box: keeps its text and presses its one button.
    /// </summary>
    public static Func<Form, bool> MessageBox(Action<string> text)
    {
        return form =>
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
                return false;
            text((string)field.GetValue(form));
            return Click(form.Controls.OfType<Button>().Single());
        };
    }

    public static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    }

    /// <summary>
    /// Loads the add-in into a stand-in Excel whose active workbook holds a CoverSheet that starts
    /// at B2, a data sheet with a blank header column and keys with and without four dots, and a
    /// ChangeLogs sheet; returns the ribbon.
    /// </summary>
    public static Ribbon AddIn(params Excel.Worksheet[] more)
    {
        var workbook = new Excel.Workbook();
        workbook.Worksheets.Add(Sheet("CoverSheet", new object[,] { { null, null, null }, { null, "Report", null }, { null, "Company", "DRAVERA" } }));
        workbook.Worksheets.Add(Sheet("Data", new object[,] {
            { "Key", "Name", null, "Amount" },
            { "1.1.1.1.1", "First", "dropped", 100.5 },
            { "1.2", "Second", null, 7.0 },
            { null, "No key", null, 1.0 },
            { "1.1.1.1.2", "Third", null, 3.0 } }));
        workbook.Worksheets.AddRange(more);
        workbook.Worksheets.Add(Sheet("ChangeLogs", new object[,] { { "Version" }, { 1.0 } }));
        var application = new Excel.Application { ActiveWorkbook = workbook };
        return (Ribbon)new ThisAddIn(application).CreateRibbonExtensibilityObject();
    }

    public static Excel.Worksheet Sheet(string name, object[,] values)
    {
        var sheet = new Excel.Worksheet(name);
        for (int row = 0; row < values.GetLength(0); row++)
            for (int column = 0; column < values.GetLength(1); column++)
                sheet.Cells[row + 1, column + 1].Value = values[row, column];
        return sheet;
    }
}
