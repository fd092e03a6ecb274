using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelAddInDRAVERA
{
    /// <summary>
    /// The class that the host calls: it keeps the host's Excel application and hands the host
    /// the ribbon.
    /// </summary>
    public class ThisAddIn
    {
        public ThisAddIn(Excel.Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
        }

        public Excel.Application Application { get; private set; }

        public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
