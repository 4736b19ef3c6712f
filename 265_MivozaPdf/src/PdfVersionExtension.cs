// Missing from the shipped part: written for the build from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>A developer extension entry of the catalog's /Extensions dictionary (ISO 32000 7.12).</summary>
    public partial class PdfVersionExtension
    {
        private readonly PdfCosDictionary dictionary;

        public PdfVersionExtension() : this(new PdfCosDictionary()) { }

        internal PdfVersionExtension(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary ?? new PdfCosDictionary();
        }

        /// <summary>The extension dictionary.</summary>
        internal PdfCosDictionary BatchBuildIcon => dictionary;

        /// <summary>The developer prefix the extension is registered under (e.g. ADBE).</summary>
        internal string ExtensionDeveloperID { get; set; } = "ADBE";

        /// <summary>/ExtensionLevel.</summary>
        internal int Level
        {
            get => (int)dictionary.GetKeyValueAsNumber(PdfNames.ExtensionLevel, 0);
            set => dictionary[PdfNames.ExtensionLevel] = new PdfCosNumber(value);
        }

        /// <summary>/BaseVersion.</summary>
        internal PdfVersion PdfVersion
        {
            get
            {
                string v = (dictionary["/BaseVersion"] as PdfCosName)?.Value?.TrimStart('/');
                if (v != null && v.Length == 3 && char.IsDigit(v[0]) && char.IsDigit(v[2])) return (PdfVersion)((v[0] - '0') * 10 + (v[2] - '0'));
                return PdfVersion.V1R7;
            }
            set => dictionary["/BaseVersion"] = new PdfCosName("/" + ((int)value / 10) + "." + ((int)value % 10));
        }
    }
}
