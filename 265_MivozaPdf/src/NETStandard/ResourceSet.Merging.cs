// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ResourceSet
    {
        /// <summary>
        /// Each method here throws NotSupportedException naming itself before touching any state. A
        /// Traverse, MergeWith, FinishMerging sequence therefore fails at its first call.
        /// </summary>
        internal void Traverse() { throw new global::System.NotSupportedException("ResourceSet.Traverse is not available in this build."); }
        internal void MergeWith(global::Mivoza.Pdf.NETStandard.ResourceSet p0) { throw new global::System.NotSupportedException("ResourceSet.MergeWith is not available in this build."); }
        /// <summary>
        /// Despite its bool return type, Empty never returns a value.
        /// </summary>
        internal bool Empty() { throw new global::System.NotSupportedException("ResourceSet.Empty is not available in this build."); }
        internal void FinishMerging() { throw new global::System.NotSupportedException("ResourceSet.FinishMerging is not available in this build."); }
        internal void SortAndDivideIfNeeded(int p0) { throw new global::System.NotSupportedException("ResourceSet.SortAndDivideIfNeeded is not available in this build."); }
        /// <summary>
        /// A plain read/write auto-property and the only member of this part that does not throw;
        /// it holds whatever was last assigned.
        /// </summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject RootTreeNode { get; set; }
    }
}
