// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The TrueType / OpenType font program of a PDF font (FontFile2, an OpenType FontFile3, or a font
// file of this machine). The sfnt tables are read by 265's OtfStreamParser, the glyph outlines by
// OtfFont.GetGlyphPath; this class turns them into the renderer's glyph paths (one em = 1.0).
#pragma warning disable
using System.Globalization;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NETStandard
{
    partial class QueueCollection
    {
        internal QueueCollection()
        {
            namesLength = SymbolStream.addressPosition;
        }

        /// <summary>True when the stream starts like an sfnt file (TrueType 1.0, 'true', 'OTTO' or a 'ttcf' collection).</summary>
        internal static bool DetachComponent(Stream p0)
        {
            byte[] head = new byte[4];
            if (p0.Read(head, 0, 4) != 4)
                return false;
            uint v = (uint)((head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]);
            return v == 0x00010000 || v == 0x74727565 || v == 0x4F54544F || v == 0x74746366;
        }

        /// <summary>
        /// Reads the font. Returns the bytes of the CFF table when the outlines are CFF (an
        /// OpenType 'OTTO' font), which the caller hands to the CFF reader; null when this reader
        /// holds the TrueType outlines itself.
        /// </summary>
        internal byte[] LoadCondition(Stream p0, int p1)
        {
            EnableIcon = new OtfStreamParser(p0, p1, null).LoadFont();
            CheckRegistry = EnableIcon.HeadTable != null && EnableIcon.HeadTable.UnitsPerEm != 0 ? EnableIcon.HeadTable.UnitsPerEm : (ushort)1000;
            OtfCffTable cff = EnableIcon.GetFontTable(0x43464620) as OtfCffTable;
            if (cff != null && EnableIcon.GetFontTable(0x676C7966) == null)
                return cff.tableData;
            return null;
        }

        internal OtfFont EnableIcon { get; set; }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, OtfFont> fileCache = new System.Collections.Concurrent.ConcurrentDictionary<string, OtfFont>();

        /// <summary>Reads a TrueType file of this machine; each file is read once per process.</summary>
        internal void LoadFile(string path)
        {
            EnableIcon = fileCache.GetOrAdd(path, p =>
            {
                using (FileStream file = File.OpenRead(p))
                {
                    return new OtfStreamParser(file, 0, null).LoadFont();
                }
            });
            CheckRegistry = EnableIcon.HeadTable != null && EnableIcon.HeadTable.UnitsPerEm != 0 ? EnableIcon.HeadTable.UnitsPerEm : (ushort)1000;
        }

        internal override OtfEncodingRecordTable[] EncodingRecords => EnableIcon?.CmapTable?.EncodingRecords;

        /// <summary>Glyph names resolve through their Unicode value and the font's Unicode cmap.</summary>
        internal override int GetGlyphIndexByName(string glyphName)
        {
            if (string.IsNullOrEmpty(glyphName) || EncodingRecords == null)
                return 0;
            int unicode = PdfAdobeGlyphList.LookupGlyphCode(glyphName);
            if (unicode == 0)
                return 0;
            foreach (OtfEncodingRecordTable table in EncodingRecords)
            {
                if (table != null && table.Encoding == PdfFontEncoding.MicrosoftUnicode && table.EncodingMap.TryGetValue(unicode, out int glyph) && glyph != 0)
                    return glyph;
            }
            return 0;
        }

        protected override GlyphDefinition BuildGlyph(int p0)
        {
            GlyphDefinition glyph = new GlyphDefinition();
            Mivoza.Pdf.Graphics.PdfPath outline = EnableIcon?.GetGlyphPath(p0);
            if (outline == null)
                return glyph;
            GraphicPath path = new GraphicPath();
            // GetGlyphPath scales font units as if the em held 2048 of them (to 1000 per em); this
            // undoes that for the font's own units per em.
            AppendContentPath(path, outline.PathStream.ToArray(), 2.048 / CheckRegistry);
            path.RemoveFirst();
            glyph.Paths.Add(path);
            return glyph;
        }

        /// <summary>
        /// Replays the path operators (m, l, c, v, y, h) that PdfPath writes as content-stream
        /// text, scaling the coordinates from font units to the em square.
        /// </summary>
        internal static void AppendContentPath(GraphicPath path, byte[] content, double scale)
        {
            double[] operands = new double[6];
            int count = 0;
            double cx = 0, cy = 0;
            foreach (string token in Encoding.ASCII.GetString(content).Split(new[] { ' ', '\n', '\r', '\t' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                double value;
                if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    if (count < operands.Length)
                        operands[count++] = value * scale;
                    continue;
                }
                switch (token)
                {
                    case "m": path.MoveTo(operands[0], operands[1]); cx = operands[0]; cy = operands[1]; break;
                    case "l": path.LineTo(operands[0], operands[1]); cx = operands[0]; cy = operands[1]; break;
                    case "c": path.CurveTo(operands[0], operands[1], operands[2], operands[3], operands[4], operands[5]); cx = operands[4]; cy = operands[5]; break;
                    case "v": path.CurveTo(cx, cy, operands[0], operands[1], operands[2], operands[3]); cx = operands[2]; cy = operands[3]; break;
                    case "y": path.CurveTo(operands[0], operands[1], operands[2], operands[3], operands[2], operands[3]); cx = operands[2]; cy = operands[3]; break;
                    case "h": path.ClosePath(); break;
                }
                count = 0;
            }
        }
    }
}
