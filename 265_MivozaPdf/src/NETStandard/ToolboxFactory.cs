/*
 * Holds the state used to turn a PDF font dictionary into an encoding, and decodes string bytes
 * into text glyphs with that encoding. ToolboxFactory carries a resource dictionary, extraction
 * options, a collection of named encodings and two caches keyed by font dictionary.
 * CommandDictionary chooses its encoding once, when it is constructed. The base is a named
 * encoding, a Differences-based encoding or the WinAnsi default. When a ToUnicode CMap applies,
 * that base is wrapped in an encoding filled from the CMap's bfchar and bfrange sections.
 * ListStore then splits a byte string into one- or two-byte codes according to the chosen
 * encoding's type and looks up the text for each code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;

using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
	internal class ToolboxFactory
	{
		private PdfCosDictionary resources;

		/// <summary>
		/// Cache keyed by the font dictionary object, so each font gets one decoder; nothing in
		/// this class adds entries to it.
		/// </summary>
		private Dictionary<PdfCosDictionary, CommandDictionary> fontDecoders;

		private Dictionary<PdfCosDictionary, PdfFontMetrics> fontMetrics;

		private PdfEncodingCollection encodings;

		private PdfTextExtractionOptions options;

		internal PdfCosDictionary AttachXmlFile
		{
			get
			{
				return resources;
			}
			set
			{
				resources = value;
			}
		}

		internal Dictionary<PdfCosDictionary, CommandDictionary> IncreaseControl => fontDecoders;

		internal Dictionary<PdfCosDictionary, PdfFontMetrics> CloneDevice => fontMetrics;

		internal PdfEncodingCollection QuoteOutline
		{
			get
			{
				return encodings;
			}
			set
			{
				encodings = value;
			}
		}

		internal PdfTextExtractionOptions DisableEmulator
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		/// <summary>
		/// Both caches start empty; the encoding collection and the options stay null until they
		/// are set through their properties.
		/// </summary>
		internal ToolboxFactory(PdfCosDictionary resources)
		{
			this.resources = resources;
			fontDecoders = new Dictionary<PdfCosDictionary, CommandDictionary>();
			fontMetrics = new Dictionary<PdfCosDictionary, PdfFontMetrics>();
		}
	}
	/// <summary>
	/// Decoding state for a single font; the encoding is fixed at construction and is never
	/// replaced afterwards.
	/// </summary>
	internal class CommandDictionary
	{
		private PdfEncoding encoding;

		internal PdfEncoding BuildDrive => encoding;

		internal CommandDictionary(PdfCosDictionary font, PdfEncodingCollection encodings)
		{
			encoding = CreateEncoding(font, encodings);
		}

		/// <summary>
		/// Decoding depends on the encoding's type: single-byte lookup, delegation to
		/// DomainProvider, mixed one-or-two-byte codes, fixed two-byte codes, or, when no encoding
		/// matched (including null), each byte used directly as a char.
		/// </summary>
		internal List<PdfTextGlyph> ListStore(byte[] data)
		{
			List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();
			if (encoding is PackageDictionary)
			{
				for (int i = 0; i < data.Length; i++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.GenerateAction = data[i];
					glyph.Text = new string(encoding.RemoveFunction(data[i]));
					glyphs.Add(glyph);
				}
			}
			else if ((object)encoding is DomainProvider)
			{
				DomainProvider domainProvider = (object)encoding as DomainProvider;
				glyphs.AddRange(domainProvider.IncreaseControl(data));
			}
			else if (encoding is QueueEditor)
			{
				QueueEditor queueEditor = encoding as QueueEditor;
				for (int j = 0; j < data.Length; j++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.GenerateAction = data[j];
					// For a mixed-width encoding, the two-byte reading is tried first; for
					// example, bytes 0x81 0x40 give code 33088, and both bytes are consumed if the
					// encoding accepts that code.
					if (j + 1 < data.Length)
					{
						int code = data[j] * 256 + data[j + 1];
						if (queueEditor.IsTwoByteCode(code))
						{
							j++;
							glyph.GenerateAction = code;
							glyph.DisconnectDeployment = 2;
						}
					}
					char[] chars = encoding.RemoveFunction(glyph.GenerateAction);
					// A code with no mapping keeps the glyph but leaves its Text unset.
					if (chars != null)
					{
						glyph.Text = new string(chars);
					}
					glyphs.Add(glyph);
				}
			}
			else if (encoding is VectorCollection || encoding is ConditionToken)
			{
				// Bytes are read in big-endian pairs; an odd trailing byte is dropped.
				for (int k = 0; k < data.Length / 2; k++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.DisconnectDeployment = 2;
					glyph.GenerateAction = data[2 * k] * 256 + data[2 * k + 1];
					glyph.Text = new string(encoding.RemoveFunction(glyph.GenerateAction));
					glyphs.Add(glyph);
				}
			}
			else
			{
				for (int l = 0; l < data.Length; l++)
				{
					PdfTextGlyph glyph = new PdfTextGlyph();
					glyph.GenerateAction = data[l];
					glyph.Text = ((char)data[l]).ToString();
					glyphs.Add(glyph);
				}
			}
			return glyphs;
		}

		private PdfEncoding CreateEncoding(PdfCosDictionary font, PdfEncodingCollection encodings)
		{
			// The helpers below assign the field directly, so it is cleared first; the same field
			// is then returned and stored again by the constructor.
			encoding = null;
			bool ignoreToUnicode = false;
			if (font[PdfNames.Encoding] != null)
			{
				if (font[PdfNames.Encoding] is PdfCosName encodingName)
				{
					ignoreToUnicode = encodingName.Value == PdfNames.WinAnsiEncoding.Value;
					// With a named WinAnsi encoding, ToUnicode is ignored unless the font
					// descriptor references an embedded FontFile, FontFile2 or FontFile3 stream;
					// without a descriptor dictionary it is always ignored.
					if (ignoreToUnicode && font[PdfNames.FontDescriptor] is PdfCosDictionary fontDescriptor)
					{
						PdfCosStream fontFile = fontDescriptor[PdfNames.FontFile] as PdfCosStream;
						PdfCosStream fontFile2 = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
						PdfCosStream fontFile3 = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
						ignoreToUnicode = ((fontFile != null) ? fontFile : ((fontFile2 != null) ? fontFile2 : fontFile3)) == null;
					}
					SetPredefinedEncoding(encodingName, false);
					// Names that are not predefined are matched against the caller-supplied
					// collection; the first entry whose name matches wins.
					if (encoding == null && encodings != null)
					{
						for (int i = 0; i < encodings.Count; i++)
						{
							if (encodingName.Value == encodings[i].DisconnectAction)
							{
								encoding = encodings[i];
								break;
							}
						}
					}
				}
				else if (font[PdfNames.Encoding] is PdfCosDictionary encodingDictionary)
				{
					SetDictionaryEncoding(encodingDictionary);
				}
			}
			else
			{
				SetPredefinedEncoding(PdfNames.WinAnsiEncoding, false);
			}
			if (!ignoreToUnicode && font[PdfNames.ToUnicode] is PdfCosStream toUnicode)
			{
				// The wrapper receives the base encoding only when that base is a
				// PackageDictionary; otherwise it receives null. ParseToUnicode relies on the
				// encoding being this wrapper.
				encoding = new QueueEditor(encoding as PackageDictionary);
				ParseToUnicode(toUnicode);
			}
			return encoding;
		}

		/// <summary>
		/// When createCopy is true, a fresh instance is returned so that Differences can modify it
		/// without changing the shared instance. An unrecognised name leaves the encoding
		/// unchanged.
		/// </summary>
		private void SetPredefinedEncoding(PdfCosName encodingName, bool createCopy)
		{
			string name = encodingName.Value;
			switch (name)
			{
			case "/StandardEncoding":
			case "/AdobeStandardEncoding":
			case "/WinAnsiEncoding":
				encoding = createCopy ? (PdfEncoding)new ActivityEventArgs() : PageTree.QuoteOutline;
				break;
			case "/PDFDocEncoding":
				encoding = createCopy ? (PdfEncoding)new DomainStream() : DomainStream.QuoteOutline;
				break;
			case "/MacRomanEncoding":
				encoding = createCopy ? (PdfEncoding)new EditorTree() : EditorTree.QuoteOutline;
				break;
			case "/UniGB-UCS2-H":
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
				// Unicode and Identity CMaps all map to the shared fixed two-byte encoding.
				encoding = ConditionToken.QuoteOutline;
				break;
			case "/90ms-RKSJ-H":
			case "/90ms-RKSJ-V":
				encoding = new ToolboxSettings();
				break;
			}
		}

		private void SetDictionaryEncoding(PdfCosDictionary encodingDictionary)
		{
			PdfCosName baseEncoding = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
			if (baseEncoding == null)
			{
				baseEncoding = PdfNames.WinAnsiEncoding;
			}
			// An unrecognised base encoding falls back to a WinAnsi copy, so Differences always
			// has an encoding to modify.
			SetPredefinedEncoding(baseEncoding, true);
			if (encoding == null)
			{
				SetPredefinedEncoding(PdfNames.WinAnsiEncoding, true);
			}
			if (encodingDictionary[PdfNames.Differences] is PdfCosArray differences)
			{
				int code = 0;
				int index = 0;
				// A number sets the current code, and each following name maps to that code and
				// then increments it; for example, [32 /space /A] maps 32 to space and 33 to A.
				while (index < differences.Length)
				{
					if (differences[index] is PdfCosName glyphName)
					{
						// The leading slash is removed, and a small-caps ".sc" suffix is removed
						// so the plain glyph name is looked up.
						string text = glyphName.Value.Substring(1);
						if (text.EndsWith(".sc"))
						{
							text = text.Remove(text.Length - 3);
						}
						if (PdfAdobeGlyphList.BuildDrive.TryGetValue(text, out var unicode))
						{
							encoding.AttachXmlFile(code, unicode.ToString());
						}
						else if (text.StartsWith("uni"))
						{
							text = text.Substring(3);
							if (text.Length == 4)
							{
								int value = 0;
								if (int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
								{
									encoding.AttachXmlFile(code, ((char)value).ToString());
								}
							}
						}
						else if (text.StartsWith("u"))
						{
							text = text.Substring(1);
							if (text.Length > 0)
							{
								int value = 0;
								if (int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
								{
									if (value <= 65535)
									{
										// Values from 55296 to 57343 are lone surrogates and are
										// skipped; values above 65535 and up to 1114111 become a
										// surrogate pair.
										if (value < 55296 || value > 57343)
										{
											encoding.AttachXmlFile(code, ((char)value).ToString());
										}
									}
									else if (value <= 1114111)
									{
										encoding.AttachXmlFile(code, char.ConvertFromUtf32(value));
									}
								}
							}
						}
						code++;
					}
					else if (differences[index] is PdfCosNumber number)
					{
						code = (int)number.Value;
					}
					index++;
				}
			}
		}

		/// <summary>
		/// The ToUnicode stream is tokenised. Each hex string is written back into cmapData as
		/// "&lt;HEX&gt;" text, using the ASCII hex digits in hexDigits. Once a complete bfchar pair
		/// or bfrange triple has been collected, it is handed to the matching parser.
		/// </summary>
		private void ParseToUnicode(PdfCosStream toUnicode)
		{
			byte[] buffer = new byte[16384];
			byte[] cmapData = new byte[16384];
			int length = 0;
			byte[] hexDigits = new byte[16] { 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 65, 66, 67, 68, 69, 70 };
			bool inBfRange = false;
			bool inBfChar = false;
			PdfBlockStream stream = toUnicode.DecodedStream as PdfBlockStream;
			bool done = false;
			int tokenLength = 0;
			int tokenCount = 0;
			NodeSerializer reader = new NodeSerializer(stream);
			while (!done)
			{
				DirectoryService tokenType = DirectoryService.firstFilter;
				// A negative length ends parsing without error; the token types handled under
				// firstFilter and idList also stop the loop.
				tokenLength = reader.Tokenizer.NextToken(buffer, out tokenType);
				if (tokenLength < 0)
				{
					return;
				}
				switch (tokenType)
				{
				case DirectoryService.filterLength:
					continue;
				case DirectoryService.currentCategory:
					continue;
				case DirectoryService.firstFilter:
				case DirectoryService.idList:
					done = true;
					continue;
				case DirectoryService.childCancel:
					EnsureCapacity(ref cmapData, length + 2 * tokenLength + 2);
					cmapData[length++] = 60;
					for (int i = 0; i < tokenLength; i++)
					{
						cmapData[length++] = hexDigits[buffer[i] / 16];
						cmapData[length++] = hexDigits[buffer[i] % 16];
					}
					cmapData[length++] = 62;
					tokenCount++;
					// Inside bfchar, two strings form a complete source and destination pair.
					// Outside both sections, string pairs are discarded so that stray operands do
					// not accumulate.
					if (tokenCount == 2)
					{
						if (inBfChar)
						{
							ParseBfChar(cmapData, length);
							tokenCount = 0;
							length = 0;
						}
						else if (!inBfRange)
						{
							tokenCount = 0;
							length = 0;
						}
					}
					if (tokenCount == 3)
					{
						if (inBfRange)
						{
							ParseBfRange(cmapData, length);
						}
						tokenCount = 0;
						length = 0;
					}
					continue;
				// An array destination in a bfrange is copied with its raw token bytes, so
				// ParseBfRange can find the bracket bytes 91 and 93. Hex strings inside the array
				// are re-encoded as "<HEX>".
				case DirectoryService.childCaption:
					while (true)
					{
						if (tokenType == DirectoryService.childCaption)
						{
							EnsureCapacity(ref cmapData, length + tokenLength);
							Array.Copy(buffer, 0, cmapData, length, tokenLength);
							length += tokenLength;
						}
						else if (tokenType == DirectoryService.childCancel)
						{
							EnsureCapacity(ref cmapData, length + 2 * tokenLength + 2);
							cmapData[length++] = 60;
							for (int j = 0; j < tokenLength; j++)
							{
								cmapData[length++] = hexDigits[buffer[j] / 16];
								cmapData[length++] = hexDigits[buffer[j] % 16];
							}
							cmapData[length++] = 62;
						}
						tokenLength = reader.Tokenizer.NextToken(buffer, out tokenType);
						if (tokenType == DirectoryService.captionInstance || tokenType == DirectoryService.firstFilter || tokenType == DirectoryService.idList)
						{
							break;
						}
					}
					if (tokenType == DirectoryService.captionInstance)
					{
						EnsureCapacity(ref cmapData, length + tokenLength);
						Array.Copy(buffer, 0, cmapData, length, tokenLength);
						length += tokenLength;
						if (inBfRange)
						{
							ParseBfRange(cmapData, length);
						}
						tokenCount = 0;
						length = 0;
					}
					else
					{
						done = true;
					}
					continue;
				case DirectoryService.firstManager:
					break;
				default:
					continue;
				}
				// Keyword tokens switch the section flags; each begin keyword also clears any
				// partly collected operands.
				string text = PageTree.QuoteOutline.ConnectGroup(buffer, 0, tokenLength);
				if (text == "beginbfchar")
				{
					inBfChar = true;
					tokenCount = 0;
					length = 0;
				}
				if (text == "beginbfrange")
				{
					inBfRange = true;
					tokenCount = 0;
					length = 0;
				}
				if (text == "endbfchar")
				{
					inBfChar = false;
				}
				if (text == "endbfrange")
				{
					inBfRange = false;
				}
			}
		}

		/// <summary>
		/// Growth at least doubles the buffer; for example, needing 16390 bytes in a 16384-byte
		/// buffer gives 32768.
		/// </summary>
		private static void EnsureCapacity(ref byte[] data, int required)
		{
			if (required > data.Length)
			{
				Array.Resize(ref data, Math.Max(required, data.Length * 2));
			}
		}

		/// <summary>
		/// Byte 60 opens a hex string and byte 62 closes it. The first two strings are the range
		/// bounds, and their byte length is half their digit count. Every later string is a
		/// destination, read in UTF-16 units of four digits.
		/// </summary>
		private void ParseBfRange(byte[] data, int length)
		{
			int[] rangeBounds = new int[2];
			int[] codeLengths = new int[2];
			int boundCount = 0;
			List<List<char>> destinations = new List<List<char>>();
			List<char> destination = new List<char>();
			int value = 0;
			int digitCount = 0;
			bool inHex = false;
			bool inDestination = false;
			for (int i = 0; i < length; i++)
			{
				if (data[i] == 60)
				{
					inHex = true;
					continue;
				}
				if (data[i] == 62)
				{
					inHex = false;
					if (inDestination)
					{
						// A destination ending in fewer than four digits still adds those digits
						// as one final char.
						if (digitCount > 0)
						{
							destination.Add((char)value);
							value = 0;
							digitCount = 0;
						}
						destinations.Add(destination);
						destination = new List<char>();
					}
					else if (boundCount < 2)
					{
						codeLengths[boundCount] = digitCount / 2;
						rangeBounds[boundCount++] = value;
						if (boundCount >= 2)
						{
							inDestination = true;
						}
					}
					value = 0;
					digitCount = 0;
					continue;
				}
				if (data[i] == 91)
				{
					inDestination = true;
					continue;
				}
				if (data[i] == 93)
				{
					inDestination = false;
					continue;
				}
				if (!inHex)
				{
					continue;
				}
				value = (value << 4) + OptionsQueue.HexValue(data[i]);
				digitCount++;
				if (digitCount == 4 && inDestination)
				{
					destination.Add((char)value);
					value = 0;
					digitCount = 0;
				}
			}
			if (rangeBounds[0] < 0)
			{
				return;
			}
			// Codes above 65535 are not mapped.
			int lastCode = Math.Min(rangeBounds[1], 65535);
			if (destinations.Count == 1)
			{
				List<char> firstDestination = destinations[0];
				if (firstDestination.Count > 0)
				{
					int lastChar = firstDestination[firstDestination.Count - 1];
					// A single destination is incremented in its last char for each code; for
					// example, <0020> <0022> <0041> maps 0x20, 0x21 and 0x22 to A, B and C.
					for (int j = rangeBounds[0]; j <= lastCode; j++)
					{
						string text = new string(firstDestination.ToArray());
						encoding.AttachXmlFile(j, text);
						(encoding as QueueEditor).SetCodeLength(j, codeLengths[0]);
						lastChar++;
						firstDestination[firstDestination.Count - 1] = (char)lastChar;
					}
					return;
				}
			}
			else
			{
				// With an array, each code takes the next array entry, stopping at the end of the
				// range or of the array, whichever comes first.
				for (int k = rangeBounds[0]; k <= lastCode && k - rangeBounds[0] < destinations.Count; k++)
				{
					string text = new string(destinations[k - rangeBounds[0]].ToArray());
					encoding.AttachXmlFile(k, text);
					(encoding as QueueEditor).SetCodeLength(k, codeLengths[0]);
				}
			}
		}

		/// <summary>
		/// Reads one source code followed by its destination, whose chars are taken four hex digits
		/// at a time; for example, &lt;01&gt; &lt;0041&gt; maps one-byte code 1 to "A".
		/// </summary>
		private void ParseBfChar(byte[] data, int length)
		{
			int[] codes = new int[1];
			int[] codeLengths = new int[1];
			int codeCount = 0;
			List<List<char>> destinations = new List<List<char>>();
			List<char> destination = new List<char>();
			int value = 0;
			int digitCount = 0;
			bool inHex = false;
			bool inDestination = false;
			for (int i = 0; i < length; i++)
			{
				if (data[i] == 60)
				{
					inHex = true;
					continue;
				}
				if (data[i] == 62)
				{
					inHex = false;
					if (inDestination)
					{
						destinations.Add(destination);
						destination = new List<char>();
					}
					else
					{
						codeLengths[codeCount] = digitCount / 2;
						codes[codeCount++] = value;
						if (codeCount >= 1)
						{
							inDestination = true;
						}
					}
					value = 0;
					digitCount = 0;
				}
				else if (inHex)
				{
					value = (value << 4) + OptionsQueue.HexValue(data[i]);
					digitCount++;
					if (digitCount == 4 && inDestination)
					{
						destination.Add((char)value);
						value = 0;
						digitCount = 0;
					}
				}
			}
			// A mapping is stored only when exactly one destination string was found.
			if (destinations.Count == 1)
			{
				string text = new string(destinations[0].ToArray());
				encoding.AttachXmlFile(codes[0], text);
				(encoding as QueueEditor).SetCodeLength(codes[0], codeLengths[0]);
			}
		}
	}
}
