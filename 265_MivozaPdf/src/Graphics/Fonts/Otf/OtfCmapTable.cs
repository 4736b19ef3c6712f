/*
 * Parses an OpenType cmap table from a stream into encoding records, each holding a dictionary
 * from character code to glyph index. OtfCmapTable.Read first reads the header and then each
 * 8-byte record through OtfEncodingRecordTable.Read. It then seeks to each record's subtable,
 * whose offset counts from the start of the table. It decodes subtables of format 0, 2, 4, 6 or 12
 * into that record's EncodingMap and leaves the map of any other format empty. Every read shares
 * the table's isValid flag by reference, and FindEncodingRecord and FindEncodingRecordExcept later
 * pick a record by its platform and encoding ID pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    /// <summary>
    /// Represents OpenType Character to Glyph Mapping (CMAP) table.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class OtfCmapTable : OtfTable
    {
        /// <summary>
        /// 	Table version.
        /// </summary>
        private ushort version;

        /// <summary>
        /// 	Number of encoding tables that follow
        /// </summary>
        private ushort numTables;

        /// <summary>
        /// Gets encoding map entries.
        /// </summary>
        private OtfEncodingRecordTable[] encodingRecords;


        /// <summary>
        /// Creates OtfCmapTable class instance.
        /// </summary>
        internal OtfCmapTable()
        {
            // The tag packs the four ASCII bytes of the table name into one uint, so the 0x63 byte
            // of 'c' sits in the highest position.
            this.tag = 0x636D6170; // 'cmap'
        }

        /// <summary>
        /// Gets or sets the table version.
        /// </summary>
        internal ushort Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of encoding tables.
        /// </summary>
        internal ushort NumTables
        {
            get
            {
                return this.numTables;
            }
            set
            {
                this.numTables = value;
            }
        }

        /// <summary>
        /// Gets encoding map entries.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfEncodingRecordTable[] EncodingRecords
        {
            get
            {
                return this.encodingRecords;
            }
            set
            {
                this.encodingRecords = value;
            }
        }

        /// <summary>
        /// Searches for encoding record that matches specified platform ID and encoding ID.
        /// </summary>
        /// <param name="platformId">The platform ID..</param>
        /// <param name="encodingId">The encoding ID.</param>
        /// <returns>Encoding record or null.</returns>
        internal OtfEncodingRecordTable FindEncodingRecord(ushort platformId, ushort encodingId)
        {
            // Scans in array order and returns the first record whose pair matches exactly, so
            // when a font lists the same pair twice the earlier subtable wins. This needs
            // encodingRecords to be set, as Read does, and an empty array gives null.
            for (int i = 0; i < this.encodingRecords.Length; i++)
            {
                if (this.encodingRecords[i].PlatformID == platformId)
                {
                    if (this.encodingRecords[i].EncodingID == encodingId)
                    {
                        return this.encodingRecords[i];
                    }
                }
            }

            return (null);
        }

        /// <summary>
        /// Searches for encoding record that not equals to any pairs of platform ID and encoding ID from the list.
        /// </summary>
        /// <param name="platformsAndEncodings">Pairs of platform ID and encoding ID.</param>
        /// <returns>Encoding record or null.</returns>
        internal OtfEncodingRecordTable FindEncodingRecordExcept(ushort[] platformsAndEncodings)
        {
            // Returns the first record, in array order, whose pair matches none of the excluded
            // pairs, and null when every record is excluded or there are no records.
            for (int i = 0; i < this.encodingRecords.Length; i++)
            {
                bool matched = false;

                // The argument is a flat list read two values at a time as (platform, encoding),
                // so its length must be even or j + 1 runs past the end. With {3, 1, 0, 3}, a
                // record (3, 10) is returned while (3, 1) is passed over. An empty list excludes
                // nothing, so the first record comes back.
                for (int j = 0; j < platformsAndEncodings.Length; j += 2)
                {
                    if (this.encodingRecords[i].PlatformID == platformsAndEncodings[j])
                    {
                        if (this.encodingRecords[i].EncodingID == platformsAndEncodings[j + 1])
                        {
                            matched = true;
                        }
                    }
                }

                if (!matched)
                {
                    return this.encodingRecords[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Reads font content from the steam using current position.
        /// </summary>
        /// <param name="stream">Cmap table entry point.</param>
        /// <param name="tableLength">The table length.</param>
        /// <returns>An instance of a Cmap table.</returns>
        internal static OtfCmapTable Read(Stream stream, uint tableLength)
        {
            // Subtable offsets in the encoding records count from this position, the start of the
            // cmap table, so it has to be captured before anything is read.
            long streamPosition = stream.Position;
            OtfCmapTable value = new OtfCmapTable();
            // A zero length skips this bounds check, and the reads that follow still update
            // isValid through the ref argument.
            if (tableLength > 0)
            {
                value.IsValid = ((streamPosition + tableLength) <= stream.Length);
            }
            value.version = ReadUInt16(stream, ref value.isValid);
            value.numTables = ReadUInt16(stream, ref value.isValid);
            // The array size comes straight from the header. Each record read next takes 8 bytes
            // (two uint16 IDs and a uint32 offset), consumed in sequence, and the 0 length passed
            // to each skips its own bounds check.
            value.encodingRecords = new OtfEncodingRecordTable[value.numTables];

            for (int i = 0; i < value.numTables; i++)
            {
                value.encodingRecords[i] = OtfEncodingRecordTable.Read(stream, 0);
            }

            // Subtables are decoded only after all records are read, because each one needs a seek
            // away from the record list. The stream ends wherever the last decoded subtable left
            // it.
            for (int i = 0; i < value.NumTables; i++)
            {
                if (value.EncodingRecords[i].Offset >= 0)
                {
                    if (value.EncodingRecords[i].Offset < stream.Length) // may occur when the font is converted to the upadted version
                    {
                        // The seek is absolute: table start plus the record's offset. A start of
                        // 1000 and an offset of 28 give byte 1028, where the uint16 format number
                        // is read.
                        stream.Seek(streamPosition + value.EncodingRecords[i].Offset, SeekOrigin.Begin);
                        value.EncodingRecords[i].Format = ReadUInt16(stream, ref value.isValid);

                        // A format not handled below leaves the record's map empty, while Format
                        // still holds the number read.
                        switch (value.EncodingRecords[i].Format)
                        {
                            case 0: // byte encoding table
                                {
                                    // The length field is read only to step past it. The
                                    // subtable's 256 glyph values follow the language field
                                    // directly.
                                    ushort length = ReadUInt16(stream, ref value.isValid);
                                    value.EncodingRecords[i].Language = ReadUInt16(stream, ref value.isValid);

                                    for (ushort j = 0; j < 256; j++)
                                    {
                                        // Each code j from 0 to 255 gets the next value ShowStub
                                        // returns, so this subtable adds exactly the keys 0 to
                                        // 255.
                                        value.EncodingRecords[i].EncodingMap[j] = ShowStub(stream, ref value.isValid);
                                    }
                                } break;
                            case 2: // high byte mapping through table
                                {
                                    ushort length = ReadUInt16(stream, ref value.isValid);
                                    value.EncodingRecords[i].Language = ReadUInt16(stream, ref value.isValid);
                                    // Each of the 256 keys belongs to a lead byte and holds a byte
                                    // offset into the subheader array. Subheaders take 8 bytes
                                    // each, so key / 8 is a subheader index; a key of 16, for
                                    // example, selects subheader 2.
                                    ushort[] subHeaderKeys = new ushort[256];
                                    int maxSubHeadersCount = 0;

                                    for (int j = 0; j < subHeaderKeys.Length; j++)
                                    {
                                        subHeaderKeys[j] = ReadUInt16(stream, ref value.isValid);
                                        maxSubHeadersCount = Math.Max(maxSubHeadersCount, subHeaderKeys[j] / 8);
                                    }

                                    // The number of subheaders read is the highest index plus one.
                                    // Keys of 0, 8 and 24 give arrays of length 4, even though
                                    // subheader 2 is never selected.
                                    ushort[] firstCodes = new ushort[maxSubHeadersCount + 1];
                                    ushort[] entryCounts = new ushort[maxSubHeadersCount + 1];
                                    short[] idDeltas = new short[maxSubHeadersCount + 1];
                                    ushort[] idRangeOffsets = new ushort[maxSubHeadersCount + 1];
                                    long[] headersStreamPositions = new long[maxSubHeadersCount + 1];

                                    for (int j = 0; j <= maxSubHeadersCount; j++)
                                    {
                                        firstCodes[j] = ReadUInt16(stream, ref value.isValid);
                                        entryCounts[j] = ReadUInt16(stream, ref value.isValid);
                                        idDeltas[j] = ReadInt16(stream, ref value.isValid);
                                        // The position is taken just before idRangeOffset because
                                        // that offset counts from the field's own location. Adding
                                        // the two later gives the start of this subheader's glyph
                                        // run.
                                        headersStreamPositions[j] = stream.Position;
                                        idRangeOffsets[j] = ReadUInt16(stream, ref value.isValid);
                                    }

                                    for (int j = 0; j <= maxSubHeadersCount; j++)
                                    {
                                        int firstCode = firstCodes[j];

                                        // Subheader 0 serves single bytes; any other subheader is
                                        // used by every lead byte whose key selects it.
                                        for (int b = 0; b < 256; b++)
                                        {
                                            if (j == 0 ? b != 0 : subHeaderKeys[b] / 8 != j)
                                            {
                                                continue;
                                            }

                                            // The seek is repeated for each lead byte because each
                                            // pass rereads the same run of entryCount values. Lead
                                            // bytes that share a subheader therefore map the same
                                            // glyph run at different codes.
                                            stream.Seek(headersStreamPositions[j] + idRangeOffsets[j], SeekOrigin.Begin);

                                            for (int k = 0; k < entryCounts[j]; k++)
                                            {
                                                // For lead byte 0x81 with first code 0x40, k = 0 gives
                                                // (0x81 << 8) + 0x40 = 0x8140.
                                                int currentCode = (b << 8) + (firstCode + k);
                                                int currentGlyphIndex = ReadUInt16(stream, ref value.isValid);
                                                // The subheader's signed idDelta is added to the
                                                // value read from the run.
                                                currentGlyphIndex = currentGlyphIndex + ((int)idDeltas[j] % 65536);
                                                // Keys are cast to ushort, so a code above 0xFFFF
                                                // wraps into the 16-bit range, and a later write to
                                                // the same key overwrites the earlier one.
                                                value.EncodingRecords[i].EncodingMap[(ushort)currentCode] = currentGlyphIndex;
                                            }
                                        }
                                    }
                                } break;
                            case 4: // segment mapping to delta values
                                {
                                    // The length is held as an int so the subtraction further down
                                    // can go negative and be caught.
                                    int length = ReadUInt16(stream, ref value.isValid);
                                    value.EncodingRecords[i].Language = ReadUInt16(stream, ref value.isValid);
                                    // The stored field is twice the segment count, so 8 gives 4
                                    // segments. The three binary-search fields after it are read
                                    // only to advance the stream.
                                    ushort segCount = (ushort)(ReadUInt16(stream, ref value.isValid) / 2);
                                    ushort searchRange = ReadUInt16(stream, ref value.isValid);
                                    ushort entrySelector = ReadUInt16(stream, ref value.isValid);
                                    ushort rangeShift = ReadUInt16(stream, ref value.isValid);
                                    ushort[] startCounts = new ushort[(int)segCount];
                                    ushort[] endCounts = new ushort[(int)segCount];
                                    int[] idDeltas = new int[(int)segCount];
                                    ushort[] idRangeOffsets = new ushort[(int)segCount];

                                    // The arrays are stored back to back in this order: end codes,
                                    // a pad, start codes, deltas and range offsets.
                                    for (int i3 = 0; i3 < segCount; i3++)
                                    {
                                        endCounts[i3] = ReadUInt16(stream, ref value.isValid);
                                    }

                                    // The pad sits between the end and start code arrays and has
                                    // to be consumed to keep the reads that follow aligned.
                                    ushort reservedPad = ReadUInt16(stream, ref value.isValid);

                                    for (int i2 = 0; i2 < segCount; i2++)
                                    {
                                        startCounts[i2] = ReadUInt16(stream, ref value.isValid);
                                    }

                                    for (int i4 = 0; i4 < segCount; i4++)
                                    {
                                        idDeltas[i4] = ReadInt16(stream, ref value.isValid);
                                    }

                                    for (int i5 = 0; i5 < segCount; i5++)
                                    {
                                        idRangeOffsets[i5] = ReadUInt16(stream, ref value.isValid);
                                    }

                                    // The fixed fields plus the pad take 16 bytes, and the four
                                    // per-segment arrays take 2 bytes per segment each, so the
                                    // rest of the subtable is the glyph ID array. A length of 64
                                    // with 4 segments leaves 64 - 48 = 16 bytes, or 8 glyph IDs,
                                    // and a negative remainder gives an empty array.
                                    length -= (segCount * 8) + 16;
                                    if (length <= 0)
                                    {
                                        length = 0;
                                    }
                                    ushort[] glyphIdArray = new ushort[length / 2];

                                    for (int i6 = 0; i6 < glyphIdArray.Length; i6++)
                                    {
                                        glyphIdArray[i6] = ReadUInt16(stream, ref value.isValid);
                                    }

                                    for (int j = 0; j < segCount; j++)
                                    {
                                        // Segments ending at 0xFFFF are skipped whole, which also
                                        // keeps the ushort counter below from wrapping under c <=
                                        // 65535. A segment whose start exceeds its end adds
                                        // nothing.
                                        if (endCounts[j] != 65535)
                                        {
                                            for (ushort c = startCounts[j]; c <= endCounts[j]; c++)
                                            {
                                                ushort currentGlyphIndex = 0;

                                                if (idRangeOffsets[j] > 0)
                                                {
                                                    // This works out to idRangeOffset / 2 + j - segCount
                                                    // + (c - start). It turns an offset counted from the
                                                    // segment's idRangeOffset slot into an index into
                                                    // glyphIdArray. For 4 segments, j = 1, an offset of
                                                    // 8 and c - start = 2, it gives 6 - 5 + 2 = 3.
                                                    int rangeOffsetIndex = (((idRangeOffsets[j] + ((j + 1) * 2)) / 2) - (segCount + 1)) + (c - startCounts[j]);
                                                    rangeOffsetIndex %= 65536;

                                                    // An index outside the array leaves the glyph at 0
                                                    // instead of throwing, and a zero taken from the
                                                    // array stays 0 without the delta.
                                                    if (rangeOffsetIndex >= 0 && rangeOffsetIndex < glyphIdArray.Length)
                                                    {
                                                        currentGlyphIndex = glyphIdArray[rangeOffsetIndex];
                                                        if (currentGlyphIndex != 0)
                                                        {
                                                            currentGlyphIndex = (ushort)((currentGlyphIndex + idDeltas[j]) % 65536);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With no range offset, the glyph is the code plus
                                                    // idDelta modulo 65536; code 0x41 with a delta of
                                                    // -29 gives 36.
                                                    currentGlyphIndex = (ushort)((c + idDeltas[j]) % 65536);
                                                }
                                                value.EncodingRecords[i].EncodingMap[c] = currentGlyphIndex;
                                                // Codes from 0xF001 through 0xF8FF are also entered
                                                // under their low byte, so 0xF041 is stored under
                                                // 0x41 as well. This happens only if that key is
                                                // absent, and a later segment that maps the low byte
                                                // directly still overwrites it.
                                                if (c >= 0xF001 && c < 0xF900)
                                                {
                                                    ushort c2 = (ushort)(c & 0x00FF);
                                                    if (!value.EncodingRecords[i].EncodingMap.ContainsKey(c2))
                                                    {
                                                        value.EncodingRecords[i].EncodingMap[c2] = currentGlyphIndex;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                } break;
                            case 6: // trimmed table mapping
                                {
                                    // Format 6 maps a contiguous run of codes starting at
                                    // firstCode. A firstCode of 0x20 with 3 entries fills 0x20,
                                    // 0x21 and 0x22 with the next three values read.
                                    ushort length = ReadUInt16(stream, ref value.isValid);
                                    value.EncodingRecords[i].Language = ReadUInt16(stream, ref value.isValid);
                                    ushort firstCode = ReadUInt16(stream, ref value.isValid);
                                    ushort entryCount = ReadUInt16(stream, ref value.isValid);

                                    for (ushort k = 0; k < entryCount; k++)
                                    {
                                        // The key is wrapped to 16 bits, so a run that passes
                                        // 0xFFFF continues at 0.
                                        value.EncodingRecords[i].EncodingMap[(int)(ushort)(k + firstCode)] = ReadUInt16(stream, ref value.isValid);
                                    }
                                } break;
                            case 12: // segmented coverage
                                {
                                    // Format 12 has a 16-bit reserved field after the format and
                                    // then a 32-bit length, and a zero length skips the whole
                                    // subtable.
                                    ushort reserved = ReadUInt16(stream, ref value.isValid);
                                    if (ReadUInt32(stream, ref value.isValid) > 0)
                                    {
                                        uint language = ReadUInt32(stream, ref value.isValid); // The language of this subtable as defined by Microsoft. Used to build the 'cmap' subtables with Unicode cmap encodings.
                                        uint numGroups = ReadUInt32(stream, ref value.isValid);
                                        const uint maxCharCode = 0x10FFFF; // highest Unicode code point
                                        // Groups are capped by the bytes left in the stream at 12
                                        // bytes each. A claimed 1000 groups with only 120 bytes
                                        // remaining is cut to 10 before the loop.
                                        long maxGroups = Math.Max(0L, (stream.Length - stream.Position) / 12); // each group takes 12 bytes
                                        if (numGroups > maxGroups)
                                        {
                                            numGroups = (uint)maxGroups;
                                        }
                                        for (int j = 0; j < (uint)numGroups; j++)
                                        {
                                            uint startCharCode = ReadUInt32(stream, ref value.isValid);
                                            // End codes are clamped to 0x10FFFF, and a group
                                            // starting above that limit is dropped only after all
                                            // three of its fields are read, so the next group
                                            // still starts at the right byte.
                                            int endCharCode = (int)Math.Min(ReadUInt32(stream, ref value.isValid), maxCharCode);
                                            int currentGlyphIndex = (int)ReadUInt32(stream, ref value.isValid);
                                            if (startCharCode > maxCharCode)
                                            {
                                                continue;
                                            }
                                            // Glyph indexes rise by one per code, so start 0x41,
                                            // end 0x43 and glyph 10 map 0x41 to 10, 0x42 to 11 and
                                            // 0x43 to 12. A start above the clamped end adds
                                            // nothing.
                                            for (int k = (int)startCharCode; k <= endCharCode; k++)
                                            {
                                                value.EncodingRecords[i].EncodingMap[k] = currentGlyphIndex;
                                                currentGlyphIndex++;
                                            }
                                        }
                                    }
                                } break;
                        }
                    }
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Represents cmap encoding record.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OtfEncodingRecordTable : OtfTable
    {
        /// <summary>
        /// 	Platform ID.
        /// </summary>
        private ushort platformId;

        /// <summary>
        /// 	Platform specific encoding ID.
        /// </summary>
        private ushort encodingId;

        /// <summary>
        /// 	Byte offset from beginning of table to the subtable.
        /// </summary>
        private uint offset;

        /// <summary>
        /// 	Subtable format.
        /// </summary>
        private ushort format;

        /// <summary>
        /// 	Subtable language.
        /// </summary>
        private ushort language;

        /// <summary>
        /// Gets Cid to Unicode mapping
        /// </summary>
        private PdfFontEncoding encoding;

        /// <summary>
        /// Gets encoding map entries.
        /// </summary>
        private Dictionary<int, int> encodingMap;


        /// <summary>
        /// Creates instance of encoding record.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfEncodingRecordTable()
        {
            // The map starts empty so the cmap reader can add entries without a null check, and
            // assigning EncodingMap replaces it whole.
            this.encodingMap = new Dictionary<int, int>();
        }

        /// <summary>
        /// Gets the Platform ID
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ushort PlatformID
        {
            get
            {
                return this.platformId;
            }
            set
            {
                this.platformId = value;
            }
        }

        /// <summary>
        /// Gets the Encoding ID.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ushort EncodingID
        {
            get
            {
                return this.encodingId;
            }
            set
            {
                this.encodingId = value;
            }
        }

        /// <summary>
        /// Gets the Byte offset from beginning of table to the subtable for this encoding.
        /// </summary>
        internal uint Offset
        {
            get
            {
                // The offset counts from the start of the enclosing cmap table, and
                // OtfCmapTable.Read adds it to that start before seeking.
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }

        /// <summary>
        /// Gets or sets the subtable format.
        /// </summary>
        internal ushort Format
        {
            get
            {
                // The format stays 0 until OtfCmapTable.Read seeks to the subtable and stores the
                // number it reads there.
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        /// <summary>
        /// Gets or sets the subtable language.
        /// </summary>
        internal ushort Language
        {
            get
            {
                // The language is set only for formats 0, 2, 4 and 6. Format 12 reads its 32-bit
                // language into a local and leaves this field unchanged.
                return this.language;
            }
            set
            {
                this.language = value;
            }
        }

        /// <summary>
        /// Gets document encoding based on platform id and encoding id.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfFontEncoding Encoding
        {
            get
            {
                // The encoding is derived once in Read from the ID pair, so changing PlatformID or
                // EncodingID afterwards does not recompute it.
                return this.encoding;
            }
            set
            {
                this.encoding = value;
            }
        }

        /// <summary>
        /// Gets encoding map entries.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<int, int> EncodingMap
        {
            get
            {
                // Keys are character codes and values are glyph indexes. Format 12 can place keys
                // up to 0x10FFFF here, past the 16-bit range the other formats use.
                return this.encodingMap;
            }
            set
            {
                this.encodingMap = value;
            }
        }

        /// <summary>
        /// Reads character to glyph index mappings from stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <param name="tableLength">The table length.</param>
        /// <returns>Character to glyph index mapping table.</returns>
        internal static OtfEncodingRecordTable Read(Stream stream, int tableLength)
        {
            // Reads only the fixed record of platform, encoding and offset. Format, language and
            // the map are filled in later by OtfCmapTable.Read after it seeks to the subtable.
            long streamPosition = stream.Position;

            OtfEncodingRecordTable value = new OtfEncodingRecordTable();
            // OtfCmapTable.Read passes 0 here, so no bounds check is made for records read through
            // it.
            if (tableLength > 0)
            {
                value.IsValid = ((streamPosition + tableLength) <= stream.Length);
            }
            value.platformId = ReadUInt16(stream, ref value.isValid);
            value.encodingId = ReadUInt16(stream, ref value.isValid);
            value.offset = ReadUInt32(stream, ref value.isValid);
            // The encoding depends only on the two IDs just read, so this call must come after
            // those reads.
            value.Encoding = GetFontEncoding(value.platformId, value.encodingId);

            return value;
        }

        /// <summary>
        /// Gets font encoding based on platfprm id and encodings id.
        /// </summary>
        /// <param name="platformId">The platfornm id.</param>
        /// <param name="encodingId">The encoding id.</param>
        /// <returns>Font encoding.</returns>
        internal static PdfFontEncoding GetFontEncoding(int platformId, int encodingId)
        {
            // The checks run in order, and the first matching pair returns. Any pair not listed,
            // such as (3, 7) or (1, 1), falls through to None. On platform 3, IDs 1 and 10 both
            // give Unicode, 0 gives MicrosoftSymbol and 2 to 6 give the encodings named below,
            // while (1, 0) gives MacRoman.
            if (platformId == 2 /*ISO*/)
            {
                if (encodingId == -1)
                {
                    return PdfFontEncoding.Unicode;
                }
            }

            if (platformId == 0 /*Unicode*/)
            {
                if (encodingId == -1)
                {
                    return PdfFontEncoding.Unicode;
                }
            }

            if (platformId == 1 /*MAC*/)
            {
                if (encodingId == 0/*Roman*/)
                {
                    return PdfFontEncoding.MacRoman;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 0/*Symbol*/)
                {
                    return PdfFontEncoding.MicrosoftSymbol;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 10/*UGL :Windows NT, Windows 2000, Windows 95, Windows 98 */)
                {
                    return PdfFontEncoding.Unicode;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 1/*UGL :Windows NT, Windows 2000 */)
                {
                    return PdfFontEncoding.Unicode;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 2/*Shift-JIS :Windows NT, Windows 95, Windows 98 */)
                {
                    return PdfFontEncoding.ShiftJis;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 3/*PRC :Windows NT, Windows 95, Windows 98 */)
                {
                    return PdfFontEncoding.GB2312;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 4/*Big 5 :Windows NT, Windows 95, Windows 98 */)
                {
                    return PdfFontEncoding.Big5;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 5/*Wansung :Windows NT, Windows 95, Windows 98 */)
                {
                    return PdfFontEncoding.Wansung;
                }
            }

            if (platformId == 3 /*Microsoft*/)
            {
                if (encodingId == 6/*Johab :Windows NT, Windows 95, Windows 98 */)
                {
                    return PdfFontEncoding.Johab;
                }
            }

            return PdfFontEncoding.None;
        }
    }
}
