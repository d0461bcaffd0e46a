// Stand-in for Office's ribbon interfaces (Microsoft.Office.Core), which can't run outside
// Office. Only the members the add-in calls; on Windows Office's own assembly replaces it.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Implemented by an add-in that supplies ribbon XML to Office.
    /// </summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>
    /// The loaded ribbon, handed to the onLoad callback.
    /// </summary>
    public interface IRibbonUI
    {
        void InvalidateControl(string ControlID);
    }

    /// <summary>
    /// The control whose callback Office calls.
    /// </summary>
    public interface IRibbonControl
    {
        /// <summary>
        /// The window the control is shown in: an Explorer or an Inspector.
        /// </summary>
        object Context { get; }
    }
}
