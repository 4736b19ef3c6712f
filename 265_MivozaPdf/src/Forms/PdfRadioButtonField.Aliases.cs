// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfRadioButtonField
    {
        // The field's members under the names this class uses for them.
        /// <summary>The base constructor has already made the field's dictionary and widget list; nothing is left to set up.</summary>
        internal void _Initialize(string name) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary Dictionary { get => FieldDictionary; set => FieldDictionary = value; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosIndirectReference IndirectReference { get; set; }
        /// <summary>Loads the radio buttons (the widgets in /Kids) of a field read from a file.</summary>
        internal void _ExtractInternalAssets() => LoadWidgets();
        internal int _Flags { get => Flags; set => Flags = value; }
    }
}
