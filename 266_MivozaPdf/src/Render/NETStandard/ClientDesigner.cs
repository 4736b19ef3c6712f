/*
 * Gives access to an OTF font's encoding tables, metrics, glyph outlines and glyph-name lookup.
 * ReadMetrics fills the shared metric fields from the head, hhea, OS/2 and post tables and then
 * calls AddAssistant. Glyphs are built by a new DiskConverter each time. The static check reads a
 * stream's first value to decide whether it holds this font format.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Services;

namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ClientDesigner : AspectQueue
    {
        private OtfFont managerSet;

        internal ClientDesigner()
        {
            childCaption = RegistryType.captionHandle;
        }

        internal OtfFont ReplaceGroup
        {
            get
            {
                return managerSet;
            }
        }

        /// <summary>
        /// Null when the font has no cmap table.
        /// </summary>
        internal override OtfEncodingRecordTable[] ShowSolution
        {
            get
            {
                if (managerSet.CmapTable == null)
                {
                    return null;
                }

                return managerSet.CmapTable.EncodingRecords;
            }
        }

        internal static bool IsSfntFontProgram(Stream stream)
        {
            // The value read is compared against six fixed values; any match counts as a match.
            long tag = PdfNumberReader.ReadUInt(stream, new byte[8]);
            if (tag != 65536 && tag != 1953784678 && tag != 1330926671 && tag != 1953658213 && tag != 1954115633)
            {
                return tag == 131072;
            }

            return true;
        }

        /// <summary>
        /// Expects managerSet to be loaded, because maxp, head and hhea are read without null
        /// checks.
        /// </summary>
        private void ReadMetrics()
        {
            GlyphCount = managerSet.MaxpTable.NumGlyphs;
            OtfHeadTable otfHeadTable = managerSet.HeadTable;
            FontBBox = new BoundingBox((int)otfHeadTable.XMin, (int)otfHeadTable.YMin, (int)otfHeadTable.XMax, (int)otfHeadTable.YMax);
            UnitsPerEm = otfHeadTable.UnitsPerEm;
            OtfHheaTable otfHheaTable = managerSet.HheaTable;
            Ascender = otfHheaTable.Ascender;
            Descender = otfHheaTable.Descender;
            // Line spacing from hhea: ascender 800, descender -200 and gap 90 give 1090.
            CleanRegistry = (short)(Ascender - Descender + otfHheaTable.LineGap);
            OtfOS2Table otfOs2Table = managerSet.Os2Table;
            // When hhea gives no vertical metrics, OS/2 is tried, with its typo values first.
            if (Ascender == 0 && Descender == 0 && otfOs2Table != null)
            {
                if (otfOs2Table.STypoAscender != 0 || otfOs2Table.STypoDescender != 0)
                {
                    Ascender = otfOs2Table.STypoAscender;
                    Descender = otfOs2Table.STypoDescender;
                    // This fallback writes currentNode rather than CleanRegistry.
                    currentNode = (short)(Ascender - Descender + otfOs2Table.STypoLineGap);
                }
                else
                {
                    Ascender = (short)otfOs2Table.UsWinAscent;
                    // The win descent is stored as a positive number, so it is negated to match
                    // the sign convention of Descender.
                    Descender = (short)(-otfOs2Table.UsWinDescent);
                    currentNode = (short)(Ascender - Descender);
                }
            }

            MaxAdvanceWidth = (short)otfHheaTable.AdvanceWidthMax;
            // nextMessage copies currentNode, which only the OS/2 fallback sets in this method.
            nextMessage = currentNode;
            OtfPostTable otfPostTable = managerSet.PostTable;
            if (otfPostTable != null)
            {
                // Moves the underline down by half its thickness: position -100 and thickness 50
                // give -125.
                UnderlinePosition = (short)(otfPostTable.UnderlinePosition - otfPostTable.UnderlineThickness / 2);
                UnderlineThickness = otfPostTable.UnderlineThickness;
            }

            // Runs after all metric fields are set.
            AddAssistant();
        }

        protected override GlyphDefinition OpenStub(int captionHandle)
        {
            DiskConverter converter = new DiskConverter(this);
            // Code 0 becomes -1 only when bit 4 of TestContext is clear and IncreaseConnection is
            // false.
            if ((DetachGroup.TestContext & 4) != 4 && captionHandle == 0 && !DetachGroup.IncreaseConnection)
            {
                captionHandle = -1;
            }

            return converter.ListStore(captionHandle);
        }

        /// <summary>
        /// Returns 0 when there is no post table or the name matches nothing.
        /// </summary>
        internal override int CleanWindow(string glyphName)
        {
            int glyphIndex = 0;
            if (managerSet.PostTable != null)
            {
                // A name in the post table gives its index directly.
                glyphIndex = Array.IndexOf(managerSet.PostTable.GlyphNames, glyphName);
                if (glyphIndex == -1)
                {
                    glyphIndex = 0;
                    // Otherwise the name goes through the Adobe glyph list, and the resulting code
                    // is mapped through FormatStream, e.g. a code of 65 is passed as
                    // FormatStream(65).
                    int charCode = PdfAdobeGlyphList.LookupGlyphCode(glyphName);
                    if (charCode != 0)
                    {
                        // The cast to ushort turns a negative result into a large index: -1
                        // becomes 65535.
                        glyphIndex = (ushort)FormatStream(charCode);
                    }
                }
            }

            return glyphIndex;
        }
    }
}
