// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class EditorFactory
    {
        /// <summary>
        /// The stream argument is neither stored nor read, so constructing an instance does not
        /// move its position or close it.
        /// </summary>
        internal EditorFactory(global::System.IO.Stream p0) { }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class EditorFactory
    {
        /// <summary>
        /// Every method in this part throws NotSupportedException with its own name in the message
        /// before looking at any argument, so none returns a value or has a side effect.
        /// </summary>
        public int UnregisterXmlFile() { throw new global::System.NotSupportedException("EditorFactory.UnregisterXmlFile is not available in this build."); }
        public int DisposeIcon() { throw new global::System.NotSupportedException("EditorFactory.DisposeIcon is not available in this build."); }
        /// <summary>
        /// Results come in pairs by type: FreeFunction and ResolveCommand return long, CopyDevice
        /// and SplitBitmap double, and ViewBookmark and DeployMenu byte; PublishView returns short.
        /// Each throws in the same way.
        /// </summary>
        public long FreeFunction() { throw new global::System.NotSupportedException("EditorFactory.FreeFunction is not available in this build."); }
        public long ResolveCommand() { throw new global::System.NotSupportedException("EditorFactory.ResolveCommand is not available in this build."); }
        public double CopyDevice() { throw new global::System.NotSupportedException("EditorFactory.CopyDevice is not available in this build."); }
        public double SplitBitmap() { throw new global::System.NotSupportedException("EditorFactory.SplitBitmap is not available in this build."); }
        public byte ViewBookmark() { throw new global::System.NotSupportedException("EditorFactory.ViewBookmark is not available in this build."); }
        public byte DeployMenu() { throw new global::System.NotSupportedException("EditorFactory.DeployMenu is not available in this build."); }
        public short PublishView() { throw new global::System.NotSupportedException("EditorFactory.PublishView is not available in this build."); }
        /// <summary>
        /// ExtractDomain is the only method that both takes and returns an int; its value parameter
        /// is never read.
        /// </summary>
        public int ExtractDomain(int @value) { throw new global::System.NotSupportedException("EditorFactory.ExtractDomain is not available in this build."); }
        /// <summary>
        /// FindDisk through AllocateServer each take one int, long or double value and return
        /// nothing; all of them throw.
        /// </summary>
        public void FindDisk(int @value) { throw new global::System.NotSupportedException("EditorFactory.FindDisk is not available in this build."); }
        public void RegisterView(int @value) { throw new global::System.NotSupportedException("EditorFactory.RegisterView is not available in this build."); }
        public void CloseAssistant(int @value) { throw new global::System.NotSupportedException("EditorFactory.CloseAssistant is not available in this build."); }
        public void GenerateToolbox(long @value) { throw new global::System.NotSupportedException("EditorFactory.GenerateToolbox is not available in this build."); }
        public void PrintTextFile(double @value) { throw new global::System.NotSupportedException("EditorFactory.PrintTextFile is not available in this build."); }
        public void AllocateServer(double @value) { throw new global::System.NotSupportedException("EditorFactory.AllocateServer is not available in this build."); }
        /// <summary>
        /// UpdateAssembly and InsertMemory take no arguments and return nothing, yet calling either
        /// still throws.
        /// </summary>
        public void UpdateAssembly() { throw new global::System.NotSupportedException("EditorFactory.UpdateAssembly is not available in this build."); }
        public void InsertMemory() { throw new global::System.NotSupportedException("EditorFactory.InsertMemory is not available in this build."); }
        public int CloneDeployment() { throw new global::System.NotSupportedException("EditorFactory.CloneDeployment is not available in this build."); }
        public void CheckNetwork(int @value) { throw new global::System.NotSupportedException("EditorFactory.CheckNetwork is not available in this build."); }
        public byte QuoteDialog() { throw new global::System.NotSupportedException("EditorFactory.QuoteDialog is not available in this build."); }
        /// <summary>
        /// Has the buffer, offset and count shape of Stream.Write, but no range check runs, so a
        /// null buffer or a bad offset still yields NotSupportedException.
        /// </summary>
        public void UnregisterOutline(byte[] @buffer, int @offset, int @count) { throw new global::System.NotSupportedException("EditorFactory.UnregisterOutline is not available in this build."); }
        /// <summary>
        /// CheckProcess takes one byte, as QuoteDialog returns one; both throw.
        /// </summary>
        public void CheckProcess(byte @value) { throw new global::System.NotSupportedException("EditorFactory.CheckProcess is not available in this build."); }
        /// <summary>
        /// ClearMenu and AddSymbol are get-only auto-properties with no initializer. Only a
        /// constructor can set them, and the constructor above sets nothing, so instances made
        /// through it read 0.
        /// </summary>
        public int ClearMenu { get; }
        public int AddSymbol { get; }
    }
}
