/*
 * Describes a standard font family with bold and italic flags, compared by value.
 */
using System.Diagnostics.CodeAnalysis;
using Mivoza.Pdf.Graphics;

namespace PriraTor.WebApps.Pdf;

[SuppressMessage("SonarLint", "S2094")]
internal sealed record StandardFontFaceInfo(PdfStandardFontFace Family, bool Bold, bool Italic);
