// Stand-in for Office's ribbon interfaces (Microsoft.Office.Core), which no registry serves:
// only the members that the add-in and the host example call.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
    }

    public interface IRibbonControl
    {
        string Id { get; }
    }
}
