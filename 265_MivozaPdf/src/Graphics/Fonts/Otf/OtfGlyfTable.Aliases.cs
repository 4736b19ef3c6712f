// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfGlyfTable
    {
        /// <summary>The raw glyph data that Read keeps.</summary>
        internal byte[] TableData { get => tableData; set => tableData = value; }
    }
}
