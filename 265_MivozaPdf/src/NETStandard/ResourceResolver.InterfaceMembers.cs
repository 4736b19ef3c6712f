// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ResourceResolver
    {
        /// <summary>
        /// The body is empty: none of the four arguments is stored or checked, so null arguments
        /// are accepted and the properties below keep their defaults.
        /// </summary>
        internal ResourceResolver(global::Mivoza.Pdf.NETStandard.TextFileSettings p0, global::Mivoza.Pdf.NETStandard.PartitionSerializer p1, int[] p2, global::Mivoza.Pdf.NetStandard.BookmarkType p3) { }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class ResourceResolver
    {
        /// <summary>
        /// Every method in this part throws NotSupportedException, whatever its parameters or
        /// return type, with a message naming the class and member. No argument is inspected and no
        /// state changes before the throw.
        /// </summary>
        public int ExtractCommand(int @value) { throw new global::System.NotSupportedException("ResourceResolver.ExtractCommand is not available in this build."); }
        public int BuildToolbox(int @value) { throw new global::System.NotSupportedException("ResourceResolver.BuildToolbox is not available in this build."); }
        /// <summary>
        /// The two-argument methods throw before either argument is used, so argument order makes
        /// no difference here.
        /// </summary>
        public int SplitPath(int @first, int @second) { throw new global::System.NotSupportedException("ResourceResolver.SplitPath is not available in this build."); }
        public int UpdateIcon(int @first, int @second) { throw new global::System.NotSupportedException("ResourceResolver.UpdateIcon is not available in this build."); }
        public int DeployXmlFile(int @value) { throw new global::System.NotSupportedException("ResourceResolver.DeployXmlFile is not available in this build."); }
        public int CopyXmlFile(int @value) { throw new global::System.NotSupportedException("ResourceResolver.CopyXmlFile is not available in this build."); }
        public int ProcessDockingPane(int @value) { throw new global::System.NotSupportedException("ResourceResolver.ProcessDockingPane is not available in this build."); }
        public void SelectAssistant(int @first, int @second) { throw new global::System.NotSupportedException("ResourceResolver.SelectAssistant is not available in this build."); }
        public void Find() { throw new global::System.NotSupportedException("ResourceResolver.Find is not available in this build."); }
        /// <summary>
        /// Takes and returns a TemplateSet but throws before looking at the argument, so it returns
        /// nothing for any input, null included.
        /// </summary>
        public global::Mivoza.Pdf.NetStandard.TemplateSet ToggleToolbar(global::Mivoza.Pdf.NetStandard.TemplateSet @template) { throw new global::System.NotSupportedException("ResourceResolver.ToggleToolbar is not available in this build."); }
        public int HideImage(int @value) { throw new global::System.NotSupportedException("ResourceResolver.HideImage is not available in this build."); }
        public int ResolveClient(int @value) { throw new global::System.NotSupportedException("ResourceResolver.ResolveClient is not available in this build."); }
        /// <summary>
        /// OrderVector is overloaded, and this TemplateSet version and the parameterless int
        /// version throw the same message. The message alone does not tell which overload was
        /// reached.
        /// </summary>
        public global::Mivoza.Pdf.NetStandard.TemplateSet OrderVector(global::Mivoza.Pdf.NetStandard.TemplateSet @template) { throw new global::System.NotSupportedException("ResourceResolver.OrderVector is not available in this build."); }
        public int OrderVector() { throw new global::System.NotSupportedException("ResourceResolver.OrderVector is not available in this build."); }
        public int InsertStream(int @value) { throw new global::System.NotSupportedException("ResourceResolver.InsertStream is not available in this build."); }
        /// <summary>
        /// JoinSymbol and DisableDirectory share one signature, and both throw whatever factory or
        /// int is passed.
        /// </summary>
        public global::Mivoza.Pdf.NetStandard.DriveFactory JoinSymbol(global::Mivoza.Pdf.NetStandard.DriveFactory @factory, int @value) { throw new global::System.NotSupportedException("ResourceResolver.JoinSymbol is not available in this build."); }
        public global::Mivoza.Pdf.NetStandard.DriveFactory DisableDirectory(global::Mivoza.Pdf.NetStandard.DriveFactory @factory, int @value) { throw new global::System.NotSupportedException("ResourceResolver.DisableDirectory is not available in this build."); }
        /// <summary>
        /// These are get-only auto-properties with no initializer. The constructor above assigns
        /// none of them, so an instance made through it reads 0 from each, and only a constructor
        /// of this class could set them.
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
