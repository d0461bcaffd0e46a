namespace MeldaLin
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "14.0.0.0")]
    public sealed partial class ThisAddIn : global::Microsoft.Office.Tools.Outlook.OutlookAddInBase {
        
        internal global::Microsoft.Office.Interop.Outlook.Application Application;
        
        public ThisAddIn(global::Microsoft.Office.Tools.Outlook.Factory factory, global::System.IServiceProvider serviceProvider) : 
                base(factory, serviceProvider, "AddIn", "ThisAddIn") {
            Globals.Factory = factory;
        }
        
        protected override void Initialize() {
            base.Initialize();
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.Outlook.Application>(typeof(global::Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
        }
        
        protected override void FinishInitialization() {
            this.InternalStartup();
            this.OnStartup();
        }
        
        internal global::System.Collections.Generic.IList<global::Microsoft.Office.Tools.Outlook.IFormRegion> GetFormRegions() {
            return new global::System.Collections.Generic.List<global::Microsoft.Office.Tools.Outlook.IFormRegion>();
        }
        
        internal global::Microsoft.Office.Tools.Outlook.FormRegionCollectionBase GetFormRegions(object windowOrInspector, global::System.Type type) {
            return ((global::Microsoft.Office.Tools.Outlook.FormRegionCollectionBase)(global::System.Activator.CreateInstance(type, new object[] {
                        this.GetFormRegions()})));
        }
    }
    
    internal sealed partial class Globals {
        
        private static ThisAddIn _ThisAddIn;
    }
}
