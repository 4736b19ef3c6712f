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
        /// <summary>The default appearance string (/DA), as the free text annotation reads it.</summary>
        internal string BatchBuildIcon() => GetDefaultAppearanceText();
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary GetDictionary(string key) => this[key] as PdfCosDictionary;
        internal string GetDefaultAppearanceText() => GetStrValOrDefault("/DA", "");
        /// <summary>The font dictionary named in this dictionary's /DR /Font resources.</summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary ResolveFontResource(string name)
        {
            PdfCosDictionary fonts = (this["/DR"] as PdfCosDictionary)?["/Font"] as PdfCosDictionary;
            if (fonts == null) return null;
            if (!name.StartsWith("/")) name = "/" + name;
            return fonts[name] as PdfCosDictionary;
        }
    }
}
