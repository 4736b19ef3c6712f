/*
 * Builds a table that maps a PDF font's character codes to Unicode text, and then uses it to split
 * byte strings into glyphs. The constructor runs LoadEncoding, which first picks a base encoding
 * from the font's /Encoding name or dictionary, or falls back to WinAnsiEncoding. Unless the font
 * falls into the isTrueType case, it then wraps that encoding in a RegistryStream and fills it
 * from the ToUnicode CMap. ParseToUnicode rewrites each bfchar, bfrange or cidrange entry as
 * bracketed text in a byte buffer and passes it to ParseBfChar, ParseBfRange or ParseCidRange,
 * which all write into the shared _mapping field. BatchBuildIcon later reads byte strings back
 * through whichever mapping type was chosen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Holds a single mapping per font dictionary. It is built once in the constructor and only
	/// read afterwards through SortCommand and BatchBuildIcon.
	/// </summary>
	class StoreEditor
    {
		// PDF Spec -> 9.6.6

        private Core.Encodings.PdfEncoding _mapping;

        // Character codes are read from at most two bytes of a string
        private const int MaxCharCode = 0xFFFF;

        #region [.ctor.]

        internal StoreEditor(Core.Cos.PdfCosDictionary encoding, Core.Encodings.PdfEncodingCollection encodings)
        {
			// LoadEncoding also assigns _mapping itself, and the CMap parsers need that field to
			// be set while they run. This assignment only stores the same final result again.
			_mapping = LoadEncoding(encoding, encodings);
        }

		#endregion [.ctor.]

		#region [.properties.]

		internal Core.Encodings.PdfEncoding SortCommand
		{
			// Returns the mapping chosen by LoadEncoding. It is null when /Encoding holds neither
			// a name nor a dictionary and the font has no ToUnicode stream.
			get { return _mapping; }
		}

		#endregion [.properties.]

		#region [.functions.]

        /// <summary>
        /// Splits a byte string into glyphs. The mapping's runtime type decides whether each code
        /// is one byte, two bytes, or chosen per position. Each glyph keeps its code in
        /// DisconnectOutline and its decoded text in Text.
        /// </summary>
        internal List<Content.PdfTextGlyph> BatchBuildIcon(byte[] input)
        {
            var result = new List<Content.PdfTextGlyph>();
            if (_mapping is DeviceEditor)
            {
                // Single-byte path: each input byte becomes one glyph, and its text comes from the
                // mapping.
                for (int i = 0; i < input.Length; i++)
                {
                    var glyph = new Content.PdfTextGlyph();
                    glyph.DisconnectOutline = input[i];
                    glyph.Text = new string(_mapping.GetChars(input[i]));
                    result.Add(glyph);
                }
            }
            else if (_mapping is TreeNodeSite tnSite)
            {
                // The TreeNodeSite mapping splits the whole byte string itself, so no per-byte
                // loop runs here.
                result.AddRange(tnSite.UncheckTreeNode(input));
            }
            else if (_mapping is RegistryStream ddIdentityEncoding)
            {
                for (int i = 0; i < input.Length; i++)
                {
                    var glyph = new Content.PdfTextGlyph();
                    // One- or two-byte path. The single byte is kept as the code only if
                    // ResolveOptions accepts it. The pair that starts at this byte is tried next
                    // and wins when ConnectProcess accepts it.
                    if (ddIdentityEncoding.ResolveOptions(input[i]))
                    {
                        glyph.DisconnectOutline = input[i];
                    }
                    if (i + 1 < input.Length)
                    {
                        // Big-endian pair: bytes 0x01 0x41 give 0x01 * 256 + 0x41 = 321.
                        int index = input[i] * 256 + input[i + 1];
                        if (ddIdentityEncoding.ConnectProcess(index))
                        {
                            // Skips the second byte so that it is not read again as the start of
                            // the next code.
                            i++;
                            glyph.DisconnectOutline = index;
                            glyph.SortGroup = 2;
                        }
                    }
                    char[] values = _mapping.GetChars(glyph.DisconnectOutline);
                    // Codes with no mapping leave Text unset rather than failing.
                    if (values != null)
                    {
                        glyph.Text = new string(values);
                    }
                    result.Add(glyph);
                }
            }
            else if (_mapping is NetworkEventArgs || _mapping is OutlineLayout)
            {
                // Fixed two-byte path. An odd trailing byte is dropped because Length / 2 rounds
                // down: five bytes give two glyphs.
                for (int i = 0; i < input.Length / 2; i++)
                {
                    var glyph = new Content.PdfTextGlyph();
                    glyph.SortGroup = 2;
                    // Bytes 0x30 0x42 give code 0x3042, which is 12354.
                    glyph.DisconnectOutline = input[2 * i] * 256 + input[2 * i + 1];
                    glyph.Text = new string(_mapping.GetChars(glyph.DisconnectOutline));
                    result.Add(glyph);
                }
            }
            else
            {
                for (int i = 0; i < input.Length; i++)
                {
                    var glyph = new Content.PdfTextGlyph();
                    glyph.DisconnectOutline = input[i];
                    // Fallback with no known mapping: the byte value is used directly as a UTF-16
                    // code unit, so 0xE9 becomes U+00E9.
                    glyph.Text = ((char)input[i]).ToString();
                    result.Add(glyph);
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses the base encoding from the /Encoding entry and then layers a ToUnicode CMap on
        /// top when one is present. The order matters: the RegistryStream must be in _mapping
        /// before ParseToUnicode runs, because its helpers cast _mapping to record code widths.
        /// </summary>
        private Core.Encodings.PdfEncoding LoadEncoding(Core.Cos.PdfCosDictionary font, Core.Encodings.PdfEncodingCollection wrapper)
        {
            // The name overload of ApplyEncoding leaves _mapping untouched for names it does not
            // know. Clearing it here lets the null check after that call detect an unmatched name.
            _mapping = null;
            bool isTrueType = false;

            if (font[PdfNames.Encoding] != null)
            {
                if (font[PdfNames.Encoding] is Core.Cos.PdfCosName encodingName)
                {
                    // isTrueType can only become true when /Encoding is the WinAnsiEncoding name.
                    // A dictionary encoding or a missing /Encoding keeps it false.
                    isTrueType = encodingName.Value == PdfNames.WinAnsiEncoding.Value;
                    if (isTrueType)
                    {
                        if (font[PdfNames.FontDescriptor] is Core.Cos.PdfCosDictionary descriptorElement)
                        {
                            Core.Cos.PdfCosStream fontProgramStream = descriptorElement[PdfNames.FontFile] as Core.Cos.PdfCosStream;
                            Core.Cos.PdfCosStream type2FontStream = descriptorElement[PdfNames.FontFile2] as Core.Cos.PdfCosStream;
                            Core.Cos.PdfCosStream type3FontStream = descriptorElement[PdfNames.FontFile3] as Core.Cos.PdfCosStream;
                            // With a descriptor present, the flag stays true only if none of
                            // FontFile, FontFile2 or FontFile3 is a stream. Without a descriptor
                            // dictionary, it stays true.
                            isTrueType = fontProgramStream == null && type2FontStream == null && type3FontStream == null;
                        }
                    }


                    // Passing false selects the shared instances. That is safe here because name
                    // encodings add no Differences entries.
                    ApplyEncoding(encodingName, false);
                    if (_mapping == null)
                    {
                        if (wrapper != null)
                        {
                            // Names that ApplyEncoding does not know are looked up in the caller's
                            // collection by EncodingName. The first match wins, and with no match
                            // _mapping stays null.
                            for (int i = 0; i < wrapper.Count; i++)
                            {
                                if (encodingName.Value == wrapper[i].EncodingName)
                                {
                                    _mapping = wrapper[i];
                                    break;
                                }
                            }
                        }
                    }
                }

                else if (font[PdfNames.Encoding] is Core.Cos.PdfCosDictionary encoding)
                {
                    // Dictionary encodings build a private base encoding and apply its Differences
                    // array to it.
                    ApplyEncoding(encoding);
                }
            }
            else
            {
                //Default encoding
                ApplyEncoding(PdfNames.WinAnsiEncoding, false);
            }

            Core.Cos.PdfCosStream cmap = font[PdfNames.ToUnicode] as Core.Cos.PdfCosStream;
            // When isTrueType is set, the ToUnicode stream is ignored, so a WinAnsiEncoding font
            // with no embedded font program keeps its plain base encoding.
            if (!isTrueType && cmap != null)
            {
                // The previous mapping is passed on only if it is a DeviceEditor. Otherwise the
                // `as` cast passes null.
                _mapping = new RegistryStream(_mapping as DeviceEditor);
                ParseToUnicode(cmap);
            }

            return _mapping;
        }

        /// <summary>
        /// Sets _mapping from a known encoding name and does nothing for any other name.
        /// shouldDoCoding picks a fresh instance, which can then be changed, over the shared one.
        /// It only affects the three single-byte groups.
        /// </summary>
        private void ApplyEncoding(Core.Cos.PdfCosName encodingName, bool shouldDoCoding)
        {
            switch (encodingName.Value)
            {
                case "/StandardEncoding":
                case "/AdobeStandardEncoding":
                case "/WinAnsiEncoding":
                    {
                        // StandardEncoding and AdobeStandardEncoding get the same mapping as
                        // WinAnsiEncoding here.
                        _mapping = shouldDoCoding ? (Core.Encodings.PdfEncoding)new DriveTree() : BitmapManager.Instance;
                    }
                    break;
                case "/PDFDocEncoding":
                    {
                        _mapping = shouldDoCoding ? (Core.Encodings.PdfEncoding)new ViewStack() : ViewStack.SortAspect;
                    }
                    break;
                case "/MacRomanEncoding":
                    {
                        _mapping = shouldDoCoding ? (Core.Encodings.PdfEncoding)new QueueManager() : QueueManager.Instance;
                    }
                    break;
                // Encoding are doing nothing for 2-byte encodings
                // for such fonts the character codes are treated un-mapped
                case "/UniGB-UCS2-H":
                // All of these names select the same shared OutlineLayout, which BatchBuildIcon
                // reads as fixed two-byte codes.
                case "/UniGB-UCS2-V":
                case "/UniGB-UTF16-H":
                case "/UniGB-UTF16-V":
                case "/UniCNS-UCS2-H":
                case "/UniCNS-UCS2-V":
                case "/UniCNS-UTF16-H":
                case "/UniCNS-UTF16-V":
                case "/UniJIS-UCS2-H":
                case "/UniJIS-UCS2-V":
                case "/UniJIS-UCS2-HW-H":
                case "/UniJIS-UCS2-HW-V":
                case "/UniJIS-UTF16-H":
                case "/UniJIS-UTF16-V":
                case "/UniKS-UCS2-H":
                case "/UniKS-UCS2-V":
                case "/UniKS-UTF16-H":
                case "/UniKS-UTF16-V":
                case "/Identity-H":
                case "/Identity-V":
                    {
                        _mapping = OutlineLayout.Instance;
                    }
                    break;
                case "/90ms-RKSJ-H":
                case "/90ms-RKSJ-V":
                    {
                        // These two names get a new WindowTree on every call, whatever the value
                        // of shouldDoCoding.
                        _mapping = new WindowTree();
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a base encoding owned by this font and then overwrites single codes from the
        /// Differences array. A missing or unknown BaseEncoding ends up as WinAnsiEncoding.
        /// </summary>
        private void ApplyEncoding(Core.Cos.PdfCosDictionary encodingDictionary)
        {
            Core.Cos.PdfCosName baseEncodingName = encodingDictionary[PdfNames.BaseEncoding] as Core.Cos.PdfCosName;
            if (baseEncodingName == null)
            {
                //Default encoding 
                baseEncodingName = PdfNames.WinAnsiEncoding;
            }

            // Passing true builds a new encoding instance instead of the shared Instance one, so
            // the Differences entries below are written into a mapping owned by this font.
            ApplyEncoding(baseEncodingName, true);
            // _mapping was cleared by LoadEncoding, so null here means the base name was not
            // recognised.
            if (_mapping == null)
            {
                ApplyEncoding(PdfNames.WinAnsiEncoding, true);
            }

            Core.Cos.PdfCosArray differences = encodingDictionary[PdfNames.Differences] as Core.Cos.PdfCosArray;
            if (differences != null)
            {
                // Differences mixes numbers and names. A number sets the current code, and each
                // following name maps that code and then moves to the next one: [32 /space /A]
                // maps 32 to space and 33 to A.
                int curCode = 0;
                for (int i = 0; i < differences.Length; i++)
                {
                    Core.Cos.PdfCosName glyphName = differences[i] as Core.Cos.PdfCosName;
                    if (glyphName != null)
                    {
                        // Name values keep their leading slash, so "/space" is looked up as
                        // "space".
                        string uniname = glyphName.Value.Substring(1);
                        // Drops a ".sc" suffix so that "a.sc" resolves like "a".
                        if (uniname.EndsWith(".sc"))
                        {
                            uniname = uniname.Remove(uniname.Length - 3);
                        }

                        // The glyph list is tried first. The uni and u forms below are read only
                        // for names it does not contain.
                        if (Core.Encodings.PdfAdobeGlyphList.SortCommand.TryGetValue(uniname, out char diffValue))
                        {
                            _mapping.AddMapping(curCode, diffValue.ToString());
                        }
                        else
                        {
                            //uniXXXX and uXXXX(XX)
                            if (uniname.StartsWith("uni"))
                            {
                                uniname = uniname.Substring(3);
                                // Only exactly four hex digits are accepted: "uni0042" maps to
                                // 'B', while "uni00420043" adds nothing.
                                if (uniname.Length == 4)
                                {
                                    if (int.TryParse(uniname, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out int uniNumberValue))
                                    {
                                        _mapping.AddMapping(curCode, ((char)uniNumberValue).ToString());
                                    }
                                }
                            }
                            else if (uniname.StartsWith("u"))
                            {
                                uniname = uniname.Substring(1);
                                // The u form takes any number of hex digits. "u1F600" is 0x1F600,
                                // which is above 0xFFFF, so it is stored as a surrogate pair by
                                // ConvertFromUtf32.
                                if (uniname.Length > 0)
                                {
                                    if (int.TryParse(uniname, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out int uniNumberValue))
                                    {
                                        if (uniNumberValue < 0x10000)
                                        {
                                            // Values in the surrogate range 0xD800 to 0xDFFF are
                                            // skipped, since on their own they do not form a valid
                                            // character.
                                            if ((uniNumberValue < 0xd800) || (uniNumberValue > 0xdfff))
                                            {
                                                _mapping.AddMapping(curCode, ((char)uniNumberValue).ToString());
                                            }
                                        }
                                        else if (uniNumberValue <= 0x10ffff)
                                        {
                                            _mapping.AddMapping(curCode, char.ConvertFromUtf32(uniNumberValue));
                                        }
                                    }
                                }
                            }
                        }
                        // The code moves on even when the name produced no mapping, so later names
                        // still land on the right codes.
                        curCode++;
                    }
                    else
                    {
                        Core.Cos.PdfCosNumber curCodeElement = differences[i] as Core.Cos.PdfCosNumber;
                        if (curCodeElement != null)
                        {
                            // The number is truncated to an int, and mapping continues from that
                            // code.
                            curCode = (int)curCodeElement.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ToUnicode CMap token by token. Hex tokens are written as "&lt;HEX&gt;" into
        /// output, and other operand bytes are copied raw. Once an entry has all its operands, it
        /// goes to the matching parser. Parsing stops when the lexer returns a negative length or
        /// yields previousLog or childHandler.
        /// </summary>
        private void ParseToUnicode(Core.Cos.PdfCosStream input)
        {
            byte[] buffer = new byte[0x4000];
            byte[] output = new byte[0x4000];
            int outputPosition = 0;
            // Uppercase hex digit characters, indexed by nibble value.
            byte[] tmp = { (byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5', (byte)'6', (byte)'7', (byte)'8', (byte)'9', (byte)'A', (byte)'B', (byte)'C', (byte)'D', (byte)'E', (byte)'F' };

            // These flags track which begin/end section is open. They decide which parser a
            // finished group of operands goes to.
            bool hasBfRange = false;
            bool hasCidRange = false;
            bool hasBfChar = false;

            bool eof = false;
            int bytesRead = 0;
            // Counts the hex operands collected for the current entry: two for bfchar and three
            // for the range forms.
            int tokenType = 0;
            PdfBlockStream decoded = input.DecodedStream as PdfBlockStream;
            var memoryBlock = new MenuContext(decoded);
            while (!eof)
            {
                bytesRead = memoryBlock.Lexer.NextToken(buffer, out ContextHelper tokenEnum);
                if (bytesRead < 0)
                {
                    eof = true;
                    break;
                }
                switch (tokenEnum)
                {
                    case ContextHelper.keywordsMap:
                        {
                            // The token bytes are decoded as text and compared with the CMap
                            // section keywords. Each begin keyword also throws away any partly
                            // collected operands.
                            string command = BitmapManager.Instance.Decode(buffer, 0, bytesRead);
                            if (command == "beginbfchar")
                            {
                                hasBfChar = true;
                                tokenType = 0;
                                outputPosition = 0;
                            }

                            if (command == "beginbfrange")
                            {
                                hasBfRange = true;
                                tokenType = 0;
                                outputPosition = 0;
                            }

                            if (command == "begincidrange")
                            {
                                hasCidRange = true;
                                tokenType = 0;
                                outputPosition = 0;
                            }

                            // End keywords only clear their flag and leave output as it is. The
                            // next begin keyword or a finished entry resets it.
                            if (command == "endbfchar")
                            {
                                hasBfChar = false;
                            }

                            if (command == "endbfrange")
                            {
                                hasBfRange = false;
                            }

                            if (command == "endcidrange")
                            {
                                hasCidRange = false;
                            }
                        }
                        break;
                    case ContextHelper.cancelPosition:
                        {
                            // Each byte needs two hex digits, plus one byte for each bracket.
                            EnsureCapacity(ref output, outputPosition + 2 * bytesRead + 2);
                            output[outputPosition++] = (byte)'<';
                            for (int h = 0; h < bytesRead; h++)
                            {
                                // Byte 0x4A is written as tmp[4] and tmp[10], giving "4A", so the
                                // token becomes "<4A>".
                                output[outputPosition++] = tmp[buffer[h] / 16];
                                output[outputPosition++] = tmp[buffer[h] % 16];
                            }
                            output[outputPosition++] = (byte)'>';

                            tokenType++;
                            // A bfchar entry is complete after two hex operands. Outside any open
                            // section, pairs are dropped. Inside a range section, collection goes
                            // on to a third operand.
                            if (tokenType == 2)
                            {
                                if (hasBfChar)
                                {
                                    ParseBfChar(output, outputPosition);
                                    tokenType = 0;
                                    outputPosition = 0;
                                }
                                else if (!(hasBfRange | hasCidRange))
                                {
                                    // Hex pairs that arrive outside bfchar, bfrange and cidrange
                                    // sections are dropped here, so they never reach a parser.
                                    tokenType = 0;
                                    outputPosition = 0;
                                }
                            }

                            // The third hex operand completes a range entry whose destination is a
                            // single hex string.
                            if (tokenType == 3)
                            {
                                if (hasBfRange)
                                {
                                    ParseBfRange(output, outputPosition);
                                }
                                else if (hasCidRange)
                                {
                                    ParseCidRange(output, outputPosition);
                                }
                                tokenType = 0;
                                outputPosition = 0;
                            }
                        }
                        break;
                    // Collects a mixed run of tokens until containerInstance, previousLog or
                    // childHandler arrives. The raw bytes of namesLength tokens are copied
                    // unchanged, so any '[' or ']' they hold reaches ParseBfRange's array
                    // handling.
                    case ContextHelper.namesLength:
                        {
                            while (tokenEnum != ContextHelper.containerInstance && tokenEnum != ContextHelper.previousLog && tokenEnum != ContextHelper.childHandler)
                            {
                                if (tokenEnum == ContextHelper.namesLength)
                                {
                                    EnsureCapacity(ref output, outputPosition + bytesRead);
                                    System.Array.Copy(buffer, 0, output, outputPosition, bytesRead);
                                    outputPosition += bytesRead;
                                }
                                else if (tokenEnum == ContextHelper.cancelPosition)
                                {
                                    EnsureCapacity(ref output, outputPosition + 2 * bytesRead + 2);
                                    output[outputPosition++] = (byte)'<';
                                    for (int k = 0; k < bytesRead; k++)
                                    {
                                        output[outputPosition++] = tmp[buffer[k] / 16];
                                        output[outputPosition++] = tmp[buffer[k] % 16];
                                    }
                                    output[outputPosition++] = (byte)'>';
                                }
                                // The next token is read inside this loop, so the outer loop does
                                // not see the tokens consumed here.
                                bytesRead = memoryBlock.Lexer.NextToken(buffer, out tokenEnum);
                            }

                            // The run is closed only by containerInstance. Its bytes are appended
                            // and the entry is parsed as a bfrange. The other two end tokens stop
                            // the whole CMap read.
                            if (tokenEnum == ContextHelper.containerInstance)
                            {
                                EnsureCapacity(ref output, outputPosition + bytesRead);
                                System.Array.Copy(buffer, 0, output, outputPosition, bytesRead);
                                outputPosition += bytesRead;
                                if (hasBfRange)
                                {
                                    ParseBfRange(output, outputPosition);
                                }
                                tokenType = 0;
                                outputPosition = 0;
                            }
                            else
                            {
                                eof = true;
                            }
                        }
                        break;
                    case ContextHelper.addressPosition:
                        {
                            // Within a cidrange, this token's raw bytes follow the two hex codes.
                            // ParseCidRange reads them as decimal digits: "<0020><007E>1" maps
                            // 0x20 onward starting from character 1.
                            if (hasCidRange)
                            {
                                EnsureCapacity(ref output, outputPosition + bytesRead);
                                for (int n = 0; n < bytesRead; n++)
                                {
                                    output[outputPosition++] = buffer[n];
                                }
                                ParseCidRange(output, outputPosition);
                                tokenType = 0;
                                outputPosition = 0;
                            }
                        }
                        break;
                    // Either token ends parsing. Entries already passed to the parsers stay in
                    // _mapping.
                    case ContextHelper.previousLog:
                    case ContextHelper.childHandler:
                        {
                            eof = true;
                        }
                        break;
                    default:
                        {
                            //do nothing
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Grows the buffer to the larger of the required size and double its current length:
        /// 0x4000 needing 0x4001 becomes 0x8000.
        /// </summary>
        private static void EnsureCapacity(ref byte[] output, int required)
        {
            if (required > output.Length)
            {
                Array.Resize(ref output, Math.Max(required, output.Length * 2));
            }
        }

        /// <summary>
        /// Parses one rebuilt bfrange entry such as "&lt;0041&gt;&lt;0043&gt;&lt;0061&gt;" or
        /// "&lt;0041&gt;&lt;0042&gt;[&lt;0061&gt;&lt;0062&gt;]". It maps every code from the first
        /// value up to the second one.
        /// </summary>
        private void ParseBfRange(byte[] bytes, int length)
        {
            // from holds the range start and end, and counts holds their widths in bytes.
            int[] from = new int[2];
            int[] counts = new int[2];
            int fromCnt = 0;
            // Each destination string in tos is a list of 16-bit units. A single string becomes
            // one entry, and an array gives one entry per string.
            List<List<char>> tos = new List<List<char>>();
            List<char> to = new List<char>();
            int value = 0;
            int count = 0;
            bool inString = false;
            bool inArray = false;
            for (int i = 0; i < length; i++)
            {
                if (bytes[i] == '<')
                {
                    inString = true;
                }
                else if (bytes[i] == '>')
                {
                    inString = false;
                    // After both source codes, every string is a destination. A group shorter than
                    // four digits at '>' is still added as one unit.
                    if (inArray)
                    {
                        if (count > 0)
                        {
                            to.Add((char)value);
                            value = 0;
                            count = 0;
                        }
                        tos.Add(to);
                        to = new List<char>();
                    }
                    else
                    {
                        // The code width in bytes is half its hex digits: <0041> gives 2. It is
                        // stored per code through SetCodeKind.
                        counts[fromCnt] = count / 2;
                        // Once two source codes are read, the strings that follow are
                        // destinations, even when no '[' comes before them.
                        from[fromCnt++] = value;
                        if (fromCnt >= 2)
                        {
                            inArray = true;
                        }
                    }
                    value = 0;
                    count = 0;                    
                }
                else if (bytes[i] == '[')
                {
                    inArray = true;
                }
                else if (bytes[i] == ']')
                {
                    inArray = false;
                }
                else if (inString)
                {
                    // Each hex digit shifts the running value by four bits. Adding its digit value
                    // gives "0041" as 0x41.
                    value = (value << 4) + DomainLoader.HexValue(bytes[i]);
                    count++;
                    // Inside destinations, every four digits form one UTF-16 unit, so "00660066"
                    // becomes "ff".
                    if (count == 4 & inArray)
                    {
                        to.Add((char)value);
                        value = 0;
                        count = 0;
                    }
                }
            }

            // Eight or more hex digits can push the start code negative while it accumulates. In
            // that case nothing is mapped.
            if (from[0] < 0)
            {
                return;
            }
            // Caps the range end at 0xFFFF, so "<FF00><1FFFF>" stops at 0xFFFF.
            int last = Math.Min(from[1], MaxCharCode);

            // A single destination is incremented for each code. An empty destination string maps
            // nothing.
            if (tos.Count == 1)
            {
                List<char> lastTo = tos[0];
                if (lastTo.Count > 0)
                {
                    int lastChar = lastTo[lastTo.Count - 1];
                    // "<0041><0043><0061>" maps 0x41 to "a", 0x42 to "b" and 0x43 to "c". For
                    // "<00660066>", only the last unit advances, giving "ff", then "fg".
                    for (int i = from[0]; i <= last; i++)
                    {
                        string toString = new string(lastTo.ToArray());
                        _mapping.AddMapping(i, toString);
                        (_mapping as RegistryStream).SetCodeKind(i, counts[0]);
                        lastChar++;
                        // The last unit is changed in place, so the string for the next code is
                        // built from the advanced list.
                        lastTo[lastTo.Count - 1] = (char)lastChar;
                    }
                }
            }
            else
            {
                // In the array form, the i-th code takes the i-th string, and the loop stops at
                // whichever runs out first. With no destinations, nothing is mapped.
                for (int i = from[0]; i <= last && i - from[0] < tos.Count; i++)
                {
                    string toString = new string(tos[i - from[0]].ToArray());
                    _mapping.AddMapping(i, toString);
                    (_mapping as RegistryStream).SetCodeKind(i, counts[0]);
                }
            }
        }

        /// <summary>
        /// Parses one rebuilt cidrange entry. It reads like ParseBfRange, but it has no bracket
        /// handling, and bytes outside "&lt;&gt;" are read as a decimal number that gives the first
        /// character.
        /// </summary>
        private void ParseCidRange(byte[] bytes, int length)
        {
            int[] from = new int[2];
            int[] counts = new int[2];
            int fromCnt = 0;
            List<List<char>> tos = new List<List<char>>();
            List<char> to = new List<char>();
            int value = 0;
            int count = 0;
            bool inString = false;
            bool inArray = false;
            for (int i = 0; i < length; i++)
            {
                if (bytes[i] == '<')
                {
                    inString = true;
                }
                else if (bytes[i] == '>')
                {
                    inString = false;
                    if (inArray)
                    {
                        if (count > 0)
                        {
                            to.Add((char)value);
                            value = 0;
                            count = 0;
                        }
                        tos.Add(to);
                        to = new List<char>();
                    }
                    else
                    {
                        // The width is half the hex digit count, so "<0020>" gives 2.
                        counts[fromCnt] = count / 2;
                        from[fromCnt++] = value;
                        if (fromCnt >= 2)
                        {
                            inArray = true;
                        }
                    }
                    value = 0;
                    count = 0;
                }
                else if (inString)
                {
                    value = (value << 4) + DomainLoader.HexValue(bytes[i]);
                    count++;
                    if (count == 4 & inArray)
                    {
                        to.Add((char)value);
                        value = 0;
                        count = 0;
                    }

                }
                else
                {
                    // Each byte outside "<>" is read as a decimal digit: "12" gives 1 * 10 + 2 =
                    // 12.
                    value = value * 10 + (bytes[i] - '0');
                }
            }

            if (from[0] < 0)
            {
                return;
            }
            // Codes above 0xFFFF are not mapped, as in ParseBfRange.
            int last = Math.Min(from[1], MaxCharCode);

            for (int i = from[0]; i <= last; i++)
            {
                // Each code i maps to the character numbered by the parsed decimal value plus the
                // offset of i from the range start.
                char newStart = (char)(value + (i - from[0]));
                string toString = newStart.ToString();
                _mapping.AddMapping(i, toString);
                (_mapping as RegistryStream).SetCodeKind(i, counts[0]);

            }
        }

        /// <summary>
        /// Parses one rebuilt bfchar entry, such as "&lt;41&gt;&lt;0041&gt;", into a single
        /// mapping. Here 0x41 maps to "A" and its width is recorded as one byte.
        /// </summary>
        void ParseBfChar(byte[] bytes, int length)
        {
            int[] from = new int[1];
            int[] counts = new int[1];
            int fromCnt = 0;
            List<List<char>> tos = new List<List<char>>();
            List<char> to = new List<char>();
            int value = 0;
            int count = 0;
            bool inString = false;
            bool inArray = false;
            // The source code is read in full. Destination digits are flushed every four, so
            // "<00410042>" gives "AB".
            for (int i = 0; i < length; i++)
            {
                if (bytes[i] == '<')
                {
                    inString = true;
                }
                else if (bytes[i] == '>')
                {
                    inString = false;
                    // Unlike the range parsers, this branch adds no leftover short group. Digits
                    // after the last full group of four are discarded when value is reset.
                    if (inArray)
                    {
                        tos.Add(to);
                        to = new List<char>();
                    }
                    else
                    {
                        counts[fromCnt] = count / 2;
                        from[fromCnt++] = value;
                        // There is only one source code, so every string after it is a
                        // destination.
                        if (fromCnt >= 1)
                        {
                            inArray = true;
                        }
                    }
                    value = 0;
                    count = 0;
                }
                else if (inString)
                {
                    value = (value << 4) + DomainLoader.HexValue(bytes[i]);
                    count++;
                    if (count == 4 & inArray)
                    {
                        to.Add((char)value);
                        value = 0;
                        count = 0;
                    }
                }
            }

            // A mapping is stored only when exactly one destination string was read. Otherwise the
            // entry adds nothing.
            if (tos.Count == 1)
            {
                string toString = new string(tos[0].ToArray());
                _mapping.AddMapping(from[0], toString);
                (_mapping as RegistryStream).SetCodeKind(from[0], counts[0]);
            }
        }
        #endregion [.functions.]
    }
}
