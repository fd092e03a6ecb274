// Host example: a stand-in for Excel's part in loading the add-in, not Excel itself. It opens a
// workbook in the Excel stand-in, loads the add-in, and shows one button for each button of its
// ribbon markup.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelAddInDRAVERA;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var application = new Excel.Application();
            application.Workbooks.Open(Path.GetFullPath(args[0]));
            IRibbonExtensibility ribbon = new ThisAddIn(application).CreateRibbonExtensibilityObject();

            string markup;
            try
            {
                // Mono's runtime aborts, instead of throwing, when it is asked to create a COM class.
                if (Type.GetType("Mono.Runtime") != null)
                    throw new PlatformNotSupportedException("Mono has no COM");
                markup = ribbon.GetCustomUI("Microsoft.Excel.Workbook");
            }
            catch (Exception ex)
            {
                // GetCustomUI starts Excel by its COM class id to read its version; there is no COM
                // here, so take the markup that it returns for every Excel after 2007.
                Console.WriteLine("GetCustomUI failed (" + ex.GetBaseException().Message + "); using the embedded Ribbon15.xml");
                using (var reader = new StreamReader(typeof(ThisAddIn).Assembly.GetManifestResourceStream("ExcelAddInDRAVERA.Ribbon15.xml")))
                    markup = reader.ReadToEnd();
            }

            XElement customUI = XElement.Parse(markup);
            Call(ribbon, (string)customUI.Attribute("onLoad"), new RibbonUI());

            var panel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            foreach (XElement element in customUI.Descendants().Where(e => e.Name.LocalName == "button"))
            {
                var control = new RibbonControl((string)element.Attribute("id"));
                string onAction = (string)element.Attribute("onAction");
                var button = new Button
                {
                    Name = control.Id,
                    Text = (string)element.Attribute("label"),
                    Image = (Image)Call(ribbon, (string)element.Attribute("getImage"), control),
                    TextImageRelation = TextImageRelation.ImageAboveText,
                    Size = new Size(110, 80)
                };
                button.Click += (sender, e) =>
                {
                    try
                    {
                        Call(ribbon, onAction, control);
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        // Excel goes on when a callback throws, and shows its error when add-in
                        // user interface errors are turned on.
                        MessageBox.Show(ex.InnerException.Message, "Add-in error");
                    }
                };
                panel.Controls.Add(button);
            }

            var form = new Form { Text = "ExcelAddInDRAVERA - " + Path.GetFileName(args[0]), AutoSize = true };
            form.Controls.Add(panel);
            Application.Run(form);
        }

        private static object Call(object target, string callback, object argument)
        {
            return target.GetType().GetMethod(callback).Invoke(target, new[] { argument });
        }
    }

    internal class RibbonUI : IRibbonUI
    {
    }

    internal class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
