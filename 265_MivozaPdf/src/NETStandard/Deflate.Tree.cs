/*
 * Implements LZW coding with 9- to 12-bit codes, where 256 clears the table and 257 ends the data;
 * a RegistryFactory buffer serves as both the encoder's output and the decoder's input. Encoding
 * runs ShowToolbox, then EditXmlFile for each block of bytes, then ExtractEmulator, flushing the
 * buffer to its stream whenever it nears full. Decoding needs SortContext to run after the
 * compressed bytes are in the buffer, because it turns previousValues into a bit budget and
 * inspects the first two bytes to pick the bit order. DecodeCodes then rebuilds the string table
 * code by code. Codes are packed most significant bit first, except in the compatible mode, which
 * packs least significant bit first and widens codes one entry later.
 */
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Represents an LZW compressor.
    /// </summary>
    internal class ToolbarTable
    {
        private const short InitialCodeLength = 9;
        private const short MaxCodeLength = 12;
        private const short ClearCode = 256;
        private const short EndCode = 257;
        private const short FirstFreeCode = 258;
        private const short MaxCode = 4095;
        private const short InitialMaxCode = 511;
        /// <summary>
        /// The largest hash index, d &lt;&lt; 5 ^ prefix, is 8191, so subtracting HashSize once
        /// always brings it into range.
        /// </summary>
        private const int HashSize = 9001;
        private const int Reserve = 5;
        /// <summary>
        /// Holds 256 literals, the two control codes and entries up to 5118. Clearing 4861 entries
        /// from 258 reaches exactly the end of the table.
        /// </summary>
        private const int TableSize = 5119;
        private const int CheckInterval = 10000;
        private short codeLength;
        private short maxCode;
        private short nextEncodeCode;
        /// <summary>
        /// Bit accumulator shared by WriteCode and the two readers; bitCount counts the bits not
        /// yet consumed and stays below 8 between calls.
        /// </summary>
        private int bitBuffer;
        private int bitCount;
        private int codeMask;
        private int pendingLength;
        /// <summary>
        /// Bits of compressed input left to read. ReadCode returns EndCode once fewer than one
        /// code's width remain.
        /// </summary>
        private long remainingBits;
        private bool compatibleTable;
        /// <summary>
        /// pendingCode and pendingLength carry a table string that did not fit in the caller's
        /// output: its code, and how many of its leading bytes were already written.
        /// </summary>
        private int pendingCode;
        private int previousCode;
        private int nextDecodeCode;
        private int nextCodeLimit;
        private ToolbarTable.DecodeEntry[] decodeTable;
        private int currentPrefix;
        /// <summary>
        /// nextCheckpoint, lastRatio, bytesIn and bitsOut drive the encoder's decision to emit a
        /// clear code when compression stops improving.
        /// </summary>
        private int nextCheckpoint;
        private int lastRatio;
        private int bytesIn;
        private int bitsOut;
        private int flushThreshold;
        private ToolbarTable.HashEntry[] hashTable;
        private RegistryFactory pending;
        /// <summary>
        /// When set, ReadCode enforces the remainingBits budget; it starts out true.
        /// </summary>
        private bool limitInput = true;

        /// <summary>
        /// Creates a new instance of the <see cref="ToolbarTable"/> class.
        /// </summary>
        /// <param name="pending"></param>
        internal ToolbarTable(RegistryFactory pending, string filterName)
        {
            this.pending = pending;
        }

        /// <summary>
        /// Dropping both tables and the compatible flag makes the next reset allocate and fill them
        /// again.
        /// </summary>
        internal bool OrderSolution()
        {
            this.decodeTable = null;
            this.compatibleTable = false;
            this.hashTable = null;
            return true;
        }

        internal bool SortContext(short minCode)
        {
            return this.ResetDecoder(minCode);
        }

        internal bool ShowToolbox()
        {
            return this.ResetEncoder();
        }

        internal bool ExtractEmulator()
        {
            return this.FinishEncoder();
        }

        internal void DetachPlugin()
        {
            this.ReleaseTables();
        }

        /// <summary>
        /// Builds the fixed part of the decode table once: entries 0 to 255 become single-byte
        /// strings with no prefix. Entries 256 and 257 are zeroed, so their Length of 0 marks them
        /// as non-strings. Later calls return at once while the table exists.
        /// </summary>
        private bool InitializeDecodeTable()
        {
            if (this.decodeTable == null)
            {
                this.decodeTable = new ToolbarTable.DecodeEntry[TableSize];

                // Counts down from 255 and stops after filling entry 0, because the loop test uses
                // the value just processed.
                int entry = 255;
                int i = 0;
                do
                {
                    this.decodeTable[entry].Suffix = (byte)entry;
                    this.decodeTable[entry].FirstByte = (byte)entry;
                    this.decodeTable[entry].Length = 1;
                    this.decodeTable[entry].Prefix = -1;
                    i = entry;
                    entry = i - 1;
                }
                while (i != 0);

                System.Array.Clear(this.decodeTable, 0x0100, 2);
            }
            return true;
        }

        private bool ResetDecoder(short minCode)
        {
            if (this.decodeTable == null)
            {
                bool initialized = this.InitializeDecodeTable();
            }

            // An LSB-first stream that opens with clear code 256 in 9 bits has 0x00 as its first
            // byte and the low bit of its second byte set, while an MSB-first one starts with
            // 0x80. This test selects the compatible mode.
            if (pending.addressPosition[0] == 0x00 && (pending.addressPosition[0x01] & 0x01) != 0x00)
            {
                if (!this.compatibleTable)
                {
                    bool initialized = this.InitializeDecodeTable();
                    this.compatibleTable = true;
                }
                this.maxCode = InitialMaxCode;
            }
            else
            {
                this.maxCode = 0x01FE;
                this.compatibleTable = false;
            }

            this.codeLength = InitialCodeLength;
            this.bitCount = 0;
            this.bitBuffer = 0;
            this.pendingLength = 0;
            this.codeMask = InitialMaxCode;
            // Converts bytes to bits: e.g. 3 buffered bytes give 24 bits, enough for two 9-bit
            // codes before ReadCode reports EndCode.
            this.remainingBits = (long)pending.previousValues << 3;
            this.nextDecodeCode = FirstFreeCode;
            // Clears every dynamic entry from 258 through 5118, so stale strings from an earlier
            // stream read as Length 0.
            System.Array.Clear(this.decodeTable, this.nextDecodeCode, 4861);
            // No previous code exists yet, so until a clear code sets one, any table-building code
            // fails the prefix range check and decoding returns false.
            this.previousCode = -1;
            this.nextCodeLimit = this.codeMask - 1;
            return true;
        }

        /// <summary>
        /// Decode and DecodeCompatible differ only in the compat flag, which selects LSB-first
        /// reading, the later width change and the looser prefix-chain checks.
        /// </summary>
        private bool Decode(byte[] output, int off, int len)
        {
            return this.DecodeCodes(output, off, len, false, "LZWDecode");
        }

        private bool DecodeCompatible(byte[] output, int off, int len)
        {
            return this.DecodeCodes(output, off, len, true, "LZWDecodeCompat");
        }

        /// <summary>
        /// Fills len bytes of output starting at off and returns false on a corrupt code. Table
        /// strings are stored as prefix chains, so each one is written back to front from its last
        /// byte. If output is still unfilled when the loop stops, the result is true only when the
        /// stop came from an end code.
        /// </summary>
        private bool DecodeCodes(byte[] output, int off, int len, bool compat, string source)
        {
            int entry, length, index;

            if (this.pendingLength != 0)
            {
                entry = this.pendingCode;
                // Number of bytes of the pending string still owed to the caller.
                length = this.decodeTable[entry].Length - this.pendingLength;
                // The string is still too long, so step back to the prefix whose length is
                // pendingLength + len and write its last len bytes. E.g. a 10-byte string with 3
                // bytes already sent and len 4 steps back three times to the 7-byte prefix and
                // writes its bytes 4 to 7.
                if (length > len)
                {
                    this.pendingLength += len;
                    do
                    {
                        entry = this.decodeTable[entry].Prefix;
                    }
                    while (--length > len && entry != -1);

                    if (compat || entry != -1)
                    {
                        index = len;
                        do
                        {
                            index--;
                            output[off + index] = this.decodeTable[entry].Suffix;
                            entry = this.decodeTable[entry].Prefix;
                        }
                        while (--len != 0 && (compat || entry != -1));
                    }
                    return true;
                }

                // The rest fits: skip ahead by the remaining count and fill that gap backwards
                // from the full string's last byte.
                off += length;
                len -= length;

                index = 0;
                do
                {
                    index--;
                    output[off + index] = this.decodeTable[entry].Suffix;
                    entry = this.decodeTable[entry].Prefix;
                }
                while (--length != 0 && (compat || entry != -1));
                this.pendingLength = 0;
            }

            short code = 0;

            while (len > 0)
            {
                this.ReadCode(out code, compat);

                if (code == EndCode)
                {
                    break;
                }

                // A clear code resets the dynamic table and the code widths; repeated clear codes
                // are skipped.
                if (code == ClearCode)
                {
                    do
                    {
                        this.nextDecodeCode = FirstFreeCode;
                        System.Array.Clear(this.decodeTable, this.nextDecodeCode, 4861);
                        this.codeLength = InitialCodeLength;
                        this.codeMask = InitialMaxCode;
                        // The compatible mode switches width at 511 instead of 510, i.e. one code
                        // later.
                        this.nextCodeLimit = this.codeMask - (compat ? 0 : 1);

                        this.ReadCode(out code, compat);
                    }
                    while (code == ClearCode);

                    if (code == EndCode)
                    {
                        break;
                    }

                    // The first code after a clear must be a literal, because no prefix exists yet
                    // to build an entry from.
                    if (code > ClearCode)
                    {
                        return false;
                    }

                    output[off] = (byte)code;
                    off++;
                    len--;

                    this.previousCode = code;
                }
                else
                {
                    int current = code;

                    // Every other code adds one entry built from the previous code; an index
                    // outside the table means the data is corrupt or too long.
                    if (this.nextDecodeCode < 0 || this.nextDecodeCode >= TableSize)
                    {
                        return false;
                    }

                    this.decodeTable[this.nextDecodeCode].Prefix = this.previousCode;

                    if (this.decodeTable[this.nextDecodeCode].Prefix < 0 || this.decodeTable[this.nextDecodeCode].Prefix >= TableSize)
                    {
                        return false;
                    }

                    this.decodeTable[this.nextDecodeCode].FirstByte = this.decodeTable[this.decodeTable[this.nextDecodeCode].Prefix].FirstByte;
                    this.decodeTable[this.nextDecodeCode].Length = (short)(this.decodeTable[this.decodeTable[this.nextDecodeCode].Prefix].Length + 1);
                    // When code is the very entry being defined, i.e. the encoder used a code it
                    // had just created, its last byte equals its own first byte, which comes from
                    // the prefix.
                    this.decodeTable[this.nextDecodeCode].Suffix = current < this.nextDecodeCode ? this.decodeTable[current].FirstByte : this.decodeTable[this.nextDecodeCode].FirstByte;

                    this.nextDecodeCode++;

                    // Widens codes once the table passes the limit. E.g. in the non-compatible
                    // mode, reaching 511 moves to 10 bits with mask 1023 and limit 1022. The width
                    // stops at 12 bits, while entries may keep growing up to the table's end.
                    if (this.nextDecodeCode > this.nextCodeLimit)
                    {
                        this.codeLength++;
                        if (this.codeLength > MaxCodeLength)
                        {
                            this.codeLength = MaxCodeLength;
                        }

                        this.codeMask = GetCodeMask(this.codeLength);
                        this.nextCodeLimit = this.codeMask - (compat ? 0 : 1);
                    }

                    this.previousCode = code;

                    // Codes reaching this point are 258 or higher and name table strings. An entry
                    // with Length 0 was never defined, so the data is corrupt.
                    if (code >= ClearCode)
                    {
                        int start = off;

                        if (this.decodeTable[current].Length == 0)
                        {
                            return false;
                        }

                        if (compat)
                        {
                            // The string is too long for the remaining output: remember the code,
                            // write the first len bytes from the prefix of that length, and stop.
                            // pendingLength lets the next call resume from there.
                            if (this.decodeTable[current].Length > len)
                            {
                                this.pendingCode = code;

                                do
                                {
                                    current = this.decodeTable[current].Prefix;
                                }
                                while (this.decodeTable[current].Length > len);

                                this.pendingLength = len;
                                index = len;
                                do
                                {
                                    index--;
                                    output[off + index] = this.decodeTable[current].Suffix;
                                    current = this.decodeTable[current].Prefix;
                                }
                                while (--len != 0);

                                break;
                            }

                            // The string fits: advance past it, then fill it backwards down to
                            // where it started.
                            off += this.decodeTable[current].Length;
                            len -= this.decodeTable[current].Length;

                            index = off;

                            do
                            {
                                --index;

                                output[index] = this.decodeTable[current].Suffix;

                                current = this.decodeTable[current].Prefix;

                                if (current == -1)
                                {
                                    break;
                                }
                            }
                            while (index > start);
                        }
                        else
                        {
                            // Same truncation as in the compatible branch, but every prefix step
                            // is checked against the chain's -1 end.
                            if (this.decodeTable[current].Length > len)
                            {
                                this.pendingCode = code;

                                do
                                {
                                    current = this.decodeTable[current].Prefix;
                                }
                                while (current != -1 && this.decodeTable[current].Length > len);

                                if (current == -1)
                                {
                                    break;
                                }

                                this.pendingLength = len;
                                index = len;
                                do
                                {
                                    index--;

                                    output[off + index] = this.decodeTable[current].Suffix;

                                    current = this.decodeTable[current].Prefix;
                                }
                                while (--len != 0 && current != -1);

                                if (current == -1)
                                {
                                    break;
                                }

                                this.OnOutputTruncated();

                                break;
                            }
                            else
                            {
                                // Writes the string back to front into exactly its recorded
                                // length. A chain longer than Length leaves current not equal to
                                // -1 and stops decoding.
                                int entryLength = this.decodeTable[current].Length;

                                int position = entryLength;
                                int value;
                                do
                                {
                                    --position;

                                    value = this.decodeTable[current].Suffix;

                                    current = this.decodeTable[current].Prefix;

                                    output[off + position] = (byte)value;
                                }
                                while (current != -1 && position > 0);

                                if (current != -1)
                                {
                                    this.OnOutputTruncated();

                                    break;
                                }

                                off += entryLength;

                                len -= entryLength;
                            }
                        }
                    }
                    else
                    {
                        // Codes below 256 are themselves the output bytes.
                        output[off] = (byte)code;
                        off++;
                        len--;
                    }
                }
            }

            if (len > 0)
            {
                return code == EndCode;
            }

            return true;
        }

        /// <summary>
        /// The new table's Keys are all 0; ResetEncoder then sets them to -1, the value that
        /// probing treats as empty.
        /// </summary>
        internal bool HidePackage()
        {
            this.hashTable = new ToolbarTable.HashEntry[HashSize];
            return true;
        }

        /// <summary>
        /// Starts a new encoded stream with 9-bit codes, next free code 258, fresh ratio statistics
        /// and an empty hash table. The next EditXmlFile call then writes the clear code.
        /// </summary>
        private bool ResetEncoder()
        {
            if (this.hashTable == null)
            {
                bool created = this.HidePackage();
            }

            this.codeLength = InitialCodeLength;
            this.maxCode = InitialMaxCode;
            this.nextEncodeCode = FirstFreeCode;
            this.bitCount = 0;
            this.bitBuffer = 0;

            this.nextCheckpoint = CheckInterval;
            this.lastRatio = 0;
            this.bytesIn = 0;
            this.bitsOut = 0;

            // With the 65536-byte buffer this is 65531. One step after the check writes at most
            // two codes of at most two bytes each, so the cursor stays inside the buffer.
            this.flushThreshold = this.pending.activeWrapper - 1 - 4;
            this.ClearHashTable();
            this.currentPrefix = -1;
            return true;
        }

        /// <summary>
        /// Writes the final match and the end code, pads the last partial byte and flushes
        /// everything. Bytes already buffered are flushed first, which empties the buffer before
        /// these last codes go in.
        /// </summary>
        private bool FinishEncoder()
        {
            if (this.pending.activeSyncObject > 0)
            {
                this.pending.previousValues = this.pending.activeSyncObject;
                bool flushed = this.pending.FlushPending();
                this.pending.activeSyncObject = 0;
            }
            if (this.currentPrefix != -1)
            {
                this.WriteCode(this.currentPrefix);
                this.currentPrefix = -1;
                // Counts an entry for the final code just as the decoder does on reading it, so
                // the end code is written at the width the decoder will expect.
                this.nextEncodeCode++;
                if (this.nextEncodeCode > this.maxCode)
                {
                    this.codeLength++;
                    this.maxCode = (short)GetCodeMask(this.codeLength);
                }
            }
            this.WriteCode(EndCode);

            if (this.bitCount > 0)
            {
                // Left-aligns the leftover bits in one last byte with zeros below them, e.g. the 3
                // bits 101 become 0xA0.
                this.pending.addressPosition[this.pending.activeSyncObject] = (byte)(this.bitBuffer << 8 - this.bitCount);
                this.pending.activeSyncObject++;
            }
            this.pending.previousValues = this.pending.activeSyncObject;
            return this.pending.FlushPending();
        }

        /// <summary>
        /// Encodes len bytes of input from index pageNo, carrying the longest matched string across
        /// calls in currentPrefix. A code is written only when a byte breaks the match, and the
        /// last match stays unwritten until more input arrives or FinishEncoder runs.
        /// </summary>
        internal bool EditXmlFile(byte[] input, int pageNo, int len)
        {
            if (this.currentPrefix == -1 && len > 0)
            {
                this.WriteCode(ClearCode);
                this.currentPrefix = input[pageNo];
                pageNo++;
                len--;
                this.bytesIn++;
            }

            while (len > 0)
            {
                int d = input[pageNo];
                pageNo++;
                len--;
                this.bytesIn++;

                // fc identifies a prefix-plus-byte pair uniquely because codes stay below 4096.
                // E.g. prefix 66 with byte 65 gives 65 * 4096 + 66 = 266306, which hashes to 2080
                // ^ 66 = 2146.
                int fc = (d << 12) + this.currentPrefix;
                int index = d << 5 ^ this.currentPrefix;
                if (index >= HashSize)
                {
                    index -= HashSize;
                }

                if (this.hashTable[index].Key == fc)
                {
                    this.currentPrefix = this.hashTable[index].Code;
                }
                else
                {
                    bool found = false;
                    // On a collision, probe backwards by HashSize - index with wraparound (a step
                    // of 1 from slot 0) until the key or an empty slot turns up. If the key is
                    // absent, index then points at the free slot used below.
                    if (this.hashTable[index].Key >= 0)
                    {
                        int step = HashSize - index;
                        if (index == 0)
                        {
                            step = 1;
                        }

                        do
                        {
                            index -= step;
                            if (index < 0)
                            {
                                index += HashSize;
                            }

                            if (this.hashTable[index].Key == fc)
                            {
                                this.currentPrefix = this.hashTable[index].Code;
                                found = true;
                                break;
                            }
                        }
                        while (this.hashTable[index].Key >= 0);
                    }

                    if (!found)
                    {
                        // output codes
                        if (this.pending.activeSyncObject > this.flushThreshold)
                        {
                            this.pending.previousValues = this.pending.activeSyncObject;
                            this.pending.FlushPending();
                            this.pending.activeSyncObject = 0;
                        }

                        this.WriteCode(this.currentPrefix);

                        // The unmatched byte starts the next string, while the matched string plus
                        // that byte gets the next free code.
                        this.currentPrefix = d;

                        this.hashTable[index].Code = this.nextEncodeCode;
                        this.nextEncodeCode++;
                        this.hashTable[index].Key = fc;

                        // At 4094 the table counts as full: the clear code goes out at the current
                        // 12-bit width, then the width restarts at 9 bits and the next free code
                        // at 258.
                        if (this.nextEncodeCode == 4094)
                        {
                            // table is full, just write clear
                            this.ClearHashTable();
                            this.lastRatio = 0;
                            this.bytesIn = 0;
                            this.bitsOut = 0;
                            this.nextEncodeCode = FirstFreeCode;
                            this.WriteCode(ClearCode);
                            this.codeLength = InitialCodeLength;
                            this.maxCode = InitialMaxCode;
                        }
                        else if (this.nextEncodeCode > this.maxCode)
                        {
                            this.codeLength++;
                            this.maxCode = (short)GetCodeMask(this.codeLength);
                        }
                        else if (this.bytesIn >= this.nextCheckpoint)
                        {
                            this.nextCheckpoint = this.bytesIn + CheckInterval;

                            int ratio;

                            // Above 0x7FFFFF bytes, shifting bytesIn left by 8 could overflow an
                            // int, so bitsOut is divided by 256 instead. A quotient of 0 counts as
                            // the best possible ratio.
                            if (this.bytesIn > 0x7FFFFF)
                            {
                                ratio = this.bitsOut >> 8;
                                ratio = ratio == 0 ? 0x7FFFFFFF : this.bytesIn / ratio;
                            }
                            else
                            {
                                ratio = (this.bytesIn << 8) / this.bitsOut;
                            }

                            if (ratio <= this.lastRatio)
                            {
                                this.ClearHashTable();
                                this.lastRatio = 0;
                                this.bytesIn = 0;
                                this.bitsOut = 0;
                                this.nextEncodeCode = FirstFreeCode;
                                this.WriteCode(ClearCode);
                                this.codeLength = InitialCodeLength;
                                this.maxCode = InitialMaxCode;
                            }
                            else
                            {
                                this.lastRatio = ratio;
                            }
                        }
                    }
                }
            }

            return true;
        }

        private void ReleaseTables()
        {
            this.decodeTable = null;
            this.hashTable = null;
        }

        /// <summary>
        /// Largest value that fits in c bits, e.g. 10 gives 1023.
        /// </summary>
        private static int GetCodeMask(int c)
        {
            return (1 << c) - 1;
        }

        /// <summary>
        /// Appends a code most significant bit first and emits whole bytes. Because bitCount is
        /// below 8 on entry and codes have at most 12 bits, each call emits one or two bytes. E.g.
        /// clear code 256 at 9 bits from an empty accumulator emits 0x80 and keeps one 0 bit.
        /// </summary>
        private void WriteCode(int code)
        {
            this.bitBuffer = (this.bitBuffer << this.codeLength) | code;
            this.bitCount += this.codeLength;

            this.pending.addressPosition[this.pending.activeSyncObject] = (byte)(this.bitBuffer >> this.bitCount - 8);
            this.pending.activeSyncObject++;
            this.bitCount -= 8;

            if (this.bitCount >= 8)
            {
                this.pending.addressPosition[this.pending.activeSyncObject] = (byte)(this.bitBuffer >> this.bitCount - 8);
                this.pending.activeSyncObject++;
                this.bitCount -= 8;
            }

            // Feeds the ratio check in EditXmlFile.
            this.bitsOut += this.codeLength;
        }

        /// <summary>
        /// Clear the content of the hash section.
        /// </summary>
        private void ClearHashTable()
        {
            // Marks all 9001 keys empty, eight per pass going down from index 9000. The 1125
            // passes cover indexes 1 to 9000 and leave i at -7, so the tail loop runs once, for
            // index 0.
            int hs = 9000;

            int i = 8993;
            // Write clear hash table
            do
            {
                i -= 8;
                this.hashTable[hs - 7].Key = -1;
                this.hashTable[hs - 6].Key = -1;
                this.hashTable[hs - 5].Key = -1;
                this.hashTable[hs - 4].Key = -1;
                this.hashTable[hs - 3].Key = -1;
                this.hashTable[hs - 2].Key = -1;
                this.hashTable[hs - 1].Key = -1;
                this.hashTable[hs].Key = -1;
                hs -= 8;
            }
            while (i >= 0);

            i += 8;
            while (i > 0)
            {
                this.hashTable[hs].Key = -1;
                i--;
                hs--;
            }
        }

        /// <summary>
        /// With limitInput set, returns EndCode without touching the buffer once fewer bits remain
        /// than the current width, so decoding ends at the end of the buffered data. Each code read
        /// lowers the budget by the width.
        /// </summary>
        private void ReadCode(out short code, bool compat)
        {
            if (this.limitInput)
            {
                if (this.remainingBits < this.codeLength)
                {
                    code = EndCode;
                    return;
                }
                else if (compat)
                {
                    this.ReadCodeLsb(out code);
                }
                else
                {
                    this.ReadCodeMsb(out code);
                }

                this.remainingBits -= this.codeLength;
                return;
            }

            if (compat)
            {
                this.ReadCodeLsb(out code);
                return;
            }

            this.ReadCodeMsb(out code);
        }

        /// <summary>
        /// Takes the top codeLength bits of the accumulator. Because bitCount is below 8 on entry
        /// and widths are at least 9, one byte is always read, plus a second when still short. E.g.
        /// width 9 from empty reads two bytes, returns the top 9 of the 16 bits and keeps 7.
        /// </summary>
        private void ReadCodeMsb(out short code)
        {
            // input 9,10,12
            this.bitBuffer = (this.bitBuffer << 8) | this.pending.addressPosition[this.pending.activeSyncObject];
            this.pending.activeSyncObject++;
            this.bitCount += 8;

            if (this.bitCount < this.codeLength)
            {
                this.bitBuffer = (this.bitBuffer << 8) | this.pending.addressPosition[this.pending.activeSyncObject];
                this.pending.activeSyncObject++;
                this.bitCount += 8;
            }

            code = (short)(this.bitBuffer >> this.bitCount - this.codeLength & this.codeMask);
            this.bitCount -= this.codeLength;
        }

        /// <summary>
        /// Mirrors ReadCodeMsb for LSB-first data: new bytes go above the bits already held, the
        /// code is the low codeLength bits, and those bits are then shifted out.
        /// </summary>
        private void ReadCodeLsb(out short code)
        {
            // input 9,10,12
            this.bitBuffer = this.bitBuffer | (this.pending.addressPosition[this.pending.activeSyncObject]) << this.bitCount;
            this.pending.activeSyncObject++;
            this.bitCount += 8;

            if (this.bitCount < this.codeLength)
            {
                this.bitBuffer = this.bitBuffer | (this.pending.addressPosition[this.pending.activeSyncObject]) << this.bitCount;
                this.pending.activeSyncObject++;
                this.bitCount += 8;
            }

            code = (short)(this.bitBuffer & this.codeMask);
            this.bitBuffer >>= this.codeLength;
            this.bitCount -= this.codeLength;
        }

        private void OnOutputTruncated()
        {
        }

        /// <summary>
        /// A string is stored as a prefix code plus its last byte. Length and FirstByte are cached
        /// so that output can be placed and new entries built without walking the chain; Prefix is
        /// -1 for the 256 literals.
        /// </summary>
        private struct DecodeEntry
        {
            internal int Prefix;
            internal short Length;
            internal byte Suffix;
            internal byte FirstByte;
        }

        /// <summary>
        /// Key is byte * 4096 + prefix code, or -1 when the slot is empty; Code is the code
        /// assigned to that string.
        /// </summary>
        private struct HashEntry
        {
            internal int Key;
            internal short Code;
        }
    }
}
