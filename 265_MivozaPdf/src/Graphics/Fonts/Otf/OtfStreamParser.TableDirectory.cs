// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The sfnt reader: it reads the table directory of a TrueType / OpenType file (or one face of a
// TrueType collection) and hands each table to the table reader that the shipped files hold.
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfStreamParser
    {
        private readonly Stream stream;
        private readonly int faceIndex;
        private readonly int[] features;

        internal OtfStreamParser(Stream p0, int p1, int[] p2)
        {
            stream = p0;
            faceIndex = p1;
            features = p2;
        }

        internal OtfStreamParser(Stream p0) : this(p0, 0, null) { }

        /// <summary>Reads the font with all of its outline and metric tables.</summary>
        internal OtfFont LoadFont()
        {
            return ReadFont(null);
        }

        /// <summary>Reads the font for writing; the options are kept on the font for glyph lookups.</summary>
        internal OtfFont LoadFontForEmbedding(ViewLoader p0, bool p1)
        {
            OtfFont font = ReadFont(p0);
            // The simple-font widths (codes 0..255) that the font dictionary is built from.
            font.BuildCharWidths();
            return font;
        }

        private OtfFont ReadFont(ViewLoader options)
        {
            Stream s = stream;
            if (!s.CanSeek)
            {
                MemoryStream copy = new MemoryStream();
                s.CopyTo(copy);
                copy.Position = 0;
                s = copy;
            }
            long start = s.Position;
            bool valid = true;
            uint version = OtfTable.ReadUInt32(s, ref valid);
            if (version == 0x74746366) // 'ttcf': a collection, pick the face by index
            {
                OtfTable.ReadUInt32(s, ref valid);
                uint count = OtfTable.ReadUInt32(s, ref valid);
                int index = faceIndex >= 0 && faceIndex < count ? faceIndex : 0;
                s.Position = start + 12 + 4 * index;
                uint offset = OtfTable.ReadUInt32(s, ref valid);
                s.Position = start + offset;
                version = OtfTable.ReadUInt32(s, ref valid);
            }
            if (version != 0x00010000 && version != 0x74727565 && version != 0x4F54544F) // 1.0, 'true', 'OTTO'
                throw new InvalidDataException("The stream does not hold a TrueType or OpenType font.");

            int numTables = OtfTable.ReadUInt16(s, ref valid);
            s.Position += 6;
            Dictionary<int, uint[]> directory = new Dictionary<int, uint[]>();
            for (int i = 0; i < numTables; i++)
            {
                int tag = (int)OtfTable.ReadUInt32(s, ref valid);
                OtfTable.ReadUInt32(s, ref valid); // checksum
                uint offset = OtfTable.ReadUInt32(s, ref valid);
                uint length = OtfTable.ReadUInt32(s, ref valid);
                directory[tag] = new uint[] { offset, length };
            }
            if (!valid)
                throw new InvalidDataException("The font table directory is truncated.");

            OtfFont font = new OtfFont();
            font.TextOptions = options;
            foreach (KeyValuePair<int, uint[]> entry in directory)
            {
                if (start + entry.Value[0] + entry.Value[1] > s.Length)
                    continue;
                byte[] data = new byte[entry.Value[1]];
                s.Position = start + entry.Value[0];
                bool complete = true;
                OtfTable.ReadBytes(s, data, ref complete);
                font.RawTables[entry.Key] = data;
            }
            Dictionary<int, OtfTable> tables = font.FontTables;

            // Tables whose readers need values of other tables are read after those: head gives
            // units per em and the loca format, maxp the glyph count, hhea the metric count.
            OtfHeadTable head = Read(s, start, directory, 0x68656164, (st, len) => OtfHeadTable.Read(st, len), tables);
            OtfMaxpTable maxp = Read(s, start, directory, 0x6D617870, (st, len) => OtfMaxpTable.Read(st, len), tables);
            int unitsPerEm = head != null && head.UnitsPerEm != 0 ? head.UnitsPerEm : 1000;
            OtfHheaTable hhea = Read(s, start, directory, 0x68686561, (st, len) => OtfHheaTable.Read(st, len, unitsPerEm), tables);
            int glyphCount = maxp != null ? maxp.NumGlyphs : 0;
            OtfHmtxTable hmtx = null;
            if (hhea != null)
                hmtx = Read(s, start, directory, 0x686D7478, (st, len) => OtfHmtxTable.Read(st, len, hhea.NumberOfHMetrics, unitsPerEm), tables);
            OtfCmapTable cmap = Read(s, start, directory, 0x636D6170, (st, len) => OtfCmapTable.Read(st, len), tables);
            if (head != null)
                Read(s, start, directory, 0x6C6F6361, (st, len) => OtfLocaTable.Read(st, len, head.IndexToLocFormat, glyphCount), tables);
            Read(s, start, directory, 0x676C7966, (st, len) => OtfGlyfTable.Read(st, len), tables);
            Read(s, start, directory, 0x43464620, (st, len) => OtfCffTable.Read(st, len), tables);
            Read(s, start, directory, 0x6E616D65, (st, len) => PartitionSerializer.Read(st, len), tables);
            OtfOS2Table os2 = Read(s, start, directory, 0x4F532F32, (st, len) => OtfOS2Table.Read(st, len, unitsPerEm), tables);

            font.HeadTable = head;
            font.MaxpTable = maxp;
            font.HheaTable = hhea;
            font.HmtxTable = hmtx;
            font.CmapTable = cmap;
            font.Os2Table = os2;
            return font;
        }

        private static T Read<T>(Stream s, long start, Dictionary<int, uint[]> directory, int tag, Func<Stream, uint, T> reader, Dictionary<int, OtfTable> tables) where T : OtfTable
        {
            uint[] entry;
            if (!directory.TryGetValue(tag, out entry) || start + entry[0] > s.Length)
                return null;
            s.Position = start + entry[0];
            T table;
            try
            {
                table = reader(s, entry[1]);
            }
            catch (EndOfStreamException)
            {
                return null;
            }
            if (table != null)
            {
                table.tag = tag;
                tables[tag] = table;
            }
            return table;
        }
    }
}
