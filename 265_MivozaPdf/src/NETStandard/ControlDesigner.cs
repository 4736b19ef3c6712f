/*
 * Implements LZW compression and decompression with 9- to 12-bit codes, where 256 is the clear
 * code and 257 the end code, over the byte buffer of a shared SymbolTree. Decoding starts with
 * AddSymbol, which sizes the input from userDataCollection. DecodeCore then fills a caller buffer,
 * and when a string does not fit it keeps pendingCode and pendingOffset so the next call can
 * resume it. Encoding runs ClearMenu, then FreeFunction for each chunk, then InsertMemory, packing
 * codes into captionHandle at filterSet and calling GenerateAction to flush when the buffer nears
 * full. CheckNetwork drops both tables, and the next start rebuilds them.
 */
using System;
namespace Mivoza.Pdf.NetStandard
{
    internal class ControlDesigner
    {
        /// <summary>
        /// While true, ReadCode stops at the input length counted in remainingBits instead of
        /// reading past it.
        /// </summary>
        private bool limitInput = true;
        private const short MinCodeLength = 9;
        private const short MaxCodeLength = 12;
        private const short ClearCode = 256;
        private const short EndCode = 257;
        private const short FirstCode = 258;
        private const short MaxCode = 4095;
        private const short FirstCodeMask = 511;
        private const int HashSize = 9001;
        private const int HashShift = 5;
        /// <summary>
        /// Covers every 12-bit code with room to spare; each reset clears 4861 entries from 258,
        /// which ends exactly at 5119.
        /// </summary>
        private const int DecodeTableSize = 5119;
        /// <summary>
        /// Input bytes between compression-ratio checks in FreeFunction.
        /// </summary>
        private const int CheckInterval = 10000;
        private short codeLength;
        private short maxCode;
        private short nextCode;
        private int bitBuffer;
        private int bitCount;
        private int codeMask;
        /// <summary>
        /// Bytes of the pendingCode string already delivered; zero means no string is cut off.
        /// </summary>
        private int pendingOffset;
        /// <summary>
        /// Input bits not yet read; ReadCode reports the end code once fewer than codeLength
        /// remain.
        /// </summary>
        private long remainingBits;
        private bool legacyHeader;
        private int pendingCode;
        private int previousCode;
        private int tableSize;
        /// <summary>
        /// Table size at which the decoder widens its codes: the mask less one by default, the mask
        /// itself in compat mode.
        /// </summary>
        private int codeLimit;
        private DecodeEntry[] decodeTable;
        private int currentPrefix;
        /// <summary>
        /// Ratio-check state for the encoder: the input count that triggers the next check, the
        /// last ratio seen, and the bytes in and bits out since the last reset.
        /// </summary>
        private int nextCheck;
        private int lastRatio;
        private int bytesIn;
        private int bitsOut;
        /// <summary>
        /// Fill level of captionHandle above which FreeFunction flushes before writing a code.
        /// </summary>
        private int outputLimit;
        private HashEntry[] hashTable;
        private SymbolTree data;
        internal ControlDesigner (SymbolTree data, string filterName)
        {
            this.data = data;
        }
        /// <summary>
        /// Drops both tables and the legacy-header mark, so the next AddSymbol or ClearMenu
        /// allocates fresh ones.
        /// </summary>
        internal bool BuildView ()
        {
            decodeTable = null;
            legacyHeader = false;
            hashTable = null;
            return true;
        }
        internal bool AddSymbol (short flags)
        {
            return BeginDecode (flags);
        }
        internal bool ClearMenu ()
        {
            return BeginEncode ();
        }
        internal bool InsertMemory ()
        {
            return EndEncode ();
        }
        internal void CheckNetwork ()
        {
            Release ();
        }
        /// <summary>
        /// Builds the table only when it is missing. Codes 0 to 255 become one-byte strings with no
        /// prefix, and 256 and 257 are zeroed so that their length of 0 marks them as holding no
        /// string.
        /// </summary>
        private bool InitDecodeTable ()
        {
            if (decodeTable == null) {
                decodeTable = new DecodeEntry [DecodeTableSize];
                for (int index = 255; index >= 0; index--) {
                    decodeTable [index].suffix = (byte)index;
                    decodeTable [index].first = (byte)index;
                    decodeTable [index].length = 1;
                    decodeTable [index].prefix = -1;
                }
                Array.Clear (decodeTable, 256, 2);
            }
            return true;
        }
        /// <summary>
        /// Resets the decoder for a new stream whose compressed bytes are in captionHandle and
        /// whose count is in userDataCollection; for example, 100 bytes give 800 bits to read.
        /// </summary>
        private bool BeginDecode (short flags)
        {
            if (decodeTable == null) {
                InitDecodeTable ();
            }
            // A zero first byte combined with the low bit of the second byte marks the legacy
            // header, which sets maxCode to 511 instead of 510.
            if (data.captionHandle [0] == 0 && (data.captionHandle [1] & 1) != 0) {
                if (!legacyHeader) {
                    InitDecodeTable ();
                    legacyHeader = true;
                }
                maxCode = 511;
            }
            else {
                maxCode = 510;
                legacyHeader = false;
            }
            codeLength = 9;
            bitCount = 0;
            bitBuffer = 0;
            pendingOffset = 0;
            codeMask = 511;
            remainingBits = (long)data.userDataCollection << 3;
            tableSize = 258;
            // Clears entries 258 through 5118 so that no code left over from an earlier stream
            // still looks defined.
            Array.Clear (decodeTable, tableSize, 4861);
            previousCode = -1;
            // Codes widen to 10 bits once the table reaches 511 entries, one before the 9-bit
            // limit.
            codeLimit = codeMask - 1;
            return true;
        }
        private bool Decode (byte[] buffer, int offset, int count)
        {
            return DecodeCore (buffer, offset, count, false, "LZWDecode");
        }
        private bool DecodeCompat (byte[] buffer, int offset, int count)
        {
            return DecodeCore (buffer, offset, count, true, "LZWDecodeCompat");
        }
        /// <summary>
        /// Writes decoded bytes into buffer[offset, offset + count) and returns false on bad
        /// arguments or corrupt codes. Strings are stored backwards as prefix chains, so each one
        /// is written from its last byte toward its first. A string longer than the space left is
        /// cut, and pendingCode and pendingOffset record it for the next call.
        /// </summary>
        private bool DecodeCore (byte[] buffer, int offset, int count, bool compat, string filterName)
        {
            int code, remaining, position;
            // The check is written as a subtraction so that offset + count cannot overflow.
            if (buffer == null || offset < 0 || count < 0 || offset > buffer.Length - count) {
                return false;
            }
            if (count == 0) {
                return true;
            }
            // Resumes a string cut off by the previous call; remaining is the number of its bytes
            // still owed.
            if (pendingOffset != 0) {
                code = pendingCode;
                remaining = decodeTable [code].length - pendingOffset;
                // The rest still does not fit, so the string's tail is skipped and the next count
                // bytes are written. For example, with length 10, 4 bytes already given and count
                // 3, the code walks back 3 links and writes string bytes 4 to 6.
                if (remaining > count) {
                    pendingOffset += count;
                    do {
                        code = decodeTable [code].prefix;
                        remaining--;
                    } while (remaining > count && code != -1);
                    if (compat || code != -1) {
                        position = count;
                        do {
                            position--;
                            buffer [offset + position] = decodeTable [code].suffix;
                            code = decodeTable [code].prefix;
                            count--;
                        } while (count != 0 && (compat || code != -1));
                    }
                    return true;
                }
                // Otherwise the rest fits: the code advances past it first, then fills backwards
                // from just before the new offset.
                offset += remaining;
                count -= remaining;
                position = 0;
                do {
                    position--;
                    buffer [offset + position] = decodeTable [code].suffix;
                    code = decodeTable [code].prefix;
                    remaining--;
                } while (remaining != 0 && (compat || code != -1));
                pendingOffset = 0;
            }
            short symbol = 0;
            while (count > 0) {
                ReadCode (out symbol, compat);
                if (symbol == 257) {
                    break;
                }
                // After a clear, the table and code width restart and any run of clear codes is
                // skipped. The first real code must then be a literal byte, so anything above 256
                // is corrupt.
                if (symbol == 256) {
                    do {
                        tableSize = 258;
                        Array.Clear (decodeTable, tableSize, 4861);
                        codeLength = 9;
                        codeMask = 511;
                        codeLimit = codeMask - (compat ? 0 : 1);
                        ReadCode (out symbol, compat);
                    } while (symbol == 256);
                    if (symbol == 257) {
                        break;
                    }
                    if (symbol > 256) {
                        return false;
                    }
                    buffer [offset] = (byte)symbol;
                    offset++;
                    count--;
                    previousCode = symbol;
                }
                else {
                    // Every code other than clear or end adds one entry: the previous string plus
                    // the first byte of this code's string.
                    int entry = symbol;
                    if (tableSize < 0 || tableSize >= DecodeTableSize) {
                        return false;
                    }
                    decodeTable [tableSize].prefix = previousCode;
                    if (decodeTable [tableSize].prefix < 0 || decodeTable [tableSize].prefix >= DecodeTableSize) {
                        return false;
                    }
                    decodeTable [tableSize].first = decodeTable [decodeTable [tableSize].prefix].first;
                    decodeTable [tableSize].length = (short)(decodeTable [decodeTable [tableSize].prefix].length + 1);
                    // When the code is the entry being made right now, its first byte is the
                    // previous string's first byte; for example, after "A" the code tableSize
                    // decodes to "AA".
                    decodeTable [tableSize].suffix = ((entry < tableSize) ? decodeTable [entry].first : decodeTable [tableSize].first);
                    tableSize++;
                    // For example, with 9-bit codes the limit is 510, so making entry 510 brings
                    // tableSize to 511 and the width to 10 bits with a limit of 1022 (1023 in
                    // compat mode). The width never goes past 12.
                    if (tableSize > codeLimit) {
                        codeLength++;
                        if (codeLength > 12) {
                            codeLength = 12;
                        }
                        codeMask = MaskFor (codeLength);
                        codeLimit = codeMask - (compat ? 0 : 1);
                    }
                    previousCode = symbol;
                    if (symbol >= 256) {
                        int start = offset;
                        // Length 0 means code 256, 257 or an entry not yet defined, none of which
                        // can be expanded.
                        if (decodeTable [entry].length == 0) {
                            return false;
                        }
                        if (compat) {
                            // The string is too long for the space left. The code walks back until
                            // the prefix is exactly count bytes long, writes those first count
                            // bytes, and marks the rest as pending.
                            if (decodeTable [entry].length > count) {
                                pendingCode = symbol;
                                do {
                                    entry = decodeTable [entry].prefix;
                                }
                                while (decodeTable [entry].length > count);
                                pendingOffset = count;
                                int index = count;
                                do {
                                    index--;
                                    buffer [offset + index] = decodeTable [entry].suffix;
                                    entry = decodeTable [entry].prefix;
                                    count--;
                                } while (count != 0);
                                break;
                            }
                            // The whole string fits: the code advances first, then writes
                            // backwards until it reaches the start or the chain ends.
                            offset += decodeTable [entry].length;
                            count -= decodeTable [entry].length;
                            int write = offset;
                            do {
                                write--;
                                buffer [write] = decodeTable [entry].suffix;
                                entry = decodeTable [entry].prefix;
                                if (entry == -1) {
                                    break;
                                }
                            }
                            while (write > start);
                        }
                        else {
                            // The same cut as in compat mode, but it also stops if the prefix
                            // chain ends early.
                            if (decodeTable [entry].length > count) {
                                pendingCode = symbol;
                                do {
                                    entry = decodeTable [entry].prefix;
                                }
                                while (entry != -1 && decodeTable [entry].length > count);
                                if (entry == -1) {
                                    break;
                                }
                                pendingOffset = count;
                                int index = count;
                                do {
                                    index--;
                                    buffer [offset + index] = decodeTable [entry].suffix;
                                    entry = decodeTable [entry].prefix;
                                    count--;
                                } while (count != 0 && entry != -1);
                                if (entry == -1) {
                                    break;
                                }
                                OnTruncated ();
                                break;
                            }
                            int length = decodeTable [entry].length;
                            int fill = length;
                            do {
                                fill--;
                                int value = decodeTable [entry].suffix;
                                entry = decodeTable [entry].prefix;
                                buffer [offset + fill] = (byte)value;
                            }
                            while (entry != -1 && fill > 0);
                            if (entry != -1) {
                                OnTruncated ();
                                break;
                            }
                            offset += length;
                            count -= length;
                        }
                    }
                    else {
                        buffer [offset] = (byte)symbol;
                        offset++;
                        count--;
                    }
                }
            }
            // A short fill counts as success only when the end code stopped it; ReadCode also
            // returns that code when the input runs out.
            if (count > 0) {
                if (symbol == 257) {
                    return true;
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Allocates the encoder's open-addressed table; BeginEncode then marks every slot empty.
        /// </summary>
        internal bool PublishView ()
        {
            hashTable = new HashEntry [HashSize];
            return true;
        }
        private bool BeginEncode ()
        {
            if (hashTable == null) {
                PublishView ();
            }
            codeLength = 9;
            maxCode = 511;
            nextCode = 258;
            bitCount = 0;
            bitBuffer = 0;
            nextCheck = CheckInterval;
            lastRatio = 0;
            bytesIn = 0;
            bitsOut = 0;
            // The flush threshold sits five bytes below the buffer end (65531 for SymbolTree's
            // 65536-byte buffer), which leaves room for codes written after the check.
            outputLimit = data.lastColor - 1 - 4;
            ClearHashTable ();
            // A value of -1 means no string has started, so the first input byte emits a clear
            // code.
            currentPrefix = -1;
            return true;
        }
        /// <summary>
        /// Flushes the bytes already buffered, then emits the open string and the end code and pads
        /// the last partial byte. The tail is left counted in userDataCollection for the caller to
        /// write.
        /// </summary>
        private bool EndEncode ()
        {
            if (data.filterSet > 0) {
                data.userDataCollection = data.filterSet;
                data.GenerateAction ();
                data.filterSet = 0;
            }
            if (currentPrefix != -1) {
                WriteCode (currentPrefix);
                currentPrefix = -1;
            }
            WriteCode (257);
            if (bitCount > 0) {
                // The remaining bits go to the top of the byte with zeros below; for example, 3
                // bits are shifted left by 5.
                data.captionHandle [data.filterSet] = (byte)(bitBuffer << 8 - bitCount);
                data.filterSet++;
            }
            data.userDataCollection = data.filterSet;
            return true;
        }
        /// <summary>
        /// Encodes count bytes while keeping the code of the longest matched string in
        /// currentPrefix across calls. A code is written only when a byte extends no string already
        /// known.
        /// </summary>
        internal bool FreeFunction (byte[] buffer, int offset, int count)
        {
            if (currentPrefix == -1 && count > 0) {
                WriteCode (256);
                currentPrefix = buffer [offset];
                offset++;
                count--;
                bytesIn++;
            }
            while (count > 0) {
                int value = buffer [offset];
                offset++;
                count--;
                bytesIn++;
                // key packs the byte and the prefix code without collisions because codes stay
                // below 4096; slot hashes the same pair.
                int key = (value << 12) + currentPrefix;
                int slot = (value << 5) ^ currentPrefix;
                if (slot >= HashSize) {
                    slot -= HashSize;
                }
                if (hashTable [slot].key == key) {
                    currentPrefix = hashTable [slot].code;
                }
                else {
                    bool found = false;
                    if (hashTable [slot].key >= 0) {
                        // On a collision the search steps back by HashSize - slot and wraps.
                        // Starting at slot 100, it visits 200, then 300, and so on until it finds
                        // the key or an empty slot.
                        int step = HashSize - slot;
                        if (slot == 0) {
                            step = 1;
                        }
                        do {
                            slot -= step;
                            if (slot < 0) {
                                slot += HashSize;
                            }
                            if (hashTable [slot].key == key) {
                                currentPrefix = hashTable [slot].code;
                                found = true;
                                break;
                            }
                        }
                        while (hashTable [slot].key >= 0);
                    }
                    if (!found) {
                        // The flush happens before writing so that the codes below cannot run past
                        // the buffer.
                        if (data.filterSet > outputLimit) {
                            data.userDataCollection = data.filterSet;
                            data.GenerateAction ();
                            data.filterSet = 0;
                        }
                        WriteCode (currentPrefix);
                        currentPrefix = value;
                        hashTable [slot].code = nextCode;
                        nextCode++;
                        hashTable [slot].key = key;
                        // When the table is full, the encoder emits a clear code at the current
                        // width, then restarts at 9 bits with code 258, just as the decoder does
                        // when it reads 256.
                        if (nextCode == 4094) {
                            ClearHashTable ();
                            lastRatio = 0;
                            bytesIn = 0;
                            bitsOut = 0;
                            nextCode = 258;
                            WriteCode (256);
                            codeLength = 9;
                            maxCode = 511;
                        }
                        else if (nextCode > maxCode) {
                            codeLength++;
                            maxCode = (short)MaskFor (codeLength);
                        }
                        else if (bytesIn >= nextCheck) {
                            nextCheck = bytesIn + CheckInterval;
                            int ratio;
                            // Above 8388607 bytes, bytesIn << 8 would exceed the int range, so
                            // bitsOut is divided by 256 instead.
                            if (bytesIn > 8388607) {
                                ratio = bitsOut >> 8;
                                ratio = ((ratio == 0) ? int.MaxValue : (bytesIn / ratio));
                            }
                            else {
                                ratio = (bytesIn << 8) / bitsOut;
                            }
                            if (ratio <= lastRatio) {
                                ClearHashTable ();
                                lastRatio = 0;
                                bytesIn = 0;
                                bitsOut = 0;
                                nextCode = 258;
                                WriteCode (256);
                                codeLength = 9;
                                maxCode = 511;
                            }
                            else {
                                lastRatio = ratio;
                            }
                        }
                    }
                }
            }
            return true;
        }
        private void Release ()
        {
            decodeTable = null;
            hashTable = null;
        }
        private static int MaskFor (int length)
        {
            return (1 << length) - 1;
        }
        /// <summary>
        /// Packs the code most significant bit first. At least one byte always goes out, because
        /// fewer than 8 carried bits plus a 9- to 12-bit code reach 8, and a second byte goes out
        /// when 8 or more bits remain; for example, 7 carried bits plus a 9-bit code make 16,
        /// giving two bytes with 0 bits left.
        /// </summary>
        private void WriteCode (int code)
        {
            bitBuffer = (bitBuffer << codeLength) | code;
            bitCount += codeLength;
            data.captionHandle [data.filterSet] = (byte)(bitBuffer >> bitCount - 8);
            data.filterSet++;
            bitCount -= 8;
            if (bitCount >= 8) {
                data.captionHandle [data.filterSet] = (byte)(bitBuffer >> bitCount - 8);
                data.filterSet++;
                bitCount -= 8;
            }
            bitsOut += codeLength;
        }
        /// <summary>
        /// A key of -1 marks an empty slot; real keys are never negative.
        /// </summary>
        private void ClearHashTable ()
        {
            for (int index = 0; index < HashSize; index++) {
                hashTable [index].key = -1;
            }
        }
        private void ReadCode (out short code, bool compat)
        {
            if (limitInput) {
                if (remainingBits < codeLength) {
                    code = 257;
                    return;
                }
                if (compat) {
                    ReadCodeLsb (out code);
                }
                else {
                    ReadCodeMsb (out code);
                }
                remainingBits -= codeLength;
            }
            else if (compat) {
                ReadCodeLsb (out code);
            }
            else {
                ReadCodeMsb (out code);
            }
        }
        /// <summary>
        /// Takes the code from the top of the buffered bits. At most two bytes are needed because
        /// fewer than 8 bits carry over; with 0 carried bits and width 9, it reads two bytes,
        /// returns bits 15 to 7 and keeps 7 bits.
        /// </summary>
        private void ReadCodeMsb (out short code)
        {
            bitBuffer = (bitBuffer << 8) | data.captionHandle [data.filterSet];
            data.filterSet++;
            bitCount += 8;
            if (bitCount < codeLength) {
                bitBuffer = (bitBuffer << 8) | data.captionHandle [data.filterSet];
                data.filterSet++;
                bitCount += 8;
            }
            code = (short)((bitBuffer >> (bitCount - codeLength)) & codeMask);
            bitCount -= codeLength;
        }
        /// <summary>
        /// Least significant bit first, used in compat mode: new bytes go above the carried bits,
        /// and the code comes off the bottom.
        /// </summary>
        private void ReadCodeLsb (out short code)
        {
            bitBuffer |= data.captionHandle [data.filterSet] << bitCount;
            data.filterSet++;
            bitCount += 8;
            if (bitCount < codeLength) {
                bitBuffer |= data.captionHandle [data.filterSet] << bitCount;
                data.filterSet++;
                bitCount += 8;
            }
            code = (short)(bitBuffer & codeMask);
            bitBuffer >>= codeLength;
            bitCount -= codeLength;
        }
        private void OnTruncated ()
        {
        }

        /// <summary>
        /// key holds (byte &lt;&lt; 12) + prefix code, and code is the code assigned to that
        /// string.
        /// </summary>
        private struct HashEntry
        {
            internal int key;
            internal short code;
        }

        /// <summary>
        /// prefix is the code of the string without its last byte (-1 for single bytes), suffix is
        /// that last byte, first is its first byte, and length is its byte count.
        /// </summary>
        private struct DecodeEntry
        {
            internal int prefix;
            internal short length;
            internal byte suffix;
            internal byte first;
        }
    }
}
