// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfPageCollection
    {
        /// <summary>Index of the page whose dictionary is given, or -1.</summary>
        internal int BatchBuildIcon(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary pageDictionary)
        {
            for (int i = 0; i < Count; i++)
                if (ReferenceEquals(this[i].ContentStreamContainer, pageDictionary)) return i;
            return -1;
        }
    }
}
