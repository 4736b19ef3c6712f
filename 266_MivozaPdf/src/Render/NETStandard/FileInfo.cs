/*
 * Tokenizes PDF syntax from a PdfStream, one token per call to ReadToken. ReadToken skips
 * whitespace and comments, then dispatches on the first byte to the number, name, literal-string
 * or hex-string reader, or to ClassifyKeyword for bare words. Each reader copies token bytes into
 * a caller-supplied buffer, returns how many it stored and reports the kind through a MenuStream
 * value. The only shared state is the stream position: when a reader consumes a byte that belongs
 * to the next token, it steps back one byte with Seek, so the following call starts exactly there.
 * Tokens longer than the buffer are cut short rather than failing.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    using System.IO;
    using Mivoza.Pdf.Core;

    internal class FileInfo
    {
        /// <summary>
        /// Read forward one byte at a time; ReadByte returning -1 marks the end of data, which
        /// every reader treats as the end of the current token.
        /// </summary>
        private PdfStream stream;
        internal FileInfo(PdfStream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Writes value only while space remains, so overflow is dropped silently instead of
        /// throwing; length advances only on a write.
        /// </summary>
        private static void AppendByte(byte[] buffer, ref int length, byte value)
        {
            if (length < buffer.Length)
            {
                buffer[length++] = value;
            }
        }

        /// <summary>
        /// Accepts the ASCII ranges 0-9, A-F and a-f (48-57, 65-70, 97-102); the -1 that ReadByte
        /// returns at end of stream is rejected.
        /// </summary>
        internal static bool IsHexDigit(int value)
        {
            if (value >= 48 && value <= 57)
            {
                return true;
            }
            else if (value >= 65 && value <= 70)
            {
                return true;
            }
            else return value >= 97 && value <= 102;
        }

        /// <summary>
        /// Maps a hex digit to 0-15, e.g. 'c' (99) gives 99 - 97 + 10 = 12. Any other value yields
        /// 0, so callers test IsHexDigit first to tell a real zero digit from a non-digit.
        /// </summary>
        internal static int HexDigitValue(int value)
        {
            if (value >= 48 && value <= 57)
            {
                return value - 48;
            }
            if (value >= 65 && value <= 70)
            {
                return value - 65 + 10;
            }
            return value >= 97 && value <= 102 ? value - 97 + 10 : 0;
        }

        /// <summary>
        /// Recognizes a bare word by exact, case-sensitive byte comparison against fixed keyword
        /// spellings. The first byte picks a case, then both the length and every byte must match,
        /// so a prefix of a keyword or a longer word never matches. Several cases hold two
        /// spellings of different lengths, checked one after the other.
        /// </summary>
        internal static MenuStream ClassifyKeyword(byte[] buffer, int length)
        {
            if (length > 0)
            {
                switch (buffer[0])
                {
                    case 82:
                        if (length == 1 && buffer[0] == 82)
                        {
                            return MenuStream.filterSet;
                        }

                        break;
                    case 116:
                        if (length == 4 && buffer[0] == 116 && buffer[1] == 114 && buffer[2] == 117 && buffer[3] == 101)
                        {
                            return MenuStream.userDataCollection;
                        }

                        if (length == 7 && buffer[0] == 116 && buffer[1] == 114 && buffer[2] == 97 && buffer[3] == 105 && buffer[4] == 108 && buffer[5] == 101 && buffer[6] == 114)
                        {
                            return MenuStream.childWindow;
                        }

                        break;
                    case 102:
                        if (length == 5 && buffer[0] == 102 && buffer[1] == 97 && buffer[2] == 108 && buffer[3] == 115 && buffer[4] == 101)
                        {
                            return MenuStream.line;
                        }

                        break;
                    case 110:
                        if (length == 4 && buffer[0] == 110 && buffer[1] == 117 && buffer[2] == 108 && buffer[3] == 108)
                        {
                            return MenuStream.childFilter;
                        }

                        break;
                    case 111:
                        if (length == 3 && buffer[0] == 111 && buffer[1] == 98 && buffer[2] == 106)
                        {
                            return MenuStream.lineDisposed;
                        }

                        break;
                    case 101:
                        if (length == 6 && buffer[0] == 101 && buffer[1] == 110 && buffer[2] == 100 && buffer[3] == 111 && buffer[4] == 98 && buffer[5] == 106)
                        {
                            return MenuStream.syncObjectMap;
                        }

                        if (length == 9 && buffer[0] == 101 && buffer[1] == 110 && buffer[2] == 100 && buffer[3] == 115 && buffer[4] == 116 && buffer[5] == 114 && buffer[6] == 101 && buffer[7] == 97 && buffer[8] == 109)
                        {
                            return MenuStream.firstFilter;
                        }

                        break;
                    case 115:
                        if (length == 6 && buffer[0] == 115 && buffer[1] == 116 && buffer[2] == 114 && buffer[3] == 101 && buffer[4] == 97 && buffer[5] == 109)
                        {
                            return MenuStream.windowSet;
                        }

                        if (length == 9 && buffer[0] == 115 && buffer[1] == 116 && buffer[2] == 97 && buffer[3] == 114 && buffer[4] == 116 && buffer[5] == 120 && buffer[6] == 114 && buffer[7] == 101 && buffer[8] == 102)
                        {
                            return MenuStream.currentCategory;
                        }

                        break;
                    case 120:
                        if (length == 4 && buffer[0] == 120 && buffer[1] == 114 && buffer[2] == 101 && buffer[3] == 102)
                        {
                            return MenuStream.filterLength;
                        }

                        break;
                }
            }

            // Reached for length 0, a first byte that starts no listed spelling, or a word that
            // matches none exactly.
            return MenuStream.firstManager;
        }

        /// <summary>
        /// Leaves the stream on the first non-whitespace byte: the loop always reads one byte too
        /// far, so that byte is pushed back. At end of stream nothing was read past the data, so no
        /// step back is made.
        /// </summary>
        internal void SkipWhiteSpace()
        {
            int value;
            do
            {
                value = stream.ReadByte();
            }
            while (RegistryDictionary.IsWhiteSpace(value));
            if (value != -1)
            {
                stream.Seek(-1L, SeekOrigin.Current);
            }
        }

        /// <summary>
        /// Consumes up to and including the first CR or LF; in a CR LF pair the LF is left behind
        /// and later skipped as whitespace by ReadToken.
        /// </summary>
        internal void SkipLine()
        {
            int value;
            do
            {
                value = stream.ReadByte();
            }
            while (value != 10 && value != 13 && value != -1);
        }

        /// <summary>
        /// Reads an optional sign, digits and an optional fraction into buffer in two phases: an
        /// integer phase that accepts signs and digits, and a fraction phase, entered on '.', that
        /// accepts only digits. The type stays captionHandle for integers and becomes lastColor
        /// once a '.' is seen. The byte that ends the number is pushed back. Example: "-12.5 "
        /// stores "-12.5", returns 5 as lastColor and leaves the space unread; "42]" stores "42" as
        /// captionHandle and leaves ']'.
        /// </summary>
        internal int ReadNumber(byte[] buffer, out MenuStream tokenType)
        {
            int length = 0;
            tokenType = MenuStream.captionHandle;
            bool isReal = false;
            bool readInteger = false;
            // Exactly one byte is read up front to choose the phase; the integer loop and the
            // fraction loop below each run at most once, in that order.
            int value = this.stream.ReadByte();
            if (value != -1)
            {
                switch (value)
                {
                    case 43:
                    case 45:
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                        // The first byte is stored without a bounds check, so buffer must hold at
                        // least one byte.
                        buffer[length++] = (byte)value;
                        readInteger = true;
                        break;
                    // A leading '.', as in ".5", skips the integer phase and goes straight to the
                    // fraction.
                    case 46:
                        buffer[length++] = (byte)value;
                        tokenType = MenuStream.lastColor;
                        isReal = true;
                        break;
                    default:
                        // A first byte that starts no number is pushed back, and the method
                        // returns 0 with type captionHandle.
                        this.stream.Seek(-1L, SeekOrigin.Current);
                        break;
                }
            }

            if (readInteger)
            {
                bool finished = false;
                // Stops when buffer is full; any remaining digits stay in the stream for the next
                // read.
                while (length < buffer.Length)
                {
                    value = this.stream.ReadByte();
                    if (value != -1)
                    {
                        switch (value)
                        {
                            case 43:
                            case 45:
                            case 48:
                            case 49:
                            case 50:
                            case 51:
                            case 52:
                            case 53:
                            case 54:
                            case 55:
                            case 56:
                            case 57:
                                buffer[length++] = (byte)value;
                                continue;
                            // The '.' is stored and ends this phase; isReal then hands control to
                            // the fraction loop below.
                            case 46:
                                buffer[length++] = (byte)value;
                                tokenType = MenuStream.lastColor;
                                isReal = true;
                                finished = true;
                                break;
                            default:
                                this.stream.Seek(-1L, SeekOrigin.Current);
                                finished = true;
                                break;
                        }
                    }
                    else
                    {
                        finished = true;
                    }

                    if (finished)
                    {
                        break;
                    }
                }
            }

            if (isReal)
            {
                bool finished = false;
                while (length < buffer.Length)
                {
                    value = this.stream.ReadByte();
                    if (value != -1)
                    {
                        // The unsigned compare folds both range checks into one: values below 48
                        // wrap to large numbers, so only 48-57 pass.
                        if ((uint)(value - 48) <= 9U)
                        {
                            buffer[length++] = (byte)value;
                        }
                        else
                        {
                            this.stream.Seek(-1L, SeekOrigin.Current);
                            finished = true;
                        }
                    }
                    else
                    {
                        finished = true;
                    }

                    if (finished)
                    {
                        break;
                    }
                }
            }

            // The count includes any sign and point; the bytes are left as ASCII text for the
            // caller to convert.
            return length;
        }

        /// <summary>
        /// Reads a name or bare word up to whitespace, a delimiter or '%' (37), which is pushed
        /// back so ReadToken sees it next. A '#' followed by two hex digits is decoded into one
        /// byte, so "#2F" stores the single byte 0x2F. When a byte after '#' is not a hex digit,
        /// the '#' and the bytes read after it are stored as they are. Reading also stops when
        /// buffer is full; the stored count is returned.
        /// </summary>
        internal int ReadRegularCharacters(byte[] buffer)
        {
            int length = 0;
            bool finished = false;
            while (length < buffer.Length)
            {
                int value = this.stream.ReadByte();
                if (value == -1)
                {
                    finished = true;
                }
                else if (RegistryDictionary.IsWhiteSpace(value) || RegistryDictionary.IsDelimiter(value) || value == 37)
                {
                    this.stream.Seek(-1L, SeekOrigin.Current);
                    finished = true;
                }
                else if (value == 35)
                {
                    bool readLow = true;
                    int high = -1;
                    int low = -1;
                    int first = this.stream.ReadByte();
                    if (IsHexDigit(first))
                    {
                        high = HexDigitValue(first) << 4;
                    }
                    else
                    {
                        buffer[length++] = 35;
                        AppendByte(buffer, ref length, (byte)first);
                        // End of stream right after '#' ends the name; otherwise the literal byte
                        // is kept and no low digit is read.
                        if (first == -1)
                        {
                            finished = true;
                        }
                        else
                        {
                            readLow = false;
                        }
                    }

                    if (!finished && readLow)
                    {
                        int second = this.stream.ReadByte();
                        if (IsHexDigit(second))
                        {
                            low = HexDigitValue(second);
                        }
                        else
                        {
                            // The first byte was a valid hex digit but is kept literally here,
                            // because only a complete pair is decoded.
                            buffer[length++] = 35;
                            AppendByte(buffer, ref length, (byte)first);
                            if (second == -1)
                            {
                                finished = true;
                            }
                            else
                            {
                                AppendByte(buffer, ref length, (byte)second);
                            }
                        }
                    }

                    // Both halves are present and high already holds the upper digit shifted by 4,
                    // so "#4A" gives 0x40 + 0x0A = 0x4A.
                    if (!finished && high != -1 && low != -1)
                    {
                        buffer[length++] = (byte)(high + low);
                    }
                }
                else
                {
                    buffer[length++] = (byte)value;
                }

                if (finished)
                {
                    break;
                }
            }

            return length;
        }

        /// <summary>
        /// Reads the body of a literal string whose opening '(' has already been consumed, stopping
        /// at the matching ')', which is not stored. Balanced inner parentheses are kept as data,
        /// tracked by depth starting at 1. Setting length to buffer.Length is how the loop is ended
        /// early, with the real count saved in result.
        /// </summary>
        internal int ReadLiteralString(byte[] buffer)
        {
            int length = 0;
            // result stays -1 until the string ends, which lets the code after the loop tell a
            // finished string from a full buffer.
            int result = -1;
            int depth = 1;
            int octal = 0;
            int value = 0;
            while (length < buffer.Length)
            {
                value = this.stream.ReadByte();
                switch (value)
                {
                    case -1:
                        result = length;
                        length = buffer.Length;
                        continue;
                    // An unescaped '(' nests one level deeper, so its matching ')' is stored
                    // rather than ending the string; "(a(b)c)" yields "a(b)c".
                    case 40:
                        ++depth;
                        buffer[length++] = (byte)value;
                        continue;
                    case 41:
                        --depth;
                        if (depth == 0)
                        {
                            result = length;
                            length = buffer.Length;
                        }
                        else
                        {
                            buffer[length++] = (byte)value;
                        }

                        continue;
                    // Named escapes become control bytes, \( \) and \\ become the character
                    // itself, and any other escaped byte is kept with the backslash dropped, so \q
                    // stores 'q'.
                    case 92:
                        value = this.stream.ReadByte();
                        switch (value)
                        {
                            case -1:
                                result = length;
                                length = buffer.Length;
                                continue;
                            // A backslash before an end of line is a line continuation: LF, CR or
                            // CR LF are all dropped and nothing is stored.
                            case 10:
                                continue;
                            case 13:
                                // After CR, a following LF is consumed as part of the same line
                                // end; any other byte is pushed back.
                                value = this.stream.ReadByte();
                                if (value != 10 && value != -1)
                                {
                                    this.stream.Seek(-1L, SeekOrigin.Current);
                                    continue;
                                }
                                else
                                {
                                    continue;
                                }
                            case 40:
                                buffer[length++] = 40;
                                continue;
                            case 41:
                                buffer[length++] = 41;
                                continue;
                            case 48:
                            case 49:
                            case 50:
                            case 51:
                            case 52:
                            case 53:
                            case 54:
                            case 55:
                            case 56:
                            case 57:
                                // Up to three digits are combined in base 8, e.g. \101 gives 1,
                                // then 1*8+0 = 8, then 8*8+1 = 65. A shorter run such as \5x
                                // stores 5 and pushes 'x' back.
                                octal = value - 48;
                                value = this.stream.ReadByte();
                                if (value >= 48 && value <= 57)
                                {
                                    octal = octal * 8 + (value - 48);
                                    value = this.stream.ReadByte();
                                    if (value >= 48 && value <= 57)
                                    {
                                        octal = octal * 8 + (value - 48);
                                    }
                                    else
                                    {
                                        if (value != -1)
                                        {
                                            this.stream.Seek(-1L, SeekOrigin.Current);
                                        }
                                    }
                                }
                                else
                                {
                                    if (value != -1)
                                    {
                                        this.stream.Seek(-1L, SeekOrigin.Current);
                                    }
                                }

                                buffer[length++] = (byte)octal;
                                continue;
                            case 92:
                                buffer[length++] = 92;
                                continue;
                            case 98:
                                buffer[length++] = 8;
                                continue;
                            case 102:
                                buffer[length++] = 12;
                                continue;
                            case 110:
                                buffer[length++] = 10;
                                continue;
                            case 114:
                                buffer[length++] = 13;
                                continue;
                            case 116:
                                buffer[length++] = 9;
                                continue;
                            default:
                                buffer[length++] = (byte)value;
                                continue;
                        }
                    default:
                        buffer[length++] = (byte)value;
                        continue;
                }
            }

            // The buffer filled before the closing ')': the rest of the string is read and
            // discarded, still counting nesting and skipping each escaped byte, so the stream ends
            // just past the matching ')' and the truncated count is returned.
            if (result < 0)
            {
                result = length;
                while (depth > 0 && (value = this.stream.ReadByte()) != -1)
                {
                    if (value == 92)
                    {
                        this.stream.ReadByte();
                    }
                    else if (value == 40)
                    {
                        ++depth;
                    }
                    else if (value == 41)
                    {
                        --depth;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a hex string whose opening '&lt;' has been consumed, up to '&gt;' or end of
        /// stream. Whitespace and any other non-hex byte are ignored, so "4 8" still yields the
        /// byte 0x48. A digit left without a partner at the end is dropped: "486&gt;" stores only
        /// 0x48. If buffer fills first, the bytes up to '&gt;' are skipped and the stored count is
        /// returned.
        /// </summary>
        internal int ReadHexString(byte[] buffer)
        {
            int length = 0;
            // As in ReadLiteralString, result below 0 after the loop means the buffer filled
            // before the closing '>'.
            int result = -1;
            bool hasHigh = false;
            int high = 0;
            while (length < buffer.Length)
            {
                int value = this.stream.ReadByte();
                switch (value)
                {
                    case 0:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                        continue;
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69:
                    case 70:
                    case 97:
                    case 98:
                    case 99:
                    case 100:
                    case 101:
                    case 102:
                        if (hasHigh)
                        {
                            buffer[length] = (byte)(high * 16 + HexDigitValue(value));
                            ++length;
                        }
                        else
                        {
                            high = HexDigitValue(value);
                        }

                        // hasHigh toggles on every digit, so digits alternate between the upper
                        // and the lower half of a byte.
                        hasHigh = !hasHigh;
                        continue;
                    case -1:
                    case 62:
                        result = length;
                        length = buffer.Length;
                        continue;
                    default:
                        continue;
                }
            }

            if (result < 0)
            {
                result = length;
                int next;
                do
                {
                    next = this.stream.ReadByte();
                }
                while (next != 62 && next != -1);
            }

            return result;
        }

        /// <summary>
        /// Returns the next token's byte count and kind, looping only past whitespace and comments.
        /// Structural tokens ('[', ']', '{', '}', '&lt;&lt;', '&gt;&gt;') store nothing, set their
        /// own type and return 0; end of stream returns idList with the count so far. A ')' or a
        /// '&gt;' not followed by another '&gt;' sets previousLock and returns -1.
        /// </summary>
        internal int ReadToken(byte[] buffer, out MenuStream tokenType)
        {
            int length = 0;
            int value = 0;
            bool reading = true;
            while (reading)
            {
                value = this.stream.ReadByte();
                switch (value)
                {
                    case -1:
                        tokenType = MenuStream.idList;
                        return length;
                    case 0:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                        // The byte just read is whitespace; SkipWhiteSpace consumes the rest of
                        // the run.
                        this.SkipWhiteSpace();
                        continue;
                    // '%' starts a comment that runs to the end of the line.
                    case 37:
                        this.SkipLine();
                        continue;
                    case 40:
                        length = this.ReadLiteralString(buffer);
                        tokenType = MenuStream.childCancel;
                        return length;
                    case 41:
                        tokenType = MenuStream.previousLock;
                        reading = false;
                        continue;
                    case 43:
                    case 45:
                    case 46:
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                        // The first byte is pushed back so ReadNumber sees the sign, digit or '.'
                        // itself.
                        this.stream.Seek(-1L, SeekOrigin.Current);
                        length = this.ReadNumber(buffer, out tokenType);
                        return length;
                    // A name: the '/' is consumed and not stored, so "/Type" yields the four bytes
                    // after the slash.
                    case 47:
                        length = this.ReadRegularCharacters(buffer);
                        tokenType = MenuStream.pathAvailable;
                        return length;
                    case 60:
                        // One byte of lookahead tells '<<' from a hex string; for a hex string
                        // that byte is pushed back as its first content byte.
                        value = this.stream.ReadByte();
                        if (value == 60)
                        {
                            tokenType = MenuStream.generatorID;
                        }
                        else
                        {
                            this.stream.Seek(-1L, SeekOrigin.Current);
                            length = this.ReadHexString(buffer);
                            // Hex strings report the same type as literal strings, so the type
                            // alone does not tell the two apart.
                            tokenType = MenuStream.childCancel;
                        }

                        return length;
                    case 62:
                        value = this.stream.ReadByte();
                        if (value == 62)
                        {
                            tokenType = MenuStream.nextUserData;
                            return length;
                        }

                        tokenType = MenuStream.previousLock;
                        reading = false;
                        continue;
                    case 91:
                        tokenType = MenuStream.childCaption;
                        return length;
                    case 93:
                        tokenType = MenuStream.captionInstance;
                        return length;
                    case 123:
                        tokenType = MenuStream.addressList;
                        return length;
                    case 125:
                        tokenType = MenuStream.nodeMap;
                        return length;
                    default:
                        // Any other byte begins a bare word; it is pushed back and read whole
                        // before classification.
                        this.stream.Seek(-1L, SeekOrigin.Current);
                        length = this.ReadRegularCharacters(buffer);
                        tokenType = ClassifyKeyword(buffer, length);
                        return length;
                }
            }

            // Reached only after ')' or a single '>' ended the loop; -1 sets this apart from every
            // path that returns a length.
            tokenType = MenuStream.previousLock;
            return -1;
        }
    }
}
