// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class BitmapLayout
    {
        /// <summary>
        /// The stream is ignored: it is neither read, nor kept, nor disposed.
        /// </summary>
        internal BitmapLayout(global::System.IO.Stream p0) { }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class BitmapLayout
    {
        /// <summary>
        /// Get-only with no initializer, and this constructor sets neither, so both read 0.
        /// </summary>
        public int SortContext { get; }
        public int OrderSolution { get; }
        /// <summary>
        /// Every method below throws NotSupportedException as soon as it is called, so a caller has
        /// to avoid the call or catch that exception.
        /// </summary>
        public byte QuoteDeployment() { throw new global::System.NotSupportedException("BitmapLayout.QuoteDeployment is not available in this build."); }
        public byte FreeSolution() { throw new global::System.NotSupportedException("BitmapLayout.FreeSolution is not available in this build."); }
        /// <summary>
        /// DisableMenuItem throws too, as do the int, long and double readers that follow.
        /// </summary>
        public short DisableMenuItem() { throw new global::System.NotSupportedException("BitmapLayout.DisableMenuItem is not available in this build."); }
        public int HidePackage() { throw new global::System.NotSupportedException("BitmapLayout.HidePackage is not available in this build."); }
        public int OpenStore() { throw new global::System.NotSupportedException("BitmapLayout.OpenStore is not available in this build."); }
        public long SaveSolution() { throw new global::System.NotSupportedException("BitmapLayout.SaveSolution is not available in this build."); }
        public long EditXmlFile() { throw new global::System.NotSupportedException("BitmapLayout.EditXmlFile is not available in this build."); }
        public double DisconnectPciture() { throw new global::System.NotSupportedException("BitmapLayout.DisconnectPciture is not available in this build."); }
        public double ToggleFunction() { throw new global::System.NotSupportedException("BitmapLayout.ToggleFunction is not available in this build."); }
        /// <summary>
        /// CleanEmulator takes an int and throws before it is read.
        /// </summary>
        public int CleanEmulator(int @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.CleanEmulator is not available in this build."); }
        public void UnregisterDirectory(int @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.UnregisterDirectory is not available in this build."); }
        public void EnableResource(int @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.EnableResource is not available in this build."); }
        public void RemoveActivator(int @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.RemoveActivator is not available in this build."); }
        /// <summary>
        /// EditActivator, FormatTextFile and ConnectTemplate throw whatever the value passed.
        /// </summary>
        public void EditActivator(long @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.EditActivator is not available in this build."); }
        public void FormatTextFile(double @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.FormatTextFile is not available in this build."); }
        public void ConnectTemplate(double @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.ConnectTemplate is not available in this build."); }
        public void UncheckDockingPane() { throw new global::System.NotSupportedException("BitmapLayout.UncheckDockingPane is not available in this build."); }
        public void ShowToolbox() { throw new global::System.NotSupportedException("BitmapLayout.ShowToolbox is not available in this build."); }
        /// <summary>
        /// DetachPlugin throws like the other parameterless readers.
        /// </summary>
        public int DetachPlugin() { throw new global::System.NotSupportedException("BitmapLayout.DetachPlugin is not available in this build."); }
        public void ExtractEmulator(int @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.ExtractEmulator is not available in this build."); }
        public byte InsertCondition() { throw new global::System.NotSupportedException("BitmapLayout.InsertCondition is not available in this build."); }
        /// <summary>
        /// Throws before the array is touched, so a null buffer gives NotSupportedException and not
        /// ArgumentNullException.
        /// </summary>
        public void UpdateContext(byte[] @addressPosition, int @activeWrapper, int @activeSyncObject) { throw new global::System.NotSupportedException("BitmapLayout.UpdateContext is not available in this build."); }
        /// <summary>
        /// DisableDeployment throws for every byte value.
        /// </summary>
        public void DisableDeployment(byte @addressPosition) { throw new global::System.NotSupportedException("BitmapLayout.DisableDeployment is not available in this build."); }
    }
}
