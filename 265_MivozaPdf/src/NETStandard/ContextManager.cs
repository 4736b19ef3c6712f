using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Reads the colour table: base glyph records keyed by glyph, and a flat array of layer
    /// records.
    /// </summary>
    internal class ContextManager : OtfTable
    {
        private ushort version;
        /// <summary>
        /// Base glyph records keyed by glyph.
        /// </summary>
        private Dictionary<ushort, RegistryDictionary> baseGlyphRecords;

        /// <summary>
        /// Layer records.
        /// </summary>
        private Disk[] layerRecords;


        /// <summary>
        /// Creates ContextManager class instance.
        /// </summary>
        internal ContextManager()
        {
            this.tag = 0x434F4C52; // 'COLR'
            this.baseGlyphRecords = new Dictionary<ushort, RegistryDictionary>();
        }

        /// <summary>
        /// Gets the base glyph records.
        /// </summary>
        internal Dictionary<ushort, RegistryDictionary> BaseGlyphRecords
        {
            get
            {
                return this.baseGlyphRecords;
            }
        }

        /// <summary>
        /// Gets the layer records.
        /// </summary>
        internal Disk[] LayerRecords
        {
            get
            {
                return this.layerRecords;
            }
        }

        /// <summary>
        /// Reads the color table from the stream using current position.
        /// </summary>
        /// <param name="stream">Table entry point.</param>
        /// <param name="tableLength">The table length.</param>
        /// <returns>An instance of the color table.</returns>
        internal static ContextManager Read(Stream stream, uint tableLength)
        {
            // Both record arrays are placed by offsets from the table start, so it is saved first.
            long catalog = stream.Position;
            ContextManager value = new ContextManager();
            if (tableLength > 0)
            {
                value.IsValid = ((catalog + tableLength) <= stream.Length);
            }
            value.version = ReadUInt16(stream, ref value.isValid);
            ushort count = ReadUInt16(stream, ref value.isValid);
            uint axisArrayOffset = ReadUInt32(stream, ref value.isValid);
            uint fontVariationEntriesOffset = ReadUInt32(stream, ref value.isValid);
            ushort countSizePairs = ReadUInt16(stream, ref value.isValid);
            // Base records are read at their offset, not at the current position after the header.
            stream.Seek(catalog + axisArrayOffset, SeekOrigin.Begin);

            for (int i = 0; i < count; i++)
            {
                RegistryDictionary axisEntry = RegistryDictionary.Read(stream, 0);
                // A repeated glyph replaces the earlier record.
                value.baseGlyphRecords[axisEntry.DisableActivator] = axisEntry;
            }

            value.layerRecords = new Disk[countSizePairs];
            stream.Seek(catalog + fontVariationEntriesOffset, SeekOrigin.Begin);

            for (int i = 0; i < countSizePairs; i++)
            {
                value.layerRecords[i] = Disk.Read(stream, 0);
            }

            return value;
        }
    }
}
