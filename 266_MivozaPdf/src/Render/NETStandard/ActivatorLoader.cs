/*
 * Splits the bytes of a PdfStream into PDF lexical tokens, one token per ReadToken call. ReadToken
 * reads one byte to pick the token kind, then passes control to a helper that reads the rest:
 * names, keywords, numbers, literal strings and hex strings. Each helper writes the token's
 * decoded bytes into the caller's buffer and returns how many it wrote, and ReadToken reports the
 * kind as a StreamOptions value. Every reader shares the stream position. A helper that overreads
 * by one byte seeks back one, so the next call starts on that byte.
 */
using System.IO;
using Mivoza.Pdf.Core;


namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Holds no state besides the stream position, so callers must not move the stream between
    /// ReadToken calls unless they mean to restart scanning elsewhere.
    /// </summary>
    internal class ActivatorLoader
    {
        /// <summary>
        /// Every reader below advances this stream's position. ReadByte gives -1 at the end of the
        /// stream, and Seek(-1, Current) puts back the last byte read.
        /// </summary>
        private PdfStream stream;

        internal ActivatorLoader(PdfStream stream)
        {
            this.stream = stream;
        }



        /// <summary>
        /// Accepts '0'–'9' (48–57), 'A'–'F' (65–70) and 'a'–'f' (97–102). For example, 'c' (99)
        /// gives true and 'G' (71) gives false. ReadRegularCharacters uses it to decide whether a
        /// '#' starts a two-digit escape.
        /// </summary>
        internal static bool IsHexDigit(int value)
        {
            if (value >= 48 && value <= 57 || value >= 65 && value <= 70)
            {
                return true;
            }
          
            return value >= 97 && value <= 102;
        }

        /// <summary>
        /// Gives the value of one ASCII hex digit. For example, 'B' (66) gives 66 - 65 + 10 = 11
        /// and 'f' (102) gives 15. Any byte that is not a hex digit gives 0, so callers check it
        /// with IsHexDigit first.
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

            if (value >= 97 && value <= 102)
            {
                return value - 97 + 10;
            }

            return 0;
        }

        /// <summary>
        /// Writes value at index v and advances v, but only while the buffer has room. A full
        /// buffer drops the byte and leaves v unchanged, so the escape fallbacks in
        /// ReadRegularCharacters cannot run past the end.
        /// </summary>
        private static void AppendByte(byte[] buffer, ref int v, byte value)
        {
            if (v < buffer.Length)
            {
                buffer[v++] = value;
            }
        }

        /// <summary>
        /// Compares the first length bytes of buffer with a fixed set of PDF keywords and returns a
        /// distinct StreamOptions value for each. Both the length and every byte must match. "true"
        /// with length 4 gives previousValues, but the same bytes with length 5 fall through. An
        /// empty token, or any word not in the set, gives keywordsMap.
        /// </summary>
        internal static StreamOptions ClassifyKeyword(byte[] buffer, int length)
        {
            if (length > 0)
            {
                // Switching on the first byte narrows the comparison to the one or two keywords
                // that start with it. Only those candidates are then checked byte by byte.
                switch (buffer[0])
                {

                    case (byte)'R':
                        if (length == 1 && buffer[0] == (byte)'R')
                        {
                            return StreamOptions.activeSyncObject;
                        }

                        break;
                    case (byte)'t':
                        if (length == 4 && buffer[0] == (byte)'t' && buffer[1] == (byte)'r' && buffer[2] == (byte)'u' && buffer[3] == (byte)'e')
                        {
                            return StreamOptions.previousValues;
                        }
                        if (length == 7 && buffer[0] == (byte)'t' && buffer[1] == (byte)'r' && buffer[2] == (byte)'a' && buffer[3] == (byte)'i' && buffer[4] == (byte)'l' && buffer[5] == (byte)'e' && buffer[6] == (byte)'r')
                        {
                            return StreamOptions.outputCache;
                        }

                        break;
                    case (byte)'f':
                        if (length == 5 && buffer[0] == (byte)'f' && buffer[1] == (byte)'a' && buffer[2] == (byte)'l' && buffer[3] == (byte)'s' && buffer[4] == (byte)'e')
                        {
                            return StreamOptions.handlerLength;
                        }

                        break;
                    case (byte)'n':
                        if (length == 4 && buffer[0] == (byte)'n' && buffer[1] == (byte)'u' && buffer[2] == (byte)'l' && buffer[3] == (byte)'l')
                        {
                            return StreamOptions.windowCache;
                        }

                        break;
                    case (byte)'o':
                        if (length == 3 && buffer[0] == (byte)'o' && buffer[1] == (byte)'b' && buffer[2] == (byte)'j')
                        {
                            return StreamOptions.nextColor;
                        }

                        break;
                    case (byte)'e':
                        if (length == 6 && buffer[0] == (byte)'e' && buffer[1] == (byte)'n' && buffer[2] == (byte)'d' && buffer[3] == (byte)'o' && buffer[4] == (byte)'b' && buffer[5] == (byte)'j')
                        {
                            return StreamOptions.optionsList;
                        }
                        if (length == 9 && buffer[0] == (byte)'e' && buffer[1] == (byte)'n' && buffer[2] == (byte)'d' && buffer[3] == (byte)'s' && buffer[4] == (byte)'t' && buffer[5] == (byte)'r' && buffer[6] == (byte)'e' && buffer[7] == (byte)'a' && buffer[8] == (byte)'m')
                        {
                            return StreamOptions.previousLog;
                        }

                        break;
                    case (byte)'s':
                        if (length == 6 && buffer[0] == (byte)'s' && buffer[1] == (byte)'t' && buffer[2] == (byte)'r' && buffer[3] == (byte)'e' && buffer[4] == (byte)'a' && buffer[5] == (byte)'m')
                        {
                            return StreamOptions.queryCollection;
                        }
                        if (length == 9 && buffer[0] == (byte)'s' && buffer[1] == (byte)'t' && buffer[2] == (byte)'a' && buffer[3] == (byte)'r' && buffer[4] == (byte)'t' && buffer[5] == (byte)'x' && buffer[6] == (byte)'r' && buffer[7] == (byte)'e' && buffer[8] == (byte)'f')
                        {
                            return StreamOptions.parentUri;
                        }

                        break;
                    case (byte)'x':
                        if (length == 4 && buffer[0] == (byte)'x' && buffer[1] == (byte)'r' && buffer[2] == (byte)'e' && buffer[3] == (byte)'f')
                        {
                            return StreamOptions.sessionLength;
                        }

                        break;
                }
            }
            // Reached for length 0 and for every unmatched word, such as "BT" or "trueX".
            // ReadToken therefore treats anything that is not a listed keyword as this one kind.
            return StreamOptions.keywordsMap;
        }

        /// <summary>
        /// Reads bytes for as long as AssistantSite.ExtractProcess returns true for them. After the
        /// loop, the stream sits one byte past the first byte that returned false.
        /// </summary>
        internal void SkipWhiteSpace()
        {
            int input;
            bool isWhitespace;
            do
            {
                input = stream.ReadByte();
                isWhitespace = AssistantSite.ExtractProcess(input);

            }
            while (isWhitespace);

            // Puts that byte back so the next read starts on it. At end of stream nothing was read
            // past the end, so there is nothing to put back.
            if (input != -1) //rewind
            {
                stream.Seek(-1, SeekOrigin.Current);
            }
        }

        /// <summary>
        /// Consumes bytes up to and including the first '\n' or '\r', or up to end of stream.
        /// ReadToken calls it after a '%' to drop a comment. With a "\r\n" ending, only the '\r' is
        /// consumed, and the '\n' is later skipped as whitespace.
        /// </summary>
        internal void SkipLine()
        {
            int intput;
            do
            {
                intput = stream.ReadByte();
                if (intput == (int)'\n')
                {
                    break;
                }
            }
            while (intput != (int)'\r' && intput != -1);

        }

        /// <summary>
        /// Reads an optional sign or leading '.', then an integer part, then an optional fractional
        /// part, and returns the number of bytes stored. tokenType stays addressPosition for an
        /// integer and becomes activeWrapper once a '.' is seen. For example, "-12.5 " stores
        /// '-','1','2','.','5', returns 5 with activeWrapper, and leaves the space unread. "42]"
        /// returns 2 with addressPosition and leaves ']' unread.
        /// </summary>
        internal int ReadNumber(byte[] buffer, out StreamOptions tokenType)
        {
            int v = 0;
            tokenType = StreamOptions.addressPosition;
            bool hasFraction = false;
            bool hasDigit = false;
            bool finished;

            int input = stream.ReadByte();
            if (input != -1)
            {
                // Only the first byte decides which loops run. A leading '.' skips the integer
                // loop and goes straight to the fraction loop. Any other byte is put back and
                // nothing is read, so the method returns 0.
                switch (input)
                {
                    case (byte)'.':
                        buffer[v++] = (byte)input;
                        tokenType = StreamOptions.activeWrapper;
                        hasFraction = true;
                        break;
                    case (byte)'+':
                    case (byte)'-':
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        buffer[v++] = (byte)input;
                        hasDigit = true;
                        break;

                    default:
                        stream.Seek(-1, SeekOrigin.Current); //rewind
                        break;
                }
            }


            // The integer loop stores digits and signs until a '.' or some other byte appears. It
            // also stops when the buffer is full or the stream ends.
            if (hasDigit)
            {
                finished = false;
                while (v < buffer.Length)
                {
                    input = stream.ReadByte();
                    if (input != -1)
                    {
                        switch (input)
                        {
                            // Storing the '.' ends the integer loop and enables the fraction loop.
                            // That way a second '.' is not accepted as part of the same number.
                            case (byte)'.':
                                buffer[v++] = (byte)input;
                                tokenType = StreamOptions.activeWrapper;
                                hasFraction = true;
                                finished = true;
                                break;
                            case (byte)'+':
                            case (byte)'-':
                                buffer[v++] = (byte)input;
                                break;

                            case (byte)'0':
                            case (byte)'1':
                            case (byte)'2':
                            case (byte)'3':
                            case (byte)'4':
                            case (byte)'5':
                            case (byte)'6':
                            case (byte)'7':
                            case (byte)'8':
                            case (byte)'9':

                                buffer[v++] = (byte)input;
                                break;
                            default:
                                // The byte that ended the number, such as a space or '/', is put
                                // back so ReadToken sees it on its next call.
                                stream.Seek(-1, SeekOrigin.Current); //rewind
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


            // Digits only are taken after the '.'. The first non-digit is put back, so "3.14abc"
            // yields "3.14" and leaves "abc" in the stream.
            if (hasFraction)
            {
                finished = false;
                while (v < buffer.Length)
                {
                    input = stream.ReadByte();
                    if (input != -1)
                    {
                        if ((char)input >= '0' && (char)input <= '9')
                        {
                            buffer[v++] = (byte)input;
                        }
                        else
                        {
                            stream.Seek(-1, SeekOrigin.Current);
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


            // v counts every byte written, including the sign and the '.'. The caller parses
            // buffer[0..v) as text.
            return v;

        }

        /// <summary>
        /// Reads a name or keyword body up to the first PDF delimiter or whitespace byte, decoding
        /// "#xx" hex escapes along the way. Returns the number of bytes stored. ReadToken calls it
        /// after consuming '/' for names, and with the first byte put back for bare keywords.
        /// </summary>
        internal int ReadRegularCharacters(byte[] buffer)
        {
            int v = 0;
            bool finished = false;

            while (v < buffer.Length)
            {
                int input = stream.ReadByte();
                if (input == -1)
                {

                    finished = true;
                }
                else
                {
                    switch (input)
                    {

                        // 0x23 is '#'. When two hex digits follow, they combine into one byte. For
                        // example, "#20" gives (2 << 4) + 0 = 32, and "#4f" gives 64 + 15 = 79.
                        case 0x23:

                            bool allowSpecial = true;

                            int code1 = -1;
                            int code2 = -1;

                            input = stream.ReadByte();

                            if (input != -1)
                            {

                                if (IsHexDigit(input))
                                {
                                    // The first digit is shifted into the high nibble. code1 stays
                                    // -1 unless this digit was valid, so the later combine step
                                    // knows whether both halves are present.
                                    code1 = (HexDigitValue(input) << 4);
                                }
                                else
                                {
                                    // When the byte after '#' is not a hex digit, the '#' and that
                                    // byte are kept as literal characters. allowSpecial then stops
                                    // any attempt to read a second digit.
                                    AppendByte(buffer, ref v, 0x23);
                                    AppendByte(buffer, ref v, (byte)input);

                                    allowSpecial = false;
                                }
                            }
                            else
                            {
                                AppendByte(buffer, ref v, 0x23);
                                AppendByte(buffer, ref v, (byte)input);
                                finished = true;
                            }

                            if (finished)
                            {
                                break;
                            }

                            // Reached only when the first digit was valid. A non-hex second byte
                            // makes the method keep all three bytes ('#', digit, byte) literally
                            // and leaves code2 at -1.
                            if (allowSpecial)
                            {
                                int second = stream.ReadByte();

                                if (second != -1)
                                {
                                    if (IsHexDigit(second))
                                    {
                                        code2 = (HexDigitValue(second));
                                    }
                                    else
                                    {
                                        AppendByte(buffer, ref v, 0x23);
                                        AppendByte(buffer, ref v, (byte)input);
                                        AppendByte(buffer, ref v, (byte)second);
                                    }
                                }
                                else
                                {
                                    AppendByte(buffer, ref v, 0x23);
                                    AppendByte(buffer, ref v, (byte)input);
                                    finished = true;
                                }
                            }

                            // Only a complete "#xx" pair writes the decoded byte. Partial escapes
                            // were already written literally above, so nothing further is written
                            // here.
                            if (!finished && code1 != -1 && code2 != -1)
                            {
                                buffer[v++] = (byte)(code1 + code2);
                            }



                            break;

                        // These whitespace and delimiter bytes end the token. Each one is put
                        // back, so that, for example, in "/Type/Page" the second '/' starts the
                        // next token instead of being swallowed.
                        case (byte)'\0':
                        case (byte)'\t':
                        case (byte)'\n':
                        case (byte)'\f':
                        case (byte)'\r':
                        case (byte)' ':
                        case (byte)'%':
                        case (byte)'(':
                        case (byte)')':
                        case (byte)'/':
                        case (byte)'<':
                        case (byte)'>':
                        case (byte)'[':
                        case (byte)']':
                        case (byte)'{':
                        case (byte)'}':
                            stream.Seek(-1, SeekOrigin.Current); //rewind
                            finished = true;
                            break;

                        default:

                            // Any other byte is part of the token and is copied unchanged.
                            buffer[v++] = (byte)input;
                            break;
                    }
                }

                if (finished)
                {
                    break;
                }
            }

            return v;
        }

        /// <summary>
        /// Reads a literal string body after its opening '(' has been consumed. Escapes are decoded
        /// and nested parentheses are kept. Returns the decoded length. The closing ')' that
        /// balances the opening one is consumed but not stored.
        /// </summary>
        internal int ReadLiteralString(byte[] buffer)
        {
            int v = 0;
            // result defaults to buffer.Length. If the buffer fills before the closing ')'
            // arrives, the method returns the full length and leaves the rest of the string in the
            // stream.
            int result = buffer.Length;

            // Counts the unmatched '(' so far, starting at 1 for the one ReadToken already
            // consumed. For example, "a(b)c)" keeps "(b)" inside and ends at the last ')'.
            int bracket = 1;
            int ocode = 0;

            int input = 0;

            while (v < buffer.Length)
            {
                input = stream.ReadByte();

                switch (input)
                {
                    // A backslash changes how the next byte is read. Named escapes map to control
                    // characters, '(', ')' and '\\' become themselves, and digits start an octal
                    // code. Any other byte is kept without the backslash.
                    case (int)'\\':

                        input = stream.ReadByte();

                        switch (input)
                        {
                            // End of stream right after a backslash ends the string with what has
                            // been decoded so far. Setting v to buffer.Length leaves the loop.
                            case -1:
                                result = v;
                                v = buffer.Length;
                                break;
                            // A backslash followed by a line feed joins two lines, so nothing is
                            // stored.
                            case (int)'\n':
                                break;
                            // A backslash followed by CR, or by CR LF, is also a line join. The
                            // optional LF is consumed, and any other byte is put back. continue
                            // returns to the main loop without storing anything.
                            case (int)'\r':
                                input = stream.ReadByte();
                                if (input != (int)'\n' && input != -1)
                                {
                                    stream.Seek(-1, SeekOrigin.Current);
                                }
                                continue;

                            case (int)'n':
                                buffer[v++] = ((int)'\n');
                                break;
                            case (int)'r':
                                buffer[v++] = ((int)'\r');
                                break;
                            case (int)'t':
                                buffer[v++] = ((int)'\t');
                                break;
                            case (int)'b':
                                buffer[v++] = ((int)'\b');
                                break;
                            case (int)'f':
                                buffer[v++] = ((int)'\f');
                                break;
                            case (int)'(':

                                buffer[v++] = ((int)'(');
                                break;
                            case (int)')':

                                buffer[v++] = ((int)')');
                                break;
                            case (int)'\\':

                                buffer[v++] = ((int)'\\');
                                break;

                                #region Octal codes
                            case (int)'0':
                            case (int)'1':
                            case (int)'2':
                            case (int)'3':
                            case (int)'4':
                            case (int)'5':
                            case (int)'6':
                            case (int)'7':
                            case (int)'8':
                            case (int)'9':

                                // Up to three digits build one byte code in base 8. For example,
                                // "\101" gives (1*8 + 0)*8 + 1 = 65, and "\53" stops after two
                                // digits with 5*8 + 3 = 43.
                                ocode = ((int)input - 48);

                                input = stream.ReadByte();
                                if (input >= (int)'0' && input <= (int)'9')
                                {
                                    // The byte that ends a one- or two-digit code is put back, so
                                    // "\5x" gives code 5 followed by a literal 'x'.
                                    ocode = (ocode * 8) + ((int)input - 48);

                                    input = stream.ReadByte();
                                    if (input >= (int)'0' && input <= (int)'9')
                                    {
                                        ocode = (ocode * 8) + ((int)input - 48);
                                    }
                                    else if (input != -1)
                                    {
                                        stream.Seek(-1, SeekOrigin.Current);
                                    }
                                }
                                else if (input != -1)
                                {
                                    stream.Seek(-1, SeekOrigin.Current);
                                }

                                // The cast keeps only the low 8 bits of the code.
                                buffer[v++] =(byte)ocode;
                                break;

                                #endregion

                            default:
                                buffer[v++] = (byte)input;
                                break;
                        }



                        break;
                    // An unescaped '(' opens a nested pair. It is stored as part of the text.
                    case (int)'(':

                        bracket++;
                        buffer[v++] =(byte)input;

                        break;
                    // The ')' that brings the count to zero ends the string and is not stored.
                    // Earlier closing parentheses belong to nested pairs and are kept.
                    case (int)')':
                        bracket--;

                        if (bracket == 0)
                        {
                            result = v;
                            v = buffer.Length;
                        }
                        else
                        {
                            buffer[v++] = (byte)input;
                        }

                        break;
                    // End of stream without a closing ')' returns what was decoded so far.
                    case (int)-1:

                        result = v;
                        v = buffer.Length;


                        break;
                    default:
                        buffer[v++] = (byte)input;
                        break;
                }
            }

            return result;

        }

        /// <summary>
        /// Reads a hex string body after its opening '&lt;' has been consumed and returns the
        /// number of bytes decoded. Bytes that are not hex digits, such as spaces or line breaks,
        /// are skipped, and '&gt;' ends the string. For example, "4A 6b&gt;" gives 0x4A = 74 and
        /// 0x6B = 107, and returns 2.
        /// </summary>
        internal int ReadHexString(byte[] buffer)
        {
            int v = 0;
            int result = buffer.Length;


            // Holds the high nibble while waiting for its partner. finished flips on every hex
            // digit and is true when a high nibble is pending.
            int s = 0;

            bool finished = false;

            while (v < buffer.Length)
            {
                int input = stream.ReadByte();

                switch (input)
                {
                    case -1:

                        result = v;
                        v = buffer.Length;

                        break;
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

                        // The second digit of a pair completes the byte as (high << 4) + low. For
                        // example, '4' then 'A' gives (4 << 4) + 10 = 74.
                        if (finished)
                        {
                            buffer[v] = (byte)((s << 4) + HexDigitValue(input));
                            v++;
                        }
                        else
                        {
                            s = HexDigitValue(input);

                        }

                        finished = !finished;


                        break;
                    // The '>' is consumed. The returned count covers only completed pairs.
                    case (int)'>':
                        { 
                        result = v;
                        v = buffer.Length;

                        break;
                    }
                    
                    // continue skips the byte without writing anything, so whitespace inside the
                    // string has no effect on pairing.
                    default:
                        continue;
                }
            }

            return result;
        }




        /// <summary>
        /// Returns the next token, skipping whitespace and '%' comments first. The return value is
        /// the number of bytes written to buffer, and tokenType tells the caller how to read them.
        /// Punctuation tokens such as '[', ']', '{', '}', "&lt;&lt;" and "&gt;&gt;" write nothing
        /// and return 0.
        /// </summary>
        internal int ReadToken(byte[] buffer, out StreamOptions tokenType)
        {

            int length = 0;

            int input = 0;

            bool found = true;
            while (found)
            {
                input = stream.ReadByte();

                // At end of stream, length is still 0 because every token kind returns from inside
                // the loop. The caller gets 0 with childHandler.
                if (input == -1)
                {
                    tokenType = StreamOptions.childHandler;
                    return length;
                }


                switch (input)
                {
                    case (byte)'\0':
                    case (byte)'\t':
                    case (byte)'\n':
                    case (byte)'\f':
                    case (byte)'\r':
                    case (byte)' ':

                        // Consumes the rest of the whitespace run. The loop then reads the token's
                        // first byte.
                        SkipWhiteSpace();

                        break;
                    case (byte)'%':

                        // A '%' starts a comment that runs to the end of the line. After it is
                        // dropped, scanning continues on the next line.
                        SkipLine();

                        break;


                    case (byte)'/':
                        length = ReadRegularCharacters(buffer);
                        tokenType = StreamOptions.parentFont;
                        return length;

                    case (byte)'(':

                        length = ReadLiteralString(buffer);

                        tokenType = StreamOptions.cancelPosition;
                        return length;


                    // A ')' outside a string is not a valid token here. It leaves the loop and
                    // falls through to the final return of -1.
                    case (byte)')':
                        tokenType = StreamOptions.rootLine;
                        found = false;
                        break;

                    // One extra byte is read to tell a dictionary opener "<<" from a hex string.
                    // In the hex case that byte is put back so ReadHexString reads it as a digit.
                    case (byte)'<':
                        {
                            input = stream.ReadByte();
                            if (input == (byte)'<')
                            {
                                tokenType = StreamOptions.generatorCount;
                            }
                            else
                            {
                                stream.Seek(-1, SeekOrigin.Current);
                                length = ReadHexString(buffer);


                                tokenType = StreamOptions.cancelPosition;
                            }
                            return length;
                        }

                    // ">>" closes a dictionary. A single '>' outside a hex string leaves the loop
                    // like ')' does.
                    case (byte)'>':
                        input = stream.ReadByte();

                        if (input == (byte)'>')
                        {
                            tokenType = StreamOptions.currentTimer;

                            return length;
                        }

                        tokenType = StreamOptions.rootLine;
                        found = false;
                        break;

                    case (byte)'[':

                        tokenType = StreamOptions.namesLength;



                        return length;
                    case (byte)']':

                        tokenType = StreamOptions.containerInstance;

                        return length;

                    case (byte)'{':

                        tokenType = StreamOptions.filterHeader;

                        return length;

                    case (byte)'}':
                        tokenType = StreamOptions.rootCancel;

                        return length;

                    // The first byte is put back so that ReadNumber sees the sign, digit or '.'
                    // itself.
                    case (byte)'-':
                    case (byte)'+':
                    case (byte)'.':
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':

                        // number mode
                        stream.Seek(-1, SeekOrigin.Current); //rewind
                        length = ReadNumber(buffer, out tokenType);

                        return length;


                    // Any other byte starts a bare keyword such as "obj" or "R". It is put back so
                    // ReadRegularCharacters stores it, and ClassifyKeyword then picks the token
                    // kind from the stored bytes.
                    default:

                        stream.Seek(-1, SeekOrigin.Current); //rewind

                        length = ReadRegularCharacters(buffer);

                        tokenType = ClassifyKeyword(buffer, length);
                        return length;
                 

                }
            }

            // Reached only through ')' or a lone '>'. A return of -1 tells the caller that the
            // stream holds no usable token at this position.
            tokenType = StreamOptions.rootLine;
            return -1;
        }
    }
}
