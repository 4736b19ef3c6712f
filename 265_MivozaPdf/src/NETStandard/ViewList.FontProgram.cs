// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The font program writer for an embedded TrueType font (FontFile2): it writes the font's tables
// back as one sfnt file. The whole font is embedded (no glyph subsetting is done), so SortAspect,
// the "is a subset" flag, is cleared and no CIDSet (CIDSet) is produced.
#pragma warning disable
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    partial class ViewList
    {
        private readonly OtfFont font;

        internal ViewList(OtfFont p0, Dictionary<int, char> p1)
        {
            font = p0;
        }

        internal bool SortAspect { get; set; }

        internal PdfBlockStream AttachCommand()
        {
            SortAspect = false;
            // Every table goes out as read, in tag order, each 4-byte aligned, with its checksum.
            List<KeyValuePair<int, byte[]>> tables = font.RawTables.OrderBy(t => (uint)t.Key).ToList();
            int count = tables.Count;
            int searchRange = 1, entrySelector = 0;
            while (searchRange * 2 <= count)
            {
                searchRange *= 2;
                entrySelector++;
            }
            searchRange *= 16;
            List<byte> file = new List<byte>();
            bool cff = font.RawTables.ContainsKey(0x43464620) && !font.RawTables.ContainsKey(0x676C7966);
            Put32(file, cff ? 0x4F54544Fu : 0x00010000u);
            Put16(file, count);
            Put16(file, searchRange);
            Put16(file, entrySelector);
            Put16(file, count * 16 - searchRange);
            uint offset = (uint)(12 + 16 * count);
            foreach (KeyValuePair<int, byte[]> table in tables)
            {
                Put32(file, (uint)table.Key);
                Put32(file, Checksum(table.Value));
                Put32(file, offset);
                Put32(file, (uint)table.Value.Length);
                offset += (uint)((table.Value.Length + 3) & ~3);
            }
            foreach (KeyValuePair<int, byte[]> table in tables)
            {
                file.AddRange(table.Value);
                while (file.Count % 4 != 0)
                    file.Add(0);
            }
            PdfBlockStream stream = new PdfBlockStream();
            byte[] bytes = file.ToArray();
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
            return stream;
        }

        /// <summary>The CIDSet of a subset; none for a whole font.</summary>
        internal PdfBlockStream CIDSet { get; set; }

        private static void Put16(List<byte> file, int value)
        {
            file.Add((byte)(value >> 8));
            file.Add((byte)value);
        }

        private static void Put32(List<byte> file, uint value)
        {
            file.Add((byte)(value >> 24));
            file.Add((byte)(value >> 16));
            file.Add((byte)(value >> 8));
            file.Add((byte)value);
        }

        private static uint Checksum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 4)
            {
                uint word = 0;
                for (int k = 0; k < 4; k++)
                    word = (word << 8) | (i + k < data.Length ? data[i + k] : 0u);
                sum += word;
            }
            return sum;
        }
    }
}
