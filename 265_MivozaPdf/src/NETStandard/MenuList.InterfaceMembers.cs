// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class MenuList
    {
        internal MenuList(global::Mivoza.Pdf.NetStandard.FunctionSettings p0, global::Mivoza.Pdf.NetStandard.ComponentFactory p1) { }
    }
}
namespace Mivoza.Pdf.NetStandard
{
    partial class MenuList
    {
        /// <summary>
        /// Explicit FunctionSettings implementation that forwards to MenuList's internal virtual
        /// method of the same name, so a derived class changes the interface result by overriding
        /// that method.
        /// </summary>
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.ExtractCommand(int @value) => ExtractCommand(@value);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.BuildToolbox(int @value) => BuildToolbox(@value);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.SplitPath(int @first, int @second) => SplitPath(@first, @second);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.UpdateIcon(int @first, int @second) => UpdateIcon(@first, @second);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.DeployXmlFile(int @value) => DeployXmlFile(@value);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.CopyXmlFile(int @value) => CopyXmlFile(@value);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.ProcessDockingPane(int @value) => ProcessDockingPane(@value);
        /// <summary>
        /// The public members mixed in among the forwarders take no part in the forwarding; each
        /// throws NotSupportedException when called.
        /// </summary>
        public void SelectAssistant(int @first, int @second) { throw new global::System.NotSupportedException("MenuList.SelectAssistant is not available in this build."); }
        public void Find() { throw new global::System.NotSupportedException("MenuList.Find is not available in this build."); }
        public global::Mivoza.Pdf.NetStandard.TemplateSet ToggleToolbar(global::Mivoza.Pdf.NetStandard.TemplateSet @template) { throw new global::System.NotSupportedException("MenuList.ToggleToolbar is not available in this build."); }
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.HideImage(int @value) => HideImage(@value);
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.ResolveClient(int @value) => ResolveClient(@value);
        public global::Mivoza.Pdf.NetStandard.TemplateSet OrderVector(global::Mivoza.Pdf.NetStandard.TemplateSet @template) { throw new global::System.NotSupportedException("MenuList.OrderVector is not available in this build."); }
        public int OrderVector() { throw new global::System.NotSupportedException("MenuList.OrderVector is not available in this build."); }
        int global::Mivoza.Pdf.NetStandard.FunctionSettings.InsertStream(int @value) => InsertStream(@value);
        /// <summary>
        /// The DriveFactory-returning members forward the same way, passing the factory and the int
        /// argument through unchanged and returning the overriding method's result.
        /// </summary>
        global::Mivoza.Pdf.NetStandard.DriveFactory global::Mivoza.Pdf.NetStandard.FunctionSettings.JoinSymbol(global::Mivoza.Pdf.NetStandard.DriveFactory @factory, int @value) => JoinSymbol(@factory, @value);
        global::Mivoza.Pdf.NetStandard.DriveFactory global::Mivoza.Pdf.NetStandard.FunctionSettings.DisableDirectory(global::Mivoza.Pdf.NetStandard.DriveFactory @factory, int @value) => DisableDirectory(@factory, @value);
        /// <summary>
        /// These get-only properties have no setter and are assigned nowhere in this declaration,
        /// so each reads as 0 unless a constructor sets it.
        /// </summary>
        public int BuildEditor { get; }
        public int AttachReference { get; }
        public int SaveQueue { get; }
        public int ShowSolution { get; }
        public int OpenStub { get; }
        public int NavigateOptions { get; }
        public int CleanWindow { get; }
        public int SelectActivity { get; }
        public int EnableBitmap { get; }
        public int AllocateTextFile { get; }
        public int QuoteSymbol { get; }
        public int HideMethod { get; }
    }
}
