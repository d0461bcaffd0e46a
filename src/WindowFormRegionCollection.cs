namespace MeldaLin
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class WindowFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {
        
        /// <summary>
        /// Form regions of one window, as returned by the ThisFormRegionCollection indexers.
        /// </summary>
        public WindowFormRegionCollection(global::System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list) {
        }
    }
}
