// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A standard-14 font (or one of its usual aliases such as Arial or TimesNewRoman) that the PDF
// does not embed. Its widths come from the standard AFM metrics (PdfPig ships them); its outlines
// from a font file of this machine of the same kind (sans, serif or mono; bold, italic), found
// by WindowResolver.FindFontFile.
#pragma warning disable
using System.Collections.Generic;
using System.IO;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

internal partial class DatabaseOptions
    {
        private static string Strip(string name) => name != null && name.StartsWith("/") ? name.Substring(1) : name ?? "";

        /// <summary>True for a standard-14 font name or alias.</summary>
        internal static bool IsStandard14Font(string p0)
        {
            string name = Strip(p0);
            return name.Length > 0 && Standard14.GetAdobeFontMetrics(name) != null;
        }

        /// <summary>
        /// The widths of codes 0..255 as (first, last, width) triples, in thousandths of an em,
        /// looked up by the glyph names of the font's encoding.
        /// </summary>
        internal static int[] GetStandard14Widths(string p0, string[] p1)
        {
            var afm = Standard14.GetAdobeFontMetrics(Strip(p0)) ?? Standard14.GetAdobeFontMetrics("Helvetica");
            List<int> triples = new List<int>();
            if (p1 != null)
            {
                for (int code = 0; code < p1.Length && code < 256; code++)
                {
                    if (p1[code] != null && afm.CharacterMetrics.TryGetValue(p1[code], out var metric))
                    {
                        triples.Add(code);
                        triples.Add(code);
                        triples.Add((int)metric.Width.X);
                    }
                }
            }
            if (triples.Count == 0 || triples[0] != 0)
                triples.InsertRange(0, new[] { 0, 0, 0 });
            return triples.ToArray();
        }

        internal void LoadCondition(string p0)
        {
            string name = Strip(p0);
            var afm = Standard14.GetAdobeFontMetrics(name);
            string family = afm != null ? afm.FamilyName ?? afm.FontName : name;
            string fontName = afm != null ? afm.FontName : name;
            DeploySelection = family;
            bool symbolic = family == "Symbol" || family == "ZapfDingbats";
            BatchBuildServer = symbolic ? 4 : 32;
            string path = Mivoza.Pdf.Render.NETStandard.WindowResolver.FindFontFile(fontName, family.Contains("Courier"), family.Contains("Times"));
            if (path != null)
                LoadFile(path);
        }
    }
