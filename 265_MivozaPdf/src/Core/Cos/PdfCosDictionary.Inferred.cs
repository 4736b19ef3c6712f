// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosDictionary
    {
        internal bool IsLoading { get; set; }
        internal string GetValueOrDefault(string key, string defaultValue) => GetStrValOrDefault(key, defaultValue);
        internal int GetValueOrDefault(string key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        internal double GetValueOrDefault(string key, double defaultValue) => GetOptDoubleOrDefault(key, defaultValue);
        internal bool GetValueOrDefault(string key, bool defaultValue) => GetOptBoolOrDefault(key, defaultValue);
        internal string BatchBuildIcon() { throw new global::System.NotSupportedException("PdfCosDictionary.BatchBuildIcon is not available in this build."); }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary ExtractProcess(string p0) { throw new global::System.NotSupportedException("PdfCosDictionary.ExtractProcess is not available in this build."); }
        internal string GetDefaultAppearanceText() { throw new global::System.NotSupportedException("PdfCosDictionary.GetDefaultAppearanceText is not available in this build."); }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary ResolveFontResource(string p0) { throw new global::System.NotSupportedException("PdfCosDictionary.ResolveFontResource is not available in this build."); }
    }
}
