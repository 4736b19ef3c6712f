/*
 * Turns the parsed OpenType/TrueType tables kept in fontTables into what a PDF font needs: glyph
 * lookups, advance widths, kerning values, glyph outlines, a ToUnicode CMap and the font
 * dictionaries. GetGlyphIndex maps a character code to a glyph index through a fixed sequence of
 * cmap encoding records, then applies at most one substitution chosen by the ViewLoader options.
 * AddUsedGlyphs records each glyph in usedGlyphs, and both BuildFontFile and CreateToUnicodeCMap
 * read that map, so text must be registered before either is called. BuildCharWidths fills
 * charWidths, which CreateTrueTypeFont reads when CreateFontDictionary builds a non-composite
 * font. GetGlyphPath reads outlines from the glyph data through the OtfLocaTable offsets and
 * builds them into PDF paths at 1000 units per em.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Services;

using Mivoza.Pdf.NetStandard;
#pragma warning disable CS1591

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class OtfFont
    {
        /// <summary>
        /// Set only by CreateFontDictionary, so it reflects the last dictionary built.
        /// </summary>
        private bool isSubset;
        /// <summary>
        /// Scratch buffer passed to every multi-byte PdfNumberReader call in the outline readers,
        /// so those readers share it.
        /// </summary>
        private byte[] readBuffer;
        private ViewLoader textOptions;
        /// <summary>
        /// Tables keyed by their integer tag; GetFontTable reads from here.
        /// </summary>
        private Dictionary<int, OtfTable> fontTables;
        private OtfMaxpTable maxpTable;
        private OtfHmtxTable hmtxTable;
        private OtfCmapTable cmapTable;
        private OtfHeadTable headTable;
        private OtfHheaTable hheaTable;
        private OtfOS2Table os2Table;
        private OtfPostTable postTable;
        private Mivoza.Pdf.NETStandard.TreeNodeTree nodeTree;
        private ConditionOptions substitutionTable;
        private ToolboxQueue toolboxQueue;
        private ActionLoader kerningTable;
        /// <summary>
        /// Passed to ViewList.SortAspect before the font file is built and overwritten with its
        /// value afterwards, so it can change from one call to the next.
        /// </summary>
        private bool buildStream;
        /// <summary>
        /// Maps glyph index to the char written for it in the ToUnicode CMap; glyphs registered by
        /// index alone carry '*'.
        /// </summary>
        private Dictionary<int, char> usedGlyphs;
        /// <summary>
        /// 256 widths indexed by single-byte code, filled by BuildCharWidths and written as the
        /// Widths array of the simple font.
        /// </summary>
        private double[] charWidths;

        internal OtfFont()
        {
            fontTables = new Dictionary<int, OtfTable>();
            readBuffer = new byte[32];
            buildStream = true;
            usedGlyphs = new Dictionary<int, char>();
            // Glyph 0 is registered from the start, so the map is never empty and glyph 0 always
            // reaches the font file and the CMap, unless a later call overwrites its char.
            usedGlyphs[0] = '\0';
        }

        internal bool IsSubset
        {
            get
            {
                return isSubset;
            }
        }

        internal ViewLoader TextOptions
        {
            get
            {
                return textOptions;
            }
            set
            {
                textOptions = value;
            }
        }

        internal Dictionary<int, OtfTable> FontTables
        {
            get
            {
                return fontTables;
            }
            set
            {
                fontTables = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfMaxpTable MaxpTable
        {
            get
            {
                return maxpTable;
            }
            internal set
            {
                maxpTable = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfHmtxTable HmtxTable
        {
            get
            {
                return hmtxTable;
            }
            internal set
            {
                hmtxTable = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfCmapTable CmapTable
        {
            get
            {
                return cmapTable;
            }
            internal set
            {
                cmapTable = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfHeadTable HeadTable
        {
            get
            {
                return headTable;
            }
            internal set
            {
                headTable = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfHheaTable HheaTable
        {
            get
            {
                return hheaTable;
            }
            internal set
            {
                hheaTable = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfOS2Table Os2Table
        {
            get
            {
                return os2Table;
            }
            internal set
            {
                os2Table = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfPostTable PostTable
        {
            get
            {
                return postTable;
            }
            internal set
            {
                postTable = value;
            }
        }

        internal Mivoza.Pdf.NETStandard.TreeNodeTree NodeTree
        {
            set
            {
                nodeTree = value;
            }
        }

        internal ConditionOptions SubstitutionTable
        {
            get
            {
                return substitutionTable;
            }
            set
            {
                substitutionTable = value;
            }
        }

        internal ToolboxQueue OrderDockingPane
        {
            get
            {
                return toolboxQueue;
            }
            set
            {
                toolboxQueue = value;
            }
        }

        internal ActionLoader KerningTable
        {
            get
            {
                return kerningTable;
            }
            set
            {
                kerningTable = value;
            }
        }

        internal string FamilyName
        {
            get
            {
                // The result is null both when the tag is absent and when the table is not a
                // PartitionSerializer; either way the name falls back to "Unknown".
                var otfNaming = GetFontTable(1851878757) as PartitionSerializer;
                if (otfNaming != null)
                    return otfNaming.FamilyName;
                return "Unknown";
            }
        }

        internal bool BuildStream
        {
            get
            {
                return buildStream;
            }
            set
            {
                buildStream = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfTable GetFontTable(int tableTag)
        {
            OtfTable result = null;
            // TryGetValue leaves result null on a miss, so unknown tags return null rather than
            // throwing.
            bool b = fontTables.TryGetValue(tableTag, out result);
            return result;
        }

        internal short GetKerning(int left, int right)
        {
            short glyphIndex = 0;
            // Packs the left index into the upper 16 bits and the right into the lower; left 3 and
            // right 5 give key 0x00030005.
            uint key = (uint) ((left << 0x10) + right);
            // Subtables are searched in array order and the first one that holds the pair wins;
            // when none holds it the kerning is 0.
            var cmap = GetFontTable(1801810542) as ActionLoader;
            for (int i = 0; i < cmap.ChangeTextFile.Length; ++i)
            {
                if (cmap.ChangeTextFile[i].DetachMemory.TryGetValue(key, out glyphIndex))
                    return glyphIndex;
            }
            return 0;
        }

        internal int GetScaledAdvanceWidth(int glyphIndex)
        {
            // -1 is the not-found index that GetGlyphIndex returns, and it gets a fixed width of
            // 750.
            if (glyphIndex == -0x1)
                return 750;

            // An index past the end reuses the last entry: with 10 widths, index 12 returns entry
            // 9. An empty array falls back to 750.
            if (glyphIndex >= hmtxTable.ScaledAdvanceWidths.Length)
            {
                if (hmtxTable.ScaledAdvanceWidths.Length != 0)
                    return hmtxTable.ScaledAdvanceWidths[hmtxTable.ScaledAdvanceWidths.Length - 1];
                else
                    return 750;
            }
            return hmtxTable.ScaledAdvanceWidths[glyphIndex];
        }

        /// <summary>
        /// Same fallback rules as GetScaledAdvanceWidth, with a default of 1536.
        /// </summary>
        internal ushort GetAdvanceWidth(int glyphIndex)
        {
            if (glyphIndex == -0x1)
                return 1536;

            if (glyphIndex >= hmtxTable.AdvanceWidths.Length)
            {
                if (hmtxTable.AdvanceWidths.Length != 0)
                    return hmtxTable.AdvanceWidths[hmtxTable.AdvanceWidths.Length - 1];
                else
                    return 1536;
            }
            return hmtxTable.AdvanceWidths[glyphIndex];
        }

        /// <summary>
        /// Widens the char to its UTF-16 code, so a char and its numeric code look up the same
        /// glyph.
        /// </summary>
        internal int GetGlyphIndex(char c, ViewLoader options)
        {
            return GetGlyphIndex((int) c, options);
        }

        internal int GetGlyphIndex(int code, ViewLoader options)
        {
            // -1 marks "not found"; each later lookup runs only while a is still -1, so the first
            // record that holds the code decides the glyph.
            int a = -0x1;

            if (cmapTable == null)
                return a;

            OtfEncodingRecordTable encodingTable;

            // Records are tried in the order (3,1), (3,0), (1,0), (0,3), (3,10), then any other
            // record as a last resort.
            encodingTable = cmapTable.FindEncodingRecord(0x3, 0x1);
            if (encodingTable != null)
            {
                if (encodingTable.EncodingMap.ContainsKey(code))
                    a = encodingTable.EncodingMap[code];
                else
                {
                    // For codes below 0x100 that are missing, a second try is made with the first
                    // char that GetChars returns for the code.
                    if (code < 0x100)
                    {
                        // Only the first char returned by GetChars is used for the retry.
                        char[] utfChars = BitmapManager.Instance.GetChars(code);
                        if (encodingTable.EncodingMap.ContainsKey(utfChars[0]))
                            a = encodingTable.EncodingMap[utfChars[0]];
                    }
                }
            }
            if (a == -0x1)
            {
                encodingTable = cmapTable.FindEncodingRecord(0x3, 0x0);
                if (encodingTable != null)
                {
                    if (encodingTable.EncodingMap.ContainsKey(code))
                        a = encodingTable.EncodingMap[code];
                }
            }

            if (a == -0x1)
            {
                encodingTable = cmapTable.FindEncodingRecord(0x1, 0x0);
                if (encodingTable != null)
                {
                    if (encodingTable.EncodingMap.ContainsKey(code))
                        a = encodingTable.EncodingMap[code];
                }
            }

            if (a == -0x1)
            {
                encodingTable = cmapTable.FindEncodingRecord(0x0, 0x3);
                if (encodingTable != null)
                {
                    if (encodingTable.EncodingMap.ContainsKey(code))
                        a = encodingTable.EncodingMap[code];
                }
            }

            if (a == -0x1)
            {
                encodingTable = cmapTable.FindEncodingRecord(0x3, 0xA);
                if (encodingTable != null)
                {
                    if (encodingTable.EncodingMap.ContainsKey(code))
                        a = encodingTable.EncodingMap[code];
                }
            }

            if (a == -0x1)
            {
                // As a last resort, FindEncodingRecordExcept receives the same platform and encoding pairs,
                // flattened in the same order.
                ushort[] unicodePlatform = {3, 1, 3, 0, 1, 0, 0, 3, 3, 0xA};
                encodingTable = cmapTable.FindEncodingRecordExcept(unicodePlatform);
                if (encodingTable != null)
                {
                    if (encodingTable.EncodingMap.ContainsKey(code))
                        a = encodingTable.EncodingMap[code];
                }
            }

            // Substitution applies only to a found glyph. The flags are checked in the order shown
            // and only the first set flag is applied, so setting several has the same effect as
            // setting the earliest one. substitutionTable must be set before any of these flags is
            // used.
            if (a != -0x1)
            {
                if (options.SubstitutionFeature1)
                    a = substitutionTable.ReduceDeployment(a);
                else if (options.SubstitutionFeature2)
                    a = substitutionTable.ExitMemory(a);
                else if (options.SubstitutionFeature3)
                    a = substitutionTable.PublishStub(a);
                else if (options.SubstitutionFeature4)
                    a = substitutionTable.SaveComponent(a);
                else if (options.SubstitutionFeature5)
                    a = substitutionTable.FindCommand(a);
                else if (options.SubstitutionFeature6)
                    a = substitutionTable.AllocateView(a);
            }

            return a;
        }

        /// <summary>
        /// Maps every code one by one, then optionally runs whole-sequence substitutions that may
        /// change the number of glyphs.
        /// </summary>
        internal int[] GetGlyphIndices(int[] codes, ViewLoader options)
        {
            // Before substitution the result stays aligned with codes, with -1 for unmapped codes.
            int[] a = new int[codes.Length];
            for (int i = 0; i < codes.Length; ++i)
                a[i] = GetGlyphIndex(codes[i], options);
            // The substitution works on 16-bit glyph ids and may change the count, for example
            // when merging glyphs. The array is reallocated only when the length changes.
            if (options.SubstitutionFeature7)
            {
                // The cast to ushort turns a not-found -1 into 0xFFFF before it reaches
                // HideReference.
                ushort[] temp = new ushort[a.Length];
                for (int i =0;i<a.Length; ++i)
                    temp[i] = (ushort) a[i];
                temp = substitutionTable.HideReference(temp);
                if (temp.Length != a.Length)
                    a = new int[temp.Length];
                for (int i=0; i<a.Length; ++i)
                    a[i] = temp[i];
            }
            // Feature 8 runs after feature 7 and on its output, unlike the per-glyph features in
            // GetGlyphIndex, which exclude each other.
            if (options.SubstitutionFeature8)
            {
                ushort[] temp = new ushort[a.Length];
                for (int i = 0; i < a.Length; ++i)
                    temp[i] = (ushort) a[i];
                temp = substitutionTable.DisposeSolution(temp);
                if (temp.Length != a.Length)
                    a = new int[temp.Length];
                for (int i = 0; i < a.Length; ++i)
                    a[i] = temp[i];
            }
            return a;
        }

        internal void AddUsedGlyphs(int[] glyphs)
        {
            // Index-only registration stores '*' and overwrites any char already recorded for that
            // glyph.
            for (int i = 0; i < glyphs.Length; ++i)
                usedGlyphs[glyphs[i]] = '*';
        }

        internal void AddUsedGlyphs(string text, ViewLoader options)
        {
            char[] utfChar = new char[1];
            int i = 0;
            while (i < text.Length)
            {
                // Each UTF-16 char is mapped on its own, so the two halves of a surrogate pair are
                // looked up as separate codes.
                int fGlyph = GetGlyphIndex(text[i], options);
                // Unmapped chars are skipped. When two chars map to the same glyph, the later
                // one's char replaces the earlier in usedGlyphs.
                if (fGlyph >= 0)
                {
                    utfChar[0] = text[i];
                    // Chars 0x80 to 0x9F are replaced by the first char that GetChars returns
                    // before being stored as the glyph's Unicode value.
                    if ((utfChar[0] >= 0x80) && (utfChar[0] < 0xA0))
                        utfChar = BitmapManager.Instance.GetChars(utfChar[0]);
                    usedGlyphs[fGlyph] = utfChar[0];
                }
                i++;
            }
        }

        /// <summary>
        /// Builds the embedded font program from the glyphs recorded so far; the CIDSet, if any,
        /// goes to output and the font program is returned.
        /// </summary>
        internal PdfBlockStream BuildFontFile(PdfBlockStream output)
        {
            // ViewList receives this font and usedGlyphs, so only glyphs registered before this
            // call can reach the font file.
            ViewList list = new ViewList(this, usedGlyphs);
            list.SortAspect = buildStream;
            PdfBlockStream b1Stream = list.AttachCommand();

            // A CIDSet is written only when ViewList produced one.
            if (list.CIDSet != null)
                list.CIDSet.WriteTo(output);

            // Keeps whatever SortAspect value ViewList left, so the next build starts from it.
            buildStream = list.SortAspect;
            return b1Stream;
        }

        /// <summary>
        /// Returns the outline of one glyph in 1000-unit-per-em space. It returns null when either
        /// table is missing, the index is out of range or the glyph is 10 bytes or shorter.
        /// </summary>
        internal PdfPath GetGlyphPath(int glyphIndex)
        {
            PdfPath glyphPath = null;
            // Both tables are needed: the offsets locate the glyph and TableData holds its bytes.
            var odfGlyphStreamTableEntry = GetFontTable(1735162214) as OtfGlyfTable;
            var otfLocationTableEntry = GetFontTable(1819239265) as OtfLocaTable;
            if ((otfLocationTableEntry != null) && (odfGlyphStreamTableEntry != null))
            {
                var offsets = otfLocationTableEntry.Offsets;
                // Any exception while reading is swallowed, and whatever glyphPath holds by then
                // is still returned.
                try
                {
                    // The index must leave room for offsets[glyphIndex + 1], because a glyph's
                    // length is the next offset minus its own.
                    if ((glyphIndex >= 0x0) && (offsets != null) && (glyphIndex < (offsets.Length -1)))
                    {
                        uint offset = offsets[glyphIndex];
                        // Glyphs of 10 bytes or less are treated as having no outline; offsets 100
                        // and 110 give length 10 and a null result.
                        if ((offsets[glyphIndex + 1] - offset) > (uint) 10)
                        {
                            glyphPath = new PdfPath();
                            MemoryStream glyphTable = new MemoryStream(odfGlyphStreamTableEntry.TableData);

                            var memory = glyphTable.Seek((long) offsets[glyphIndex], SeekOrigin.Begin);

                            // A positive contour count means a simple glyph; zero or negative goes
                            // to the composite reader, which continues from the current position
                            // just after this count.
                            short numberOfContours = PdfNumberReader.ReadShort(glyphTable, readBuffer);
                            if (numberOfContours > 0)
                                ReadSimpleGlyph(glyphTable, offsets, glyphIndex, glyphPath, null);
                            else 
                                ReadCompositeGlyph(glyphTable, offsets, glyphPath);
                        }
                    }
                }
                catch
                {

                }
            }

            return glyphPath;
        }

        /// <summary>
        /// Decodes one simple glyph at offsets[glyphIndex] and appends its contours to path,
        /// transformed by matrix when one is given.
        /// </summary>
        private void ReadSimpleGlyph(Stream stream, uint[] offsets, int glyphIndex, PdfPath path, PdfMatrix matrix)
        {
            // Called from GetGlyphPath and once for each component of a composite, so it checks
            // the index itself and seeks to the glyph's own offset whatever the stream position
            // is.
            if ((glyphIndex < 0x0) || (glyphIndex >= offsets.Length))
                return;
            var memory = stream.Seek((long)offsets[glyphIndex], SeekOrigin.Begin);
            short numberOfContours = PdfNumberReader.ReadShort(stream, readBuffer);
            // Glyphs with no contours or more than 128 are skipped and leave path unchanged; this
            // is also how nested composite components end up adding nothing.
            if ((numberOfContours <= 0x0) || (numberOfContours > 128))
                return;
            // The bounding box is read only to move the stream forward.
            short xMin = PdfNumberReader.ReadShort(stream, readBuffer);
            short yMin = PdfNumberReader.ReadShort(stream, readBuffer);
            short xMax = PdfNumberReader.ReadShort(stream, readBuffer);
            short yMax = PdfNumberReader.ReadShort(stream, readBuffer);
            PdfPoint[] lsb = { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };
            int index = 0;
            ushort[] endPtsOfContours = new ushort[(int) numberOfContours];
            for (index = 0; index < numberOfContours; index++)
                endPtsOfContours[index] = PdfNumberReader.ReadUShort(stream, readBuffer);
            // The instruction bytes are skipped by seeking past their length.
            int instructionLength = PdfNumberReader.ReadUShort(stream, readBuffer);
            var instructions = stream.Seek((long)instructionLength, SeekOrigin.Current);
            // The last contour's end index plus one is the point count; end indices {3, 7} give 8
            // points.
            int numberOfPoints = endPtsOfContours[endPtsOfContours.Length - 0x1] + 0x1;
            // Both arrays have four extra slots, filled from lsb after the coordinates are
            // decoded.
            PdfPoint[] points = new PdfPoint[numberOfPoints + 4];
            byte[] flags = new byte[numberOfPoints + 4];
            index = 0;
            while (index < numberOfPoints)
            {
                var flag = (byte) PdfNumberReader.ReadByte(stream);
                flags[index] = flag;
                points[index] = new PdfPoint();
                // When bit 0x8 is set, the next byte counts how many following points reuse this
                // flag. A flag with 0x8 and a count of 3 fills four entries. Repeats past
                // numberOfPoints are not stored, but the count is still used up.
                if ((flags[index] & 8) == 8)
                {
                    byte repeatingFlags = (byte) PdfNumberReader.ReadByte(stream);
                    while (repeatingFlags > 0x0)
                    {
                        index++;
                        if (index < numberOfPoints)
                        {
                            flags[index] = flag;
                            points[index] = new PdfPoint();
                        }
                        repeatingFlags--;
                    }
                }
                index++;
            }
            // X deltas follow all the flags in the stream. Bit 0x2 means one unsigned byte whose
            // sign comes from bit 0x10 (clear means negative). With 0x2 clear, bit 0x10 set means
            // a zero delta and bit 0x10 clear means a signed 16-bit delta. Deltas add up, so 100
            // then -20 give X values 100 and 80.
            int xCoordinate = 0x0;
            int xCoordinateAbsolute = 0x0;
            index = 0;
            while (index < numberOfPoints)
            {
                xCoordinate = 0x0;
                if ((flags[index] & 2) != 0)
                {
                    xCoordinate = PdfNumberReader.ReadByte(stream);
                    if ((flags[index] & 0x10) == 0x0)
                        xCoordinate = -xCoordinate;
                }
                else if ((flags[index] & 0x10) == 0x0)
                    xCoordinate = PdfNumberReader.ReadShort(stream, readBuffer);
                xCoordinateAbsolute += xCoordinate;
                points[index].X = xCoordinateAbsolute;
                // Clearing 0x2 and 0x10 leaves bit 0x1 as the only low bit that can be set, so
                // BuildGlyphPath's flags & 3 reads 1 for an on-curve point and 0 for a control
                // point.
                flags[index] = (byte)(flags[index] & ~0x12);
                index++;
            }
            xCoordinate = 0x0;
            xCoordinateAbsolute = 0x0;
            index = 0;
            // The Y pass uses the same scheme with bits 0x4 and 0x20 and starts a fresh running
            // total at 0. Its deltas follow all the X deltas, so the two passes cannot be merged.
            while (index < numberOfPoints)
            {
                xCoordinate = 0x0;
                if ((flags[index] & 0x4) != 0)
                {
                    xCoordinate = PdfNumberReader.ReadByte(stream);
                    if ((flags[index] & 0x20) == 0x0)
                        xCoordinate = -xCoordinate;
                }
                else if ((flags[index] & 0x20) == 0x0)
                    xCoordinate = PdfNumberReader.ReadShort(stream, readBuffer);
                xCoordinateAbsolute += xCoordinate;
                points[index].Y = xCoordinateAbsolute;
                flags[index] = (byte)(flags[index] & ~0x12);
                index++;
            }
            Array.Copy(lsb, 0x0, points, numberOfPoints, 0x4);
            numberOfPoints += 0x4;
            if (lsb[0].X != 0)
            {
                double lsbValue = lsb[0].X;
                index = 0;
                while (index < numberOfPoints)
                {
                    points[index].X = points[index].X - lsbValue;
                    index++;
                }
            }
            // Component matrices are applied in font units, after decoding and before the points
            // are scaled in BuildGlyphPath.
            if (matrix != null)
                matrix.TransformPoints(points);
            try
            {
                // A failure while building or adding a component's path is swallowed, so that
                // glyph adds nothing while any others still draw.
                PdfPath glyphPath = BuildGlyphPath(endPtsOfContours, points, flags);
                path.AddPath(glyphPath);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads every component record first and only then draws them, because drawing seeks the
        /// shared stream to other glyphs and would lose the position of the remaining records.
        /// </summary>
        private void ReadCompositeGlyph(Stream stream, uint[] offsets, PdfPath path)
        {
            OtfCompositeGlyph compAttributes = null;
            ushort flags = 0x0;
            List<OtfCompositeGlyph> compAttributesArr = new List<OtfCompositeGlyph>();
            // The stream is already past the contour count, so reading starts at the bounding box,
            // which is read only to skip it.
            short xMin = PdfNumberReader.ReadShort(stream, readBuffer);
            short yMin = PdfNumberReader.ReadShort(stream, readBuffer);
            short xMax = PdfNumberReader.ReadShort(stream, readBuffer);
            short yMax = PdfNumberReader.ReadShort(stream, readBuffer);
            // Each record holds flags, a glyph index and two arguments, then an optional scale.
            // The loop continues while bit 0x20 is set, so the last record is the one with it
            // clear.
            do
            {
                compAttributes = new OtfCompositeGlyph();
                compAttributesArr.Add(compAttributes);
                flags = PdfNumberReader.ReadUShort(stream, readBuffer);
                compAttributes.Flags = flags;
                compAttributes.GlyphIndex = PdfNumberReader.ReadUShort(stream, readBuffer);
                compAttributes.XScale = 1.0;
                compAttributes.YScale = 1.0;
                // Bit 0x1 selects 16-bit arguments; otherwise the arguments are signed bytes, so
                // byte 0xFF gives -1.
                if ((flags & 0x1) == 1)
                {
                    compAttributes.Argument1 = PdfNumberReader.ReadShort(stream, readBuffer);
                    compAttributes.Argument2 = PdfNumberReader.ReadShort(stream, readBuffer);
                }
                else
                {
                    compAttributes.Argument1 = (sbyte) PdfNumberReader.ReadByte(stream);
                    compAttributes.Argument2 = (sbyte) PdfNumberReader.ReadByte(stream);
                }
                // Bit 0x8 reads one uniform scale, bit 0x40 separate x and y scales, and bit 0x80
                // or flags equal to 0x110F a full 2x2; each value is read with ReadF2Dot14.
                if ((flags & 0x8) == 8)
                {
                    compAttributes.XScale = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                    compAttributes.YScale = compAttributes.XScale;
                }
                else if ((flags & 0x40) == 0x40)
                {
                    compAttributes.XScale = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                    compAttributes.YScale = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                }
                else if (((flags & 0x80) == 0x80) || (flags == 0x110F))
                {
                    compAttributes.XScale = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                    compAttributes.Scale01 = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                    compAttributes.Scale10 = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                    compAttributes.YScale = PdfNumberReader.ReadF2Dot14(stream, readBuffer);
                }
            } while ((flags & 0x20) != 0x0);
            for (int i = 0; i < compAttributesArr.Count; ++i)
            {
                compAttributes = compAttributesArr[i];
                double xScale = 1.0;
                double scale01 = 0.0;
                double scale10 = 0.0;
                double yScale = 1.0;
                double argument1 = 0.0;
                double argument2 = 0.0;
                // Arguments are used as offsets only when bit 0x2 is set. Offsets and scales not
                // set by a component stay at the identity for that component.
                if ((compAttributes.Flags & 0x2) == 0x2)
                {
                    argument1 = compAttributes.Argument1;
                    argument2 = compAttributes.Argument2;
                }
                if (((compAttributes.Flags & 0x8) == 0x8) || ((compAttributes.Flags & 0x40) == 0x40))
                {
                    xScale = compAttributes.XScale;
                    yScale = compAttributes.YScale;
                }
                // The 2x2 case takes the arguments as offsets even when bit 0x2 is clear.
                if (((compAttributes.Flags & 0x80) == 0x80) || (compAttributes.Flags == 0x110F))
                {
                    argument1 = compAttributes.Argument1;
                    argument2 = compAttributes.Argument2;
                    xScale = compAttributes.XScale;
                    scale01 = compAttributes.Scale01;
                    scale10 = compAttributes.Scale10;
                    yScale = compAttributes.YScale;
                }
                // The linear part comes first and the offsets last; any value a component did not
                // set stays at the identity.
                PdfMatrix m = new PdfMatrix(xScale, scale01, scale10, yScale, argument1, argument2);
                // Each component is drawn as a simple glyph, and ReadSimpleGlyph bounds-checks its
                // GlyphIndex against offsets.
                ReadSimpleGlyph(stream, offsets, compAttributes.GlyphIndex, path, m);
            }
        }
        
        /// <summary>
        /// Builds one subpath per contour. Type 1 points are line points, runs of type 0 points are
        /// quadratic controls and pairs of type 2 points are cubic controls. Any other pattern
        /// returns null for the whole glyph.
        /// </summary>
        private PdfPath BuildGlyphPath(ushort[] endPoints, PdfPoint[] points, byte[] flags)
        {
            PdfPath path = new PdfPath();
            int contourPointIndex = 0;
            for (int contourIndex = 0; contourIndex < endPoints.Length; ++contourIndex)
            {
                bool isPathOpen = true;
                int contourEndPointIndex = endPoints[contourIndex];
                double pathStartX = points[contourPointIndex].X;
                double pathStartY = points[contourPointIndex].Y;
                double contourEndX = points[contourEndPointIndex].X;
                double contourEndY = points[contourEndPointIndex].Y;
                double controlX = pathStartX;
                double controlY = pathStartY;
                byte pointType = (byte)(flags[contourPointIndex] & 3);
                if (pointType == 2)
                    return null;

                // For a contour that starts at a control point, the start becomes the last point
                // when that one is on-curve, and the contour is shortened by one point. Otherwise
                // the start is the midpoint of the first and last points: (0,0) and (100,0) give
                // (50,0). Decrementing contourPointIndex lets the loop's pre-increment revisit the
                // first point as a control point.
                if (pointType == 0)
                {
                    if ((flags[contourEndPointIndex] & 3) == 1)
                    {
                        pathStartX = contourEndX;
                        pathStartY = contourEndY;
                        contourEndPointIndex--;
                    }
                    else
                    {
                        pathStartX = (pathStartX + contourEndX) / 2;
                        pathStartY = (pathStartY + contourEndY) / 2;
                        contourEndX = pathStartX;
                        contourEndY = pathStartY;
                    }
                    contourPointIndex--;
                }
                // Coordinates are scaled from the head table's units per em to 1000 units per em.
                // For example, x = 1024 at 2048 units per em becomes 500. The same factor is used
                // for every point emitted below.
                path.StartSubpath(pathStartX*1000 /headTable.UnitsPerEm, pathStartY*1000 /headTable.UnitsPerEm);
                while (contourPointIndex < contourEndPointIndex)
                {
                    contourPointIndex++;
                    pointType = (byte)(flags[contourPointIndex] & 3);
                    if (pointType == 1)
                        path.AddLineTo(points[contourPointIndex].X * 1000 / headTable.UnitsPerEm, points[contourPointIndex].Y*1000 /headTable.UnitsPerEm);
                    else
                    {
                        if (pointType == 0)
                        {
                            bool isFinished = false;
                            controlX = points[contourPointIndex].X;
                            controlY = points[contourPointIndex].Y;
                            // Between two consecutive control points an on-curve point is implied
                            // at their midpoint. Controls (0,0) and (100,100) add a curve ending
                            // at (50,50), and (100,100) becomes the next control.
                            while (contourPointIndex < contourEndPointIndex)
                            {
                                contourPointIndex++;
                                pointType = (byte) (flags[contourPointIndex] & 3);
                                var currentPointX = points[contourPointIndex].X;
                                var currentPointY = points[contourPointIndex].Y;
                                if (pointType == 1)
                                {
                                    path.AddQuadraticBezierTo(controlX * 1000 / headTable.UnitsPerEm, controlY * 1000 / headTable.UnitsPerEm, currentPointX * 1000 / headTable.UnitsPerEm, currentPointY*1000 /headTable.UnitsPerEm);
                                    isFinished = true;
                                    break;
                                }
                                if (pointType != 0)
                                    return null;

                                var currentControlX = (controlX + currentPointX ) / 2;
                                var currentControlY = (controlY + currentPointY ) / 2;
                                path.AddQuadraticBezierTo(controlX*1000 /headTable.UnitsPerEm, controlY*1000 /headTable.UnitsPerEm, currentControlX*1000 /headTable.UnitsPerEm, currentControlY*1000 /headTable.UnitsPerEm);
                                controlX = currentPointX;
                                controlY = currentPointY;
                            }
                            if (isFinished)
                                continue;
                            // When the contour ends while still in a curve, the last control bends
                            // back to the start point and the contour needs no closing line.
                            path.AddQuadraticBezierTo(controlX*1000 /headTable.UnitsPerEm, controlY*1000 /headTable.UnitsPerEm, pathStartX*1000 /headTable.UnitsPerEm, pathStartY*1000 /headTable.UnitsPerEm);
                            isPathOpen = false;
                            break;
                        }

                        // A cubic needs two type-2 points in a row inside the contour; otherwise
                        // the glyph is rejected with null.
                        if ((contourPointIndex + 1 > contourEndPointIndex) || ((flags[contourPointIndex + 1] & 3) != 2))
                            return null;

                        contourPointIndex += 2;

                        var control1X = points[contourPointIndex -2].X;
                        var control1Y = points[contourPointIndex-2].Y;
                        var control2X = points[contourPointIndex-1].X;
                        var control2Y = points[contourPointIndex-1].Y;
                        // If the cubic's end point lies past the contour end, the curve finishes
                        // at the contour start and closes the contour.
                        if (contourPointIndex <= contourEndPointIndex)
                        {
                            double currentPointX = points[contourPointIndex].X;
                            double currentPointY = points[contourPointIndex].Y;
                            path.AddBezierTo(control1X*1000 /headTable.UnitsPerEm, control1Y*1000 /headTable.UnitsPerEm, control2X*1000 /headTable.UnitsPerEm, control2Y*1000 /headTable.UnitsPerEm, currentPointX * 1000 / headTable.UnitsPerEm, currentPointY*1000 /headTable.UnitsPerEm);
                        }
                        else
                        {
                            path.AddBezierTo(control1X*1000 /headTable.UnitsPerEm, control1Y*1000 /headTable.UnitsPerEm, control2X*1000 /headTable.UnitsPerEm, control2Y*1000 /headTable.UnitsPerEm, pathStartX*1000 /headTable.UnitsPerEm, pathStartY*1000 /headTable.UnitsPerEm);
                            isPathOpen = false;
                            break;
                        }
                    }
                }
                // Contours that were not closed by a curve get a straight line back to their
                // start.
                if (isPathOpen)
                    path.AddLineTo(pathStartX * 1000 / headTable.UnitsPerEm, pathStartY * 1000 / headTable.UnitsPerEm);
                // The next contour starts from endPoints rather than the possibly shortened
                // contourEndPointIndex, so the start-point adjustment above does not shift later
                // contours.
                contourPointIndex = endPoints[contourIndex] + 0x1;
            }

            // CloseSubpath runs once after all contours, not after each one.
            path.CloseSubpath();
            return path;
        }

        /// <summary>
        /// Writes a ToUnicode CMap mapping each glyph in usedGlyphs to its recorded char, so it
        /// covers only glyphs registered before the call.
        /// </summary>
        internal PdfCosStream CreateToUnicodeCMap()
        {
            // Every piece of text is encoded into this 1024-byte buffer before it is written, so
            // each piece must fit within it.
            byte[] fBuffer = new byte[1024];
            PdfBlockStream fStream = new PdfBlockStream();

            // add start sequence
            string fString = "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n/CIDSystemInfo << /Registry (Adobe)/Ordering (UCS)/Supplement 0>> def\n/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n";
            int fByteCount = BitmapManager.Instance.Encode(fString, fBuffer, 0);
            fStream.Write(fBuffer, 0, fByteCount);

            fString = "1 begincodespacerange\n<0000><FFFF>\nendcodespacerange\n";
            fByteCount = BitmapManager.Instance.Encode(fString, fBuffer, 0);
            fStream.Write(fBuffer, 0, fByteCount);
            // Entries are written in blocks of at most 100, each ending with endbfchar when its
            // counter reaches zero; 250 glyphs give blocks of 100, 100 and 50.
            int fCount = usedGlyphs.Count;
            int fMax;

            // add cmap values
            if (fCount > 0)
            {
                fMax = Math.Min(fCount, 100);
                int fLastSet = fMax;

                fString = fMax.ToString() + " beginbfchar" + '\n';
                fByteCount = BitmapManager.Instance.Encode(fString, fBuffer, 0);
                fStream.Write(fBuffer, 0, fByteCount);

                foreach (KeyValuePair<int, char> pair in usedGlyphs)
                {
                    // Glyph index and char are written as four uppercase hex digits: glyph 36 with
                    // 'A' gives "<0024> <0041>", and a '*' entry gives <002A>.
                    fString = String.Format("<{0:X04}> <{1:X04}>\n", pair.Key, (int) pair.Value);
                    fByteCount = BitmapManager.Instance.Encode(fString, fBuffer, 0);
                    fStream.Write(fBuffer, 0, fByteCount);
                    fLastSet = fLastSet - 1;
                    if (fLastSet == 0)
                    {
                        fByteCount = BitmapManager.Instance.Encode("endbfchar\n", fBuffer, 0);
                        fStream.Write(fBuffer, 0, fByteCount);
                        fCount = fCount - fMax;
                        if (fCount > 0)
                        {
                            fMax = Math.Min(fCount, 100);
                            fLastSet = fMax;
                            fString = fMax.ToString() + " beginbfchar" + '\n';
                            fByteCount = BitmapManager.Instance.Encode(fString, fBuffer, 0);
                            fStream.Write(fBuffer, 0, fByteCount);
                        }
                    }
                }
            }

            // add end sequence
            fString = "endcmap\nCMapName currentdict /CMap defineresource pop\nend end\n";
            fByteCount = BitmapManager.Instance.Encode(fString, fBuffer, 0);
            fStream.Write(fBuffer, 0, fByteCount);

            // The dictionary declares FlateDecode and takes its contents from
            // Filter.DisconnectDomain applied to the CMap text.
            PdfCosStream fCosStream = new PdfCosStream();
            fCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
            fCosStream.InternalStream = Filter.DisconnectDomain(fStream);
            return fCosStream;
        }

        /// <summary>
        /// Builds either a Type0 composite font or a simple TrueType font, named from the table
        /// cast to PartitionSerializer with an optional random subset prefix.
        /// </summary>
        internal PdfCosDictionaryContainer CreateFontDictionary(bool subset, bool composite)
        {
            // The random seed mixes the tick count with the GUID bytes, byte i weighted by
            // 2^(15-i): byte 0 times 32768 down to byte 15 times 1.
            Guid fGuid = Guid.NewGuid();
            byte[] fGuidArray = fGuid.ToByteArray();
            int fValue = 0;
            for (int i = 0; i < fGuidArray.Length; ++i)
            {
                int fCoef = 1 << (15 - i);
                fValue += fGuidArray[i]*fCoef;
            }
            Random fRandom = new Random(Environment.TickCount + fValue);
            // Each letter is 65 to 90, 'A' to 'Z', giving a prefix such as "/QXRTAB+".
            int fByte1 = fRandom.Next(26) + 65;
            int fByte2 = fRandom.Next(26) + 65;
            int fByte3 = fRandom.Next(26) + 65;
            int fByte4 = fRandom.Next(26) + 65;
            int fByte5 = fRandom.Next(26) + 65;
            int fByte6 = fRandom.Next(26) + 65;

            string fFontPrefix = "/";
            // Without subsetting the prefix is just the "/" of the name.
            if (subset)
                fFontPrefix = String.Format(CultureInfo.InvariantCulture, "/{0}{1}{2}{3}{4}{5}+", (char) fByte1,
                    (char) fByte2, (char) fByte3, (char) fByte4, (char) fByte5, (char) fByte6);
            string fFontName = "Unknown";

            var fOtfNaming = GetFontTable(1851878757) as PartitionSerializer;
            if (fOtfNaming != null)
                fFontName = fOtfNaming.PostScriptName;

            // The simple-font branch writes charWidths, so BuildCharWidths must have run before
            // it.
            PdfCosDictionaryContainer fDescendantFont = composite
                ? CreateType0Font(fFontPrefix, fFontName)
                : CreateTrueTypeFont(fFontPrefix, fFontName);

            // Set after the dictionary is built; IsSubset reports the last call's choice.
            isSubset = subset;

            return fDescendantFont;
        }

        /// <summary>
        /// Fills 256 widths for single-byte codes using a default ViewLoader for the lookups.
        /// </summary>
        internal void BuildCharWidths()
        {
            ViewLoader control = new ViewLoader();
            charWidths = new double[256];
            for (int i = 0; i < 256; ++i)
            {
                // An unmapped code takes the width of the space glyph, or 0 when the space is
                // unmapped too.
                int fGlyph = GetGlyphIndex((char) i, control);
                if (fGlyph != -0x1)
                {
                    charWidths[i] = GetScaledAdvanceWidth(fGlyph);
                    continue;
                }

                fGlyph = GetGlyphIndex(' ', control);
                charWidths[i] = (fGlyph != -0x1) ? GetScaledAdvanceWidth(fGlyph) : 0;
            }
        }

        PdfCosDictionaryContainer CreateTrueTypeFont(string prefix, string fontName)
        {
            var fFontDescriptor = new PdfCosDictionaryContainer();
            fFontDescriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            fFontDescriptor[PdfNames.FontName] = new PdfCosName(prefix + fontName);
            // Metrics are scaled to 1000 units per em using long arithmetic and truncated toward
            // zero: cap height 1434 at 2048 units per em gives 700.
            fFontDescriptor[PdfNames.CapHeight] = new PdfCosNumber((int) (os2Table.SCapHeight*1000L/headTable.UnitsPerEm));
            int fAscent = (int) (os2Table.STypoAscender*1000L/headTable.UnitsPerEm);
            // A typographic ascender of zero falls back to the cap height.
            if (fAscent == 0)
                fAscent = (int) (os2Table.SCapHeight*1000L/headTable.UnitsPerEm);
            fFontDescriptor[PdfNames.Ascent] = new PdfCosNumber(fAscent);
            fFontDescriptor[PdfNames.Descent] = new PdfCosNumber((int) (os2Table.STypoDescender*1000L/headTable.UnitsPerEm));
            fFontDescriptor[PdfNames.Leading] = new PdfCosNumber((int) (os2Table.TypoLeading*1000L/headTable.UnitsPerEm));
            fFontDescriptor[PdfNames.StemV] = new PdfCosNumber(80); //float, average
            if (postTable != null)
                fFontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(postTable.ChangePath); //float
            else
                fFontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(0);
            double[] fFontBBox = new double[4];
            // The bounding box uses double division, so unlike the metrics above it is not
            // truncated.
            fFontBBox[0] = headTable.XMin*1000.0/headTable.UnitsPerEm;
            fFontBBox[1] = headTable.YMin*1000.0/headTable.UnitsPerEm;
            fFontBBox[2] = headTable.XMax*1000.0/headTable.UnitsPerEm;
            fFontBBox[3] = headTable.YMax*1000.0/headTable.UnitsPerEm;
            fFontDescriptor[PdfNames.FontBBox] = new PdfCosArray(fFontBBox);
            fFontDescriptor[PdfNames.Flags] = new PdfCosNumber(FontDescriptorFlags);
            // The descriptor stores PdfCosNull under this key, while the font dictionary stores a
            // ConfigConverter wrapping this font.
            fFontDescriptor[ServerHelper.activeSyncObject] = PdfCosNull.Instance;

            var fFont = new PdfCosDictionaryContainer();
            fFont[PdfNames.Type] = PdfNames.Font;
            fFont[PdfNames.Subtype] = PdfNames.TrueType;
            fFont[PdfNames.BaseFont] = new PdfCosName(prefix + fontName);
            fFont[PdfNames.Name] = new PdfCosName(prefix + fontName);
            // FirstChar 0 and LastChar 255 match the 256 entries of charWidths.
            fFont[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
            fFont[PdfNames.FirstChar] = new PdfCosNumber(0);
            fFont[PdfNames.LastChar] = new PdfCosNumber(255);
            // charWidths is null unless BuildCharWidths ran first.
            var fWidths = new PdfCosArray(charWidths);
            fFont[PdfNames.Widths] = fWidths;
            fFont[PdfNames.FontDescriptor] = fFontDescriptor;
            fFont[ServerHelper.activeSyncObject] = new ConfigConverter(this);
            return fFont;
        }

        /// <summary>
        /// The font descriptor is built the same way as in CreateTrueTypeFont; only the font
        /// dictionaries differ.
        /// </summary>
        private PdfCosDictionaryContainer CreateType0Font(string prefix, string fontName)
        {
            // Descendant font in Type0 composite font
            var fFontDescriptor = new PdfCosDictionaryContainer();
            fFontDescriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            fFontDescriptor[PdfNames.FontName] = new PdfCosName(prefix + fontName);
            fFontDescriptor[PdfNames.CapHeight] = new PdfCosNumber((int) (os2Table.SCapHeight*1000L/headTable.UnitsPerEm));
            int fAscent = (int) (os2Table.STypoAscender*1000L/headTable.UnitsPerEm);
            if (fAscent == 0)
                fAscent = (int) (os2Table.SCapHeight*1000L/headTable.UnitsPerEm);
            fFontDescriptor[PdfNames.Ascent] = new PdfCosNumber(fAscent);
            fFontDescriptor[PdfNames.Descent] = new PdfCosNumber((int) (os2Table.STypoDescender*1000L/headTable.UnitsPerEm));
            fFontDescriptor[PdfNames.Leading] = new PdfCosNumber((int) (os2Table.TypoLeading*1000L/headTable.UnitsPerEm));
            fFontDescriptor[PdfNames.StemV] = new PdfCosNumber(80); //float, average
            if (postTable != null)
                fFontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(postTable.ChangePath); //float
            else
                fFontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(0);
            double[] fFontBBox = new double[4];
            fFontBBox[0] = headTable.XMin*1000.0/headTable.UnitsPerEm;
            fFontBBox[1] = headTable.YMin*1000.0/headTable.UnitsPerEm;
            fFontBBox[2] = headTable.XMax*1000.0/headTable.UnitsPerEm;
            fFontBBox[3] = headTable.YMax*1000.0/headTable.UnitsPerEm;
            fFontDescriptor[PdfNames.FontBBox] = new PdfCosArray(fFontBBox);
            fFontDescriptor[PdfNames.Flags] = new PdfCosNumber(FontDescriptorFlags);
            fFontDescriptor[ServerHelper.activeSyncObject] = PdfCosNull.Instance;

            // Descendant font ROS
            PdfCosDictionary fCidSystemInfo = new PdfCosDictionary();
            fCidSystemInfo[PdfNames.Registry] = new PdfCosString("Adobe");
            fCidSystemInfo[PdfNames.Ordering] = new PdfCosString("Identity");
            fCidSystemInfo[PdfNames.Supplement] = new PdfCosNumber(0);

            var fDescendantFont = new PdfCosDictionaryContainer();
            fDescendantFont[PdfNames.Type] = PdfNames.Font;
            fDescendantFont[PdfNames.Subtype] = PdfNames.CIDFontType2;
            fDescendantFont[PdfNames.BaseFont] = new PdfCosName(prefix + fontName);
            // An Identity CIDToGIDMap together with the Identity-H encoding makes the codes in the
            // text the glyph indices themselves.
            fDescendantFont[PdfNames.CIDToGIDMap] = PdfNames.Identity;
            fDescendantFont[PdfNames.CIDSystemInfo] = fCidSystemInfo;
            fDescendantFont[PdfNames.FontDescriptor] = fFontDescriptor;
            // The W array starts empty here.
            fDescendantFont[PdfNames.W] = new PdfCosArray();
            fDescendantFont[ServerHelper.activeSyncObject] = new ConfigConverter(this);

            var fFont = new PdfCosDictionaryContainer();
            fFont[PdfNames.Type] = PdfNames.Font;
            fFont[PdfNames.Subtype] = PdfNames.Type0;
            fFont[PdfNames.BaseFont] = new PdfCosName(prefix + fontName);
            fFont[PdfNames.Encoding] = PdfNames.IdentityH;
            var fFontsArray = new PdfCosArray();
            fFontsArray.Add(fDescendantFont);
            fFont[PdfNames.DescendantFonts] = fFontsArray;
            // Both the descendant and the outer font carry a ConfigConverter wrapping this font.
            fFont[ServerHelper.activeSyncObject] = new ConfigConverter(this);
            return fFont;
        }

        /// <summary>
        /// Combines the flag bits from the post table, the cmap and MacStyle. With a (3,0) record
        /// present, MacStyle 0x3 and PrintServer 0, the result is 0x4 | 0x40 | 0x40000 = 0x40044.
        /// </summary>
        internal int FontDescriptorFlags
        {
            get
            {
                int fFlags = 0;

                if (postTable != null)
                {
                    if (postTable.PrintServer != 0x0)
                        fFlags |= 0x1; // fixed pitch
                }
                bool feUnicode = (cmapTable != null) && (cmapTable.FindEncodingRecord(0x3, 0x0) != null);
                fFlags |= feUnicode ? 0x4 : 0x20; // only one of non-symbolic or symbolic flags
                if ((headTable.MacStyle & 0x2) != 0x0)
                    fFlags |= 0x40; // italic
                if ((headTable.MacStyle & 0x1) != 0x0)
                    fFlags |= 0x40000; // forceBold
                return fFlags;
            }
        }
    }
}
