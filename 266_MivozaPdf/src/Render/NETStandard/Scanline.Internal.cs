// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class Scanline
    {
        /// <summary>
        /// SortAspect, optionsList and childWindow are plain value properties that start at 0 and
        /// false. No member here reads or writes them.
        /// </summary>
        internal int SortAspect { get; set; }
        /// <summary>
        /// CleanDrive, CloneDevice and QuoteOutline each throw NotSupportedException instead of
        /// returning an int.
        /// </summary>
        internal int CleanDrive() { throw new global::System.NotSupportedException("Scanline.CleanDrive is not available in this build."); }
        /// <summary>
        /// previousLog and childFilter are dynamic and null until set, so uses of them are bound
        /// only at run time.
        /// </summary>
        internal dynamic previousLog { get; set; }
        /// <summary>
        /// queryCollection and syncObjectMap are typed only as System.Array, so the compiler fixes
        /// neither their element type nor their rank. Both start null.
        /// </summary>
        internal global::System.Array queryCollection { get; set; }
        internal int CloneDevice() { throw new global::System.NotSupportedException("Scanline.CloneDevice is not available in this build."); }
        internal int QuoteOutline() { throw new global::System.NotSupportedException("Scanline.QuoteOutline is not available in this build."); }
        internal dynamic childFilter { get; set; }
        internal global::System.Array syncObjectMap { get; set; }
        /// <summary>
        /// windowCache's type lives in the NETStandard namespace, while this class is in
        /// NetStandard. C# namespaces are case-sensitive, so these are two different namespaces.
        /// </summary>
        internal global::Mivoza.Pdf.Render.NETStandard.ContextDesigner windowCache { get; set; }
        internal bool optionsList { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.BitmapInfo lineDisposed { get; set; }
        internal bool childWindow { get; set; }
        /// <summary>
        /// SearchFile and UncheckStore throw NotSupportedException whatever numbers they receive.
        /// </summary>
        internal void SearchFile(double p0, double p1) { throw new global::System.NotSupportedException("Scanline.SearchFile is not available in this build."); }
        internal void UncheckStore(double p0) { throw new global::System.NotSupportedException("Scanline.UncheckStore is not available in this build."); }
    }
}
