/*
 * Loads a PostScript Type 1 font program from a stream and gives its glyph programs and encoding
 * to the shared font base class. Load reads the cleartext header up to "eexec", then reads the
 * rest of the stream and skips any PFB segment header. It decrypts that part with the eexec key
 * and parses FontMatrix, FontBBox and Encoding from the cleartext, then lenIV, Subrs and
 * CharStrings from the decrypted bytes. The results go into two dictionaries and two 256-entry
 * name tables, which GetCharString, GetSubr and RebuildDevice read later. All token readers share
 * one scratch buffer and move a single cursor, so parsing is strictly sequential, and Load must
 * run before the lookups return anything but null.
 */
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class BookmarkInfo : DomainContext
	{
		/// <summary>
		/// Set only when the token after /Encoding is exactly "StandardEncoding"; a custom encoding
		/// array leaves it false.
		/// </summary>
		private bool _hasStandardEncodingData;
		/// <summary>
		/// Replaced by the first six numbers after /FontMatrix when at least six are present; Load
		/// derives the units per em from its M11 entry.
		/// </summary>
		private PdfMatrix _fontMatrix;
		/// <summary>
		/// Shared 1024-byte scratch area for every token read; each ReadToken or ReadInteger call
		/// overwrites it, so a caller must use the bytes before the next read.
		/// </summary>
		private byte[] _temporarybuffer;
		private string[] _fontEncodingTable;
		private string[] _standardEncodingTable;
		/// <summary>
		/// Count of leading bytes dropped from each decrypted subr and charstring; it is 4 unless
		/// the font's /lenIV entry replaces it.
		/// </summary>
		private int _lenIV;
		/// <summary>
		/// Bad-character shift table for GetProgramSegmentOffset, indexed by byte value and rebuilt
		/// for every search.
		/// </summary>
		private int[] _shiftTable;
		/// <summary>
		/// Decrypted subroutine programs keyed by their dup index; a repeated index keeps the last
		/// one parsed.
		/// </summary>
		private Dictionary<int, byte[]> _subrsDictionary;
		/// <summary>
		/// Decrypted glyph programs keyed by glyph name without the leading slash; its count
		/// becomes the number of symbols after Load.
		/// </summary>
		private Dictionary<string, byte[]> _charStringsDictionary;
		private OtfEncodingRecordTable[] _encodingRecords;

		internal BookmarkInfo()
		{
			// Default matrix stays in place when the font has no usable /FontMatrix.
			_fontMatrix = new PdfMatrix();
			_temporarybuffer = new byte[1024];
			_shiftTable = new int[256];
			_lenIV = 4;
			_subrsDictionary = new Dictionary<int, byte[]>();
			_charStringsDictionary = new Dictionary<string, byte[]>();

			namesLength = SymbolStream.activeWrapper;
			// Both name tables start with identical contents; a custom /Encoding in the font later
			// overwrites the same slots in both.
			InitializeStandardEncoding();
			InitializeFontEncoding();
		}

		/// <summary>
		/// True only after Load has found "/Encoding StandardEncoding" in the cleartext header.
		/// </summary>
		internal bool RebuildAspect => _hasStandardEncodingData;

		/// <summary>
		/// Returns the live array, so entries written by a custom /Encoding show through here.
		/// </summary>
		internal override string[] BuildBitmap => _standardEncodingTable;

		internal override OtfEncodingRecordTable[] EncodingRecords => _encodingRecords;

		// Determines whether specified stream could contains font program of postscript type 1 font program.
		internal static bool IsType1FontProgram(Stream the41Device)
		{
			// Reads at most 24 bytes and leaves the stream advanced by that many, so a caller has
			// to reposition it before loading. Bytes that are not filled stay zero.
			byte[] start = new byte[24];
			the41Device.Read(start, 0, start.Length);

			// 24 bytes is enough for a PFB file: its 6-byte segment header plus the 14-character
			// "%!PS-AdobeFont" marker end at byte 20.
			string startString = Encoding.UTF8.GetString(start, 0, start.Length);

			// type 1 font program always should start with the sequence shown below.
			if (startString.IndexOf("%!FontType", StringComparison.Ordinal) == -1)
			{
				// Falls back to the second marker; the result is false only when neither string
				// appears in the first 24 bytes.
				return (startString.IndexOf("%!PS-AdobeFont", StringComparison.Ordinal) != -1);
			}

			return true;
		}

		private void InitializeStandardEncoding()
		{
			// 256 entries cover every single-byte code; codes not assigned below keep ".notdef".
			_standardEncodingTable = new string[256];
			for (int i = 0; i < _standardEncodingTable.Length; i++)
				_standardEncodingTable[i] = ".notdef";

			_standardEncodingTable[32] = "space";
			_standardEncodingTable[33] = "exclam";
			_standardEncodingTable[34] = "quotedbl";
			_standardEncodingTable[35] = "numbersign";
			_standardEncodingTable[36] = "dollar";
			_standardEncodingTable[37] = "percent";
			_standardEncodingTable[38] = "ampersand";
			_standardEncodingTable[39] = "quoteright";
			_standardEncodingTable[40] = "parenleft";
			_standardEncodingTable[41] = "parenright";
			_standardEncodingTable[42] = "asterisk";
			_standardEncodingTable[43] = "plus";
			_standardEncodingTable[44] = "comma";
			_standardEncodingTable[45] = "hyphen";
			_standardEncodingTable[46] = "period";
			_standardEncodingTable[47] = "slash";
			_standardEncodingTable[48] = "zero";
			_standardEncodingTable[49] = "one";
			_standardEncodingTable[50] = "two";
			_standardEncodingTable[51] = "three";
			_standardEncodingTable[52] = "four";
			_standardEncodingTable[53] = "five";
			_standardEncodingTable[54] = "six";
			_standardEncodingTable[55] = "seven";
			_standardEncodingTable[56] = "eight";
			_standardEncodingTable[57] = "nine";
			_standardEncodingTable[58] = "colon";
			_standardEncodingTable[59] = "semicolon";
			_standardEncodingTable[60] = "less";
			_standardEncodingTable[61] = "equal";
			_standardEncodingTable[62] = "greater";
			_standardEncodingTable[63] = "question";
			_standardEncodingTable[64] = "at";
			_standardEncodingTable[65] = "A";
			_standardEncodingTable[66] = "B";
			_standardEncodingTable[67] = "C";
			_standardEncodingTable[68] = "D";
			_standardEncodingTable[69] = "E";
			_standardEncodingTable[70] = "F";
			_standardEncodingTable[71] = "G";
			_standardEncodingTable[72] = "H";
			_standardEncodingTable[73] = "I";
			_standardEncodingTable[74] = "J";
			_standardEncodingTable[75] = "K";
			_standardEncodingTable[76] = "L";
			_standardEncodingTable[77] = "M";
			_standardEncodingTable[78] = "N";
			_standardEncodingTable[79] = "O";
			_standardEncodingTable[80] = "P";
			_standardEncodingTable[81] = "Q";
			_standardEncodingTable[82] = "R";
			_standardEncodingTable[83] = "S";
			_standardEncodingTable[84] = "T";
			_standardEncodingTable[85] = "U";
			_standardEncodingTable[86] = "V";
			_standardEncodingTable[87] = "W";
			_standardEncodingTable[88] = "X";
			_standardEncodingTable[89] = "Y";
			_standardEncodingTable[90] = "Z";
			_standardEncodingTable[91] = "bracketleft";
			_standardEncodingTable[92] = "backslash";
			_standardEncodingTable[93] = "bracketright";
			_standardEncodingTable[94] = "asciicircum";
			_standardEncodingTable[95] = "underscore";
			_standardEncodingTable[96] = "quoteleft";
			_standardEncodingTable[97] = "a";
			_standardEncodingTable[98] = "b";
			_standardEncodingTable[99] = "c";
			_standardEncodingTable[100] = "d";
			_standardEncodingTable[101] = "e";
			_standardEncodingTable[102] = "f";
			_standardEncodingTable[103] = "g";
			_standardEncodingTable[104] = "h";
			_standardEncodingTable[105] = "i";
			_standardEncodingTable[106] = "j";
			_standardEncodingTable[107] = "k";
			_standardEncodingTable[108] = "l";
			_standardEncodingTable[109] = "m";
			_standardEncodingTable[110] = "n";
			_standardEncodingTable[111] = "o";
			_standardEncodingTable[112] = "p";
			_standardEncodingTable[113] = "q";
			_standardEncodingTable[114] = "r";
			_standardEncodingTable[115] = "s";
			_standardEncodingTable[116] = "t";
			_standardEncodingTable[117] = "u";
			_standardEncodingTable[118] = "v";
			_standardEncodingTable[119] = "w";
			_standardEncodingTable[120] = "x";
			_standardEncodingTable[121] = "y";
			_standardEncodingTable[122] = "z";
			_standardEncodingTable[123] = "braceleft";
			_standardEncodingTable[124] = "bar";
			_standardEncodingTable[125] = "braceright";
			_standardEncodingTable[126] = "asciitilde";
			_standardEncodingTable[161] = "exclamdown";
			_standardEncodingTable[162] = "cent";
			_standardEncodingTable[163] = "sterling";
			_standardEncodingTable[164] = "fraction";
			_standardEncodingTable[165] = "yen";
			_standardEncodingTable[166] = "florin";
			_standardEncodingTable[167] = "section";
			_standardEncodingTable[168] = "currency1";
			_standardEncodingTable[169] = "quotesingle";
			_standardEncodingTable[170] = "quotedblleft";
			_standardEncodingTable[171] = "guillemotleft";
			_standardEncodingTable[172] = "guilsinglleft";
			_standardEncodingTable[173] = "guilsinglright";
			_standardEncodingTable[174] = "fi";
			_standardEncodingTable[175] = "fl";
			_standardEncodingTable[177] = "endash";
			_standardEncodingTable[178] = "dagger";
			_standardEncodingTable[179] = "daggerdbl";
			_standardEncodingTable[180] = "periodcentered";
			_standardEncodingTable[182] = "paragraph";
			_standardEncodingTable[183] = "bullet";
			_standardEncodingTable[184] = "quotesinglbase";
			_standardEncodingTable[185] = "quotedblbase";
			_standardEncodingTable[186] = "quotedblright";
			_standardEncodingTable[187] = "guillemotright";
			_standardEncodingTable[188] = "ellipsis";
			_standardEncodingTable[189] = "perthousand";
			_standardEncodingTable[191] = "questiondown";
			_standardEncodingTable[193] = "grave";
			_standardEncodingTable[194] = "acute";
			_standardEncodingTable[195] = "circumflex";
			_standardEncodingTable[196] = "tilde";
			_standardEncodingTable[197] = "macron";
			_standardEncodingTable[198] = "breve";
			_standardEncodingTable[199] = "dotaccent";
			_standardEncodingTable[200] = "dieresis";
			_standardEncodingTable[202] = "ring";
			_standardEncodingTable[203] = "cedilla";
			_standardEncodingTable[205] = "hungarumlaut";
			_standardEncodingTable[206] = "ogonek";
			_standardEncodingTable[207] = "caron";
			_standardEncodingTable[208] = "emdash";
			_standardEncodingTable[225] = "AE";
			_standardEncodingTable[227] = "ordfeminine";
			_standardEncodingTable[232] = "Lslash";
			_standardEncodingTable[233] = "Oslash";
			_standardEncodingTable[234] = "OE";
			_standardEncodingTable[235] = "ordmasculine";
			_standardEncodingTable[241] = "ae";
			_standardEncodingTable[245] = "dotlessi";
			_standardEncodingTable[248] = "lslash";
			_standardEncodingTable[249] = "oslash";
			_standardEncodingTable[250] = "oe";
			_standardEncodingTable[251] = "germandbls";
		}

		private void InitializeFontEncoding()
		{
			// A second table with the same default names. GetCharString reads this one, and
			// BuildBitmap exposes the other.
			_fontEncodingTable = new string[256];
			for (int i = 0; i < _fontEncodingTable.Length; i++)
				_fontEncodingTable[i] = ".notdef";

			_fontEncodingTable[32] = "space";
			_fontEncodingTable[33] = "exclam";
			_fontEncodingTable[34] = "quotedbl";
			_fontEncodingTable[35] = "numbersign";
			_fontEncodingTable[36] = "dollar";
			_fontEncodingTable[37] = "percent";
			_fontEncodingTable[38] = "ampersand";
			_fontEncodingTable[39] = "quoteright";
			_fontEncodingTable[40] = "parenleft";
			_fontEncodingTable[41] = "parenright";
			_fontEncodingTable[42] = "asterisk";
			_fontEncodingTable[43] = "plus";
			_fontEncodingTable[44] = "comma";
			_fontEncodingTable[45] = "hyphen";
			_fontEncodingTable[46] = "period";
			_fontEncodingTable[47] = "slash";
			_fontEncodingTable[48] = "zero";
			_fontEncodingTable[49] = "one";
			_fontEncodingTable[50] = "two";
			_fontEncodingTable[51] = "three";
			_fontEncodingTable[52] = "four";
			_fontEncodingTable[53] = "five";
			_fontEncodingTable[54] = "six";
			_fontEncodingTable[55] = "seven";
			_fontEncodingTable[56] = "eight";
			_fontEncodingTable[57] = "nine";
			_fontEncodingTable[58] = "colon";
			_fontEncodingTable[59] = "semicolon";
			_fontEncodingTable[60] = "less";
			_fontEncodingTable[61] = "equal";
			_fontEncodingTable[62] = "greater";
			_fontEncodingTable[63] = "question";
			_fontEncodingTable[64] = "at";
			_fontEncodingTable[65] = "A";
			_fontEncodingTable[66] = "B";
			_fontEncodingTable[67] = "C";
			_fontEncodingTable[68] = "D";
			_fontEncodingTable[69] = "E";
			_fontEncodingTable[70] = "F";
			_fontEncodingTable[71] = "G";
			_fontEncodingTable[72] = "H";
			_fontEncodingTable[73] = "I";
			_fontEncodingTable[74] = "J";
			_fontEncodingTable[75] = "K";
			_fontEncodingTable[76] = "L";
			_fontEncodingTable[77] = "M";
			_fontEncodingTable[78] = "N";
			_fontEncodingTable[79] = "O";
			_fontEncodingTable[80] = "P";
			_fontEncodingTable[81] = "Q";
			_fontEncodingTable[82] = "R";
			_fontEncodingTable[83] = "S";
			_fontEncodingTable[84] = "T";
			_fontEncodingTable[85] = "U";
			_fontEncodingTable[86] = "V";
			_fontEncodingTable[87] = "W";
			_fontEncodingTable[88] = "X";
			_fontEncodingTable[89] = "Y";
			_fontEncodingTable[90] = "Z";
			_fontEncodingTable[91] = "bracketleft";
			_fontEncodingTable[92] = "backslash";
			_fontEncodingTable[93] = "bracketright";
			_fontEncodingTable[94] = "asciicircum";
			_fontEncodingTable[95] = "underscore";
			_fontEncodingTable[96] = "quoteleft";
			_fontEncodingTable[97] = "a";
			_fontEncodingTable[98] = "b";
			_fontEncodingTable[99] = "c";
			_fontEncodingTable[100] = "d";
			_fontEncodingTable[101] = "e";
			_fontEncodingTable[102] = "f";
			_fontEncodingTable[103] = "g";
			_fontEncodingTable[104] = "h";
			_fontEncodingTable[105] = "i";
			_fontEncodingTable[106] = "j";
			_fontEncodingTable[107] = "k";
			_fontEncodingTable[108] = "l";
			_fontEncodingTable[109] = "m";
			_fontEncodingTable[110] = "n";
			_fontEncodingTable[111] = "o";
			_fontEncodingTable[112] = "p";
			_fontEncodingTable[113] = "q";
			_fontEncodingTable[114] = "r";
			_fontEncodingTable[115] = "s";
			_fontEncodingTable[116] = "t";
			_fontEncodingTable[117] = "u";
			_fontEncodingTable[118] = "v";
			_fontEncodingTable[119] = "w";
			_fontEncodingTable[120] = "x";
			_fontEncodingTable[121] = "y";
			_fontEncodingTable[122] = "z";
			_fontEncodingTable[123] = "braceleft";
			_fontEncodingTable[124] = "bar";
			_fontEncodingTable[125] = "braceright";
			_fontEncodingTable[126] = "asciitilde";
			_fontEncodingTable[161] = "exclamdown";
			_fontEncodingTable[162] = "cent";
			_fontEncodingTable[163] = "sterling";
			_fontEncodingTable[164] = "fraction";
			_fontEncodingTable[165] = "yen";
			_fontEncodingTable[166] = "florin";
			_fontEncodingTable[167] = "section";
			_fontEncodingTable[168] = "currency1";
			_fontEncodingTable[169] = "quotesingle";
			_fontEncodingTable[170] = "quotedblleft";
			_fontEncodingTable[171] = "guillemotleft";
			_fontEncodingTable[172] = "guilsinglleft";
			_fontEncodingTable[173] = "guilsinglright";
			_fontEncodingTable[174] = "fi";
			_fontEncodingTable[175] = "fl";
			_fontEncodingTable[177] = "endash";
			_fontEncodingTable[178] = "dagger";
			_fontEncodingTable[179] = "daggerdbl";
			_fontEncodingTable[180] = "periodcentered";
			_fontEncodingTable[182] = "paragraph";
			_fontEncodingTable[183] = "bullet";
			_fontEncodingTable[184] = "quotesinglbase";
			_fontEncodingTable[185] = "quotedblbase";
			_fontEncodingTable[186] = "quotedblright";
			_fontEncodingTable[187] = "guillemotright";
			_fontEncodingTable[188] = "ellipsis";
			_fontEncodingTable[189] = "perthousand";
			_fontEncodingTable[191] = "questiondown";
			_fontEncodingTable[193] = "grave";
			_fontEncodingTable[194] = "acute";
			_fontEncodingTable[195] = "circumflex";
			_fontEncodingTable[196] = "tilde";
			_fontEncodingTable[197] = "macron";
			_fontEncodingTable[198] = "breve";
			_fontEncodingTable[199] = "dotaccent";
			_fontEncodingTable[200] = "dieresis";
			_fontEncodingTable[202] = "ring";
			_fontEncodingTable[203] = "cedilla";
			_fontEncodingTable[205] = "hungarumlaut";
			_fontEncodingTable[206] = "ogonek";
			_fontEncodingTable[207] = "caron";
			_fontEncodingTable[208] = "emdash";
			_fontEncodingTable[225] = "AE";
			_fontEncodingTable[227] = "ordfeminine";
			_fontEncodingTable[232] = "Lslash";
			_fontEncodingTable[233] = "Oslash";
			_fontEncodingTable[234] = "OE";
			_fontEncodingTable[235] = "ordmasculine";
			_fontEncodingTable[241] = "ae";
			_fontEncodingTable[245] = "dotlessi";
			_fontEncodingTable[248] = "lslash";
			_fontEncodingTable[249] = "oslash";
			_fontEncodingTable[250] = "oe";
			_fontEncodingTable[251] = "germandbls";
		}

		/// <summary>
		/// Character codes are used directly as glyph indexes, with no cmap lookup.
		/// </summary>
		internal override int GetGlyphIndex(int characterCode)
		{
			return characterCode;
		}

		protected override GlyphDefinition BuildGlyph(int characterID)
		{
			// Builds a fresh ActionSet on this instance for every call and returns what its
			// GetGlyph yields for the character ID.
			ActionSet action = new ActionSet(this);
			return action.GetGlyph(characterID);
		}

		internal override int GetGlyphIndexByName(string symbolName)
		{
			// Zero is both the result for a name at slot 0 and the result when no slot matches.
			int index = 0;
			// Linear scan that stops at the first slot equal to the name, so for duplicate names
			// the lowest index wins.
			for (int i = 0; i < managerID.Length; i++)
			{
				if (managerID[i] == symbolName)
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Resolves the code to a glyph name through managerID rather than through
		/// _fontEncodingTable, then looks up that name's decrypted charstring.
		/// </summary>
		internal byte[] RebuildDevice(int characterCode)
		{
			byte[] programBytes = null;

			// Codes of 256 or more skip the lookup and return null.
			if (characterCode < 256)
			{
				string symbolName = managerID[characterCode];//get symbol name for this character code.

				if (symbolName != null)
				{
					// A name with no charstring leaves programBytes null, because TryGetValue
					// writes default on a miss.
					_charStringsDictionary.TryGetValue(symbolName, out programBytes);
				}
			}
			return programBytes;
		}

		/// <summary>
		/// Maps a single-byte code to a glyph name with the font's encoding table, then returns
		/// that glyph's decrypted charstring, or null when the code is 256 or more or the name has
		/// no charstring.
		/// </summary>
		internal byte[] GetCharString(int characterCode)
		{
			byte[] programBytes = null;

			if (characterCode < 256)
			{
				string symbolName = _fontEncodingTable[characterCode];//get symbol name for this character code.

				if (symbolName != null)
				{
					_charStringsDictionary.TryGetValue(symbolName, out programBytes);//get glyph program bytes for this glyph symbol name.
				}
			}
			return programBytes;
		}

		/// <summary>
		/// Returns null for an index that ParseSubrs never stored.
		/// </summary>
		internal byte[] GetSubr(int subrIndex)
		{
			_subrsDictionary.TryGetValue(subrIndex, out var value);
			return value;
		}

		/// <summary>
		/// Requires a seekable stream: MoveToStartOfProgram uses Position and Length. On return the
		/// stream is positioned after the bytes read.
		/// </summary>
		internal void Load(Stream toLoadFrom)
		{
			byte[] buffer = new byte[16384];//buffer for font program cleartext.
			// Leaves the stream right after "eexec" and the buffer holding the cleartext header;
			// the count is the index of the final 'c'.
			int bytesBeforeStartOfEncryp = FindOffsetBeforeEncryp(toLoadFrom, buffer);

			// Encrypted programs longer than 256000 bytes are cut off at that size.
			byte[] fullFontProgram = new byte[256 * 1000];
			int fontProgramLength = MoveToStartOfProgram(toLoadFrom, fullFontProgram);//load complete font program.

			//skip segment header of binary font file.
			int programStart = 0;
			// A PFB segment header is byte 128, a type byte of 1 or 2, and a four-byte length, six
			// bytes in all, so the cipher text begins at index 6.
			if (fullFontProgram[0] == 128)
			{
				if (fullFontProgram[1] == 1 || fullFontProgram[1] == 2)
				{
					programStart = 6;
				}
			}
			// Keeps offset plus length inside the array; for example, 256000 bytes read with a
			// 6-byte header gives 255994.
			fontProgramLength = Math.Min(fontProgramLength, fullFontProgram.Length - programStart);

			//decrypt font program.
			fullFontProgram = DecryptFontProgram(fullFontProgram, programStart, fontProgramLength, 55665, 4);
			// Matches the array DecryptFontProgram returns: 1000 cipher bytes become 996 plaintext
			// bytes.
			fontProgramLength = fontProgramLength - 4;//leading random bytes removed.

			// The cleartext must be parsed first, because the /Encoding entries it finds overwrite
			// the name tables before any lookup.
			ParseFontProgramCleartextPart(buffer, bytesBeforeStartOfEncryp);
			// lenIV must be known before subrs and charstrings are decrypted, since it sets how
			// many leading bytes each of them drops.
			ParseLenIV(fullFontProgram, fontProgramLength);
			ParseSubrs(fullFontProgram, fontProgramLength);
			ParseCharStrings(fullFontProgram, fontProgramLength);

			SearchNode = _charStringsDictionary.Count;//count symbol names.

			//calc units per em.
			if (_fontMatrix == null)
			{
				categoryToken = 1000;
			}
			else
			{
				// Rounds the inverse of the horizontal scale; M11 = 0.001 gives 1 / 0.001 + 0.5 =
				// 1000.5, which truncates to 1000.
				categoryToken = (ushort)(1 / _fontMatrix.M11 + 0.5);
			}

			_encodingRecords = new OtfEncodingRecordTable[1];
			OtfEncodingRecordTable enc = new OtfEncodingRecordTable();
			// Platform 3, encoding 1 is the Windows Unicode BMP pair from the OpenType cmap
			// convention, matching the UnicodeWindows encoding set next.
			enc.PlatformID = 3;
			enc.EncodingID = 1;
			enc.Encoding = PdfFontEncoding.UnicodeWindows;
			_encodingRecords[0] = enc;

			childOutput = enc;
		}

		/// <summary>
		/// Copies bytes one at a time into the buffer until the last five bytes read spell "eexec",
		/// and returns the index of that final 'c'. If the marker never appears, it stops at the
		/// buffer length, here 16384.
		/// </summary>
		private int FindOffsetBeforeEncryp(Stream toSeekFrom, byte[] toPutTo)
		{
			int count;
			for (count = 0; count < toPutTo.Length; count++)
			{
				// A ReadByte result of -1 at end of stream is stored as 255.
				toPutTo[count] = (byte)toSeekFrom.ReadByte();

				if (toPutTo[count] == (byte)'c')//wait for c printed.
				{
					//check encryption started with eexec command.
					string stringToFind = "eexec";
					// Compares backwards from the 'c' just read: index 4 of "eexec" against the
					// current byte, index 3 against the byte before, and so on.
					int bufferPosition = 4;//check backwards, count last to first.
					int programPosition = count;//seek to encryption start.

					bool wasNotBorked = true;
					while (programPosition >= 0 && bufferPosition >= 0)//compare buffer backwards.
					{
						if (toPutTo[programPosition] != stringToFind[bufferPosition])
						{
							wasNotBorked = false;
							break;
						}

						programPosition--;
						bufferPosition--;
					}

					// A match cut short because the buffer start was reached is rejected here
					// unless the pattern index had already run down to zero.
					if (bufferPosition > 0)
					{
						wasNotBorked = false;
					}

					if (wasNotBorked)
					{
						break;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Skips spaces, LF and CR after "eexec", steps back one byte so the first byte of the
		/// program is kept, and reads the rest of the stream, limited to the array size. Returns
		/// the number of bytes actually read.
		/// </summary>
		private int MoveToStartOfProgram(Stream seekFromme, byte[] toPutMeTo)
		{
			int zeroOffset;

			while (true)
			{
				zeroOffset = seekFromme.ReadByte();
				if (zeroOffset != (byte)' ' && zeroOffset != 10 && zeroOffset != 13)
				{
					break;
				}
			}
			// The loop has already consumed the first non-whitespace byte, so stepping back by one
			// puts it at index 0 of the array.
			seekFromme.Position = seekFromme.Position - 1;

			int amountOfBytesToRead = (int)(seekFromme.Length - seekFromme.Position);
			return seekFromme.Read(toPutMeTo, 0, Math.Min(amountOfBytesToRead, toPutMeTo.Length));
		}

		/// <summary>
		/// Applies the Type 1 decryption: each plain byte is the cipher byte XOR bits 8 to 15 of
		/// the key, and the key is then updated from the cipher byte. The first skippedOffset plain
		/// bytes are dropped, and a negative skippedOffset copies the data unchanged.
		/// </summary>
		private byte[] DecryptFontProgram(byte[] data, int offset, int amountOfBytes, int key, int skippedOffset)
		{
			byte[] bytesDecrypted = null;
			if (skippedOffset >= 0)
			{
				bytesDecrypted = new byte[amountOfBytes - skippedOffset];

				for (int counter = offset; counter < offset + amountOfBytes; counter++)
				{
					if (counter - offset >= skippedOffset)
					{
						// Only bits 8 to 15 of the key reach the output. The low 16 bits of the
						// sum and product depend only on the low 16 bits of their inputs, so the
						// wide int arithmetic gives the same bytes as 16-bit arithmetic.
						bytesDecrypted[counter - offset - skippedOffset] = (byte)(data[counter] ^ key >> 8);
					}

					// uint plus int is evaluated as long, and the cast back to int keeps the low
					// 32 bits, which holds the 16 bits that matter.
					key = (int)(((uint)data[counter] + key) * 52845 + 22719);
				}
			}
			else
			{
				bytesDecrypted = new byte[amountOfBytes];
				Buffer.BlockCopy(data, offset, bytesDecrypted, 0, amountOfBytes);
			}
			return bytesDecrypted;
		}

		/// <summary>
		/// Boyer–Moore search with only the bad-character rule. It scans data from index 0 to its
		/// end and returns the zero-based start of the first match, or -1. Callers add the pattern
		/// length to land just after the keyword.
		/// </summary>
		private int GetProgramSegmentOffset(byte[] data, int offset, int toOffset, string pattern)
		{
			int textIndex;

			//Boyer-Moore algoritm: find first match of pattern in data
			for (int i = 0; i < 256; i++)
				_shiftTable[i] = pattern.Length;

			// Each pattern byte gets its distance from the pattern end; for "/lenIV" that is
			// '/'=5, 'l'=4, 'e'=3, 'n'=2, 'I'=1, 'V'=0, and every other byte shifts a full 6.
			for (int i = 1; i <= pattern.Length; i++)
				_shiftTable[pattern[i - 1]] = pattern.Length - i;

			int patternLength = pattern.Length; //last character of pattern
			int textLength = data.Length;    //last character of data

			// textIndex and patternIndex are one-based positions of the byte now compared,
			// starting with the last byte of the pattern aligned to data.
			textIndex = patternLength;
			int patternIndex = textIndex;

			do
			{
				// On a match both step back; once patternIndex reaches 0, textIndex has fallen
				// back to the zero-based start of the match.
				if (data[textIndex - 1] == pattern[patternIndex - 1])
				{
					textIndex--;
					patternIndex--;
				}
				else
				{
					// Shifts by the larger of the bad-character distance and the number of bytes
					// already matched plus one, so the window always moves forward.
					if (patternLength - patternIndex + 1 > _shiftTable[data[textIndex - 1]])
					{
						textIndex = textIndex + patternLength - patternIndex + 1;
					}
					else
					{
						textIndex = textIndex + _shiftTable[data[textIndex - 1]];
					}
					patternIndex = patternLength;
				}
			} while (patternIndex >= 1 && textIndex <= textLength);

			//not found
			if (textIndex >= textLength)
			{
				return -1;
			}

			return textIndex;
		}

		/// <summary>
		/// Skips leading spaces, CR and LF, then copies bytes up to the next such separator into
		/// toPutTo. Bytes past the buffer size are dropped, but the position still advances over
		/// them. Returns the index of the separator, or end, and gives the copied length.
		/// </summary>
		private int ReadToken(byte[] data, int position, int end, byte[] toPutTo, out int length)
		{
			int bytesTaken = 0;

			for (; position < end; position++)// delete white spaces before token
			{
				if (data[position] != ' ' && data[position] != 13 && data[position] != 10)
				{
					break;
				}
			}

			for (; position < end; position++)
			{
				if (data[position] == ' ' || data[position] == 13 || data[position] == 10)
				{
					break;
				}

				if (bytesTaken < toPutTo.Length)
				{
					toPutTo[bytesTaken] = data[position];
					bytesTaken++;
				}
			}
			length = bytesTaken;

			return position;
		}

		/// <summary>
		/// Reads one whitespace-delimited token and converts it as unsigned decimal digits, from
		/// right to left: "123" gives 3*1 + 2*10 + 1*100 = 123. An empty token gives 0, because
		/// length drops to -1 and the loop never runs.
		/// </summary>
		private int ReadInteger(byte[] data, int position, int end, byte[] toPutTo, out int value)
		{
			int length = 0;

			while (position < end && (data[position] == ' ' || data[position] == 13 || data[position] == 10))
			{
				position++;
			}

			while (position < end && data[position] != ' ' && data[position] != 13 && data[position] != 10)
			{
				if (length < toPutTo.Length)
				{
					toPutTo[length] = data[position];
					length++;
				}
				position++;
			}

			value = 0;
			length--;
			for (int multiplier = 1; length >= 0; length--)
			{
				value = value + (toPutTo[length] - '0') * multiplier;
				multiplier *= 10;
			}

			return position;
		}

		/// <summary>
		/// Reads numbers after an optional open tag until a token ends with the close tag: "[0.001
		/// 0 0 0.001 0 0]" gives six values, and the last token "0]" loses its ']'. A close tag
		/// standing alone ends the loop without adding a value, and a token that fails to parse
		/// adds 0.
		/// </summary>
		private double[] ReadNumberArray(byte[] data, int position, int end, char openTag, char closeTag)
		{
			List<double> doubles = new List<double>();
			int length = 0;
			double value = 0;
			bool flag = false;
			while (position < end && (data[position] == 32 || (data[position] == 13 || data[position] == 10)))
			{
				position++;
			}

			if (position < end)
			{
				if (data[position] == openTag)//remove tag
				{
					position++;
				}

				do
				{
					position = ReadToken(data, position, end, _temporarybuffer, out length);

					if (length == 0 || position >= end)
						break;

					if (_temporarybuffer[length - 1] == closeTag)
					{
						length--;// delete tag
						if (length == 0)
							break;

						flag = true;
					}

					double.TryParse(Encoding.UTF8.GetString(_temporarybuffer, 0, length), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
					doubles.Add(value);
				} while (!flag);
			}

			return doubles.ToArray();
		}

		/// <summary>
		/// Byte-to-char comparison, so it matches only ASCII text with the exact length.
		/// </summary>
		private bool StrEquals(byte[] data, int length, string text)
		{
			if (length != text.Length)
			{
				return false;
			}

			for (int i = 0; i < length; i++)
			{
				if (data[i] != text[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Parses the cleartext header. Each keyword is searched independently from the start of
		/// the buffer, so the order of /FontMatrix, /FontBBox and /Encoding in the file does not
		/// matter.
		/// </summary>
		private void ParseFontProgramCleartextPart(byte[] data, int dataLength)
		{
			int len = 0;
			int from = 0;

			int findOffset = GetProgramSegmentOffset(data, 0, dataLength, "/FontMatrix");//find font matrix
			if (findOffset != -1)
			{
				double[] doubles = ReadNumberArray(data, findOffset + "/FontMatrix".Length, dataLength, '[', ']');
				// Fewer than six numbers leaves the default matrix in place.
				if (doubles.Length >= 6)//extract font matrix
				{
					_fontMatrix = new PdfMatrix(doubles[0], doubles[1], doubles[2], doubles[3], doubles[4], doubles[5]);
				}
			}

			findOffset = GetProgramSegmentOffset(data, 0, dataLength, "/FontBBox");//find font boundary box
			if (findOffset != -1)
			{
				double[] doubles = ReadNumberArray(data, findOffset + "/FontBBox".Length, dataLength, '[', ']');
				// The four numbers are taken in file order, and the result goes to the base class
				// bounding box.
				if (doubles.Length >= 4)//extract font boundary box
				{
					sessionPosition = new BoundingBox(doubles[0], doubles[1], doubles[2], doubles[3]);
				}
			}

			findOffset = GetProgramSegmentOffset(data, 0, dataLength, "/Encoding");//find encoded characters map
			if (findOffset != -1)
			{
				from = ReadToken(data, findOffset + "/Encoding".Length, dataLength, _temporarybuffer, out len);
				int flag = -1, encodingIndex = 0;
				_hasStandardEncodingData = StrEquals(_temporarybuffer, len, "StandardEncoding");//check for standard encoding.

				if (!_hasStandardEncodingData)
				{
					int value = 0;
					// For a custom encoding this token is the array size, as in "256 array". A
					// value of 0 or less, or an unparsable token, skips the entry scan.
					int.TryParse(Encoding.UTF8.GetString(_temporarybuffer, 0, len), NumberStyles.Float, CultureInfo.InvariantCulture, out value);//check for characters count in font file.
					if (value > 0)
					{
						// A small state machine over "dup <code> /<name> put" entries: flag 1
						// after "dup", flag 2 after a valid code, and the name token is then
						// stored and the state reset. "readonly" ends the scan only while no entry
						// is half read.
						while (true)//loop thought encoding data.
						{
							from = ReadToken(data, from, dataLength, _temporarybuffer, out len);
							if (len == 0 || from >= dataLength)
								break;

							if (StrEquals(_temporarybuffer, len, "dup"))//wait for encoded character entry.
							{
								flag = 1;
							}
							else if (flag == 1)
							{
								if (int.TryParse(Encoding.UTF8.GetString(_temporarybuffer, 0, len), NumberStyles.Float, CultureInfo.InvariantCulture, out encodingIndex))//wait for encoding index.
								{
									flag = 2;
								}
							}
							else if (flag == 2)//extract symbol name
							{
								// Codes outside 0 to 255 are dropped, but the state still resets,
								// so the next "dup" starts cleanly.
								if (encodingIndex >= 0 && encodingIndex < _standardEncodingTable.Length && encodingIndex < _fontEncodingTable.Length)
								{
									string charName = Encoding.UTF8.GetString(_temporarybuffer, 0, len);
									// Both tables get the same name, for example "dup 65 /Alpha
									// put" puts "Alpha" at slot 65.
									_standardEncodingTable[encodingIndex] = charName.Substring(1);//delete "/" with sub string
									_fontEncodingTable[encodingIndex] = charName.Substring(1);
								}
								flag = -1;
							}
							else if (StrEquals(_temporarybuffer, len, "readonly"))
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the integer after "/lenIV". If the key is absent, the default of 4 stays. If the
		/// token does not parse, _lenIV becomes 0, because TryParse writes its out argument either
		/// way.
		/// </summary>
		private void ParseLenIV(byte[] programData, int totalLength)
		{
			//find length encryption initial value lenIV
			int from = GetProgramSegmentOffset(programData, 0, totalLength, "/lenIV");
			if (from == -1)
			{
				return;
			}

			from += 6;
			int len = 0;
			ReadToken(programData, from, totalLength, _temporarybuffer, out len);

			if (len > 0)
			{
				int.TryParse(Encoding.UTF8.GetString(_temporarybuffer, 0, len), NumberStyles.Float, CultureInfo.InvariantCulture, out _lenIV);
			}
		}

		/// <summary>
		/// Reads the count after "/Subrs", then finds the first "dup" and parses up to that many
		/// entries, stopping early when the cursor reaches the end.
		/// </summary>
		private void ParseSubrs(byte[] programData, int totalLength)
		{
			//find font program subrs
			int from = GetProgramSegmentOffset(programData, 0, totalLength, "/Subrs");//find subrs
			if (from == -1)
			{
				return;
			}

			from += 6;
			int subrsCount = 0;
			from = ReadInteger(programData, from, totalLength, _temporarybuffer, out subrsCount);
			int len = 0;

			bool foundDup = false;
			do
			{
				from = ReadToken(programData, from, totalLength, _temporarybuffer, out len);
				if (len == 0 || from >= totalLength)
					break;

				foundDup = StrEquals(_temporarybuffer, len, "dup");
			} while (!foundDup);

			//parse subrs
			if (foundDup)
			{
				// ReadToken returned the index just past "dup", so stepping back three bytes puts
				// the cursor on its 'd' and lets ParseSubr read it again.
				from -= 3;//back on "dup" key word.
				for (int i = 0; i < subrsCount && from < totalLength; i++)
				{
					ParseSubr(programData, totalLength, ref from);
				}
			}
		}

		/// <summary>
		/// Parses one "dup &lt;index&gt; &lt;length&gt; RD &lt;bytes&gt; NP" line, decrypts the
		/// bytes with key 4330 and stores them without the first lenIV bytes. With length 15 and
		/// lenIV 4, 11 bytes are stored. A token other than "dup" returns after consuming only that
		/// token.
		/// </summary>
		private void ParseSubr(byte[] programData, int totalLength, ref int from)
		{
			int len = 0;
			from = ReadToken(programData, from, totalLength, _temporarybuffer, out len); //find dup key word
			if (len == 0 || from >= totalLength)
			{
				return;
			}

			if (!StrEquals(_temporarybuffer, len, "dup"))
			{
				return;
			}

			int subrIndex = 0;
			from = ReadInteger(programData, from, totalLength, _temporarybuffer, out subrIndex); //find subr index
			if (subrIndex >= 0)
			{
				int procedureLength = 0;
				from = ReadInteger(programData, from, totalLength, _temporarybuffer, out procedureLength); //find procedure length
				if (procedureLength > 0)
				{
					//get subr glyph procedure bytes
					from = ReadToken(programData, from, totalLength, _temporarybuffer, out len);//find RD key word
					// Exactly one separator byte follows the RD token; the binary data starts
					// right after it and may itself hold bytes that look like whitespace.
					from = from + 1;//skip white space before of procedure bytes.
					// A length shorter than lenIV, or one that runs past the data, moves the
					// cursor to the end, which also stops the caller's loop and every later entry.
					if (procedureLength < _lenIV || procedureLength > totalLength - from)
					{
						from = totalLength;
						return;
					}
					byte[] procedureBytes = DecryptFontProgram(programData, from, procedureLength, 4330, _lenIV);
					_subrsDictionary[subrIndex] = procedureBytes;
					from = from + procedureLength;//move after of procedure bytes.

					//move to next line subrs.
					while (from < totalLength && programData[from] != 10 && programData[from] != 13)
					{
						from = from + 1;
					}
				}
			}
		}

		/// <summary>
		/// Reads the entry count after "/CharStrings" (12 characters), as in "/CharStrings 190 dict
		/// dup begin", then skips ahead to the first '/' so ParseCharString starts on a glyph name.
		/// </summary>
		private void ParseCharStrings(byte[] programData, int totalLength)
		{
			//find charstrings
			int from = GetProgramSegmentOffset(programData, 0, totalLength, "/CharStrings");//find charstrings part
			if (from == -1)
			{
				return;
			}

			from += 12;
			int charStringsCount = 0;
			//find charstrings section length (in records).
			from = ReadInteger(programData, from, totalLength, _temporarybuffer, out charStringsCount);

			for (; from < totalLength && programData[from] != '/'; from++)
			{
			}

			for (int i = 0; i < charStringsCount && from < totalLength; i++)
			{
				ParseCharString(programData, totalLength, ref from);
			}
		}

		/// <summary>
		/// Parses one "/&lt;name&gt; &lt;length&gt; RD &lt;bytes&gt; ND" entry and stores its
		/// decrypted bytes under the name without its slash. It leaves the cursor on the next
		/// entry's '/'. If the cursor is not on a '/', it returns without moving, so the rest of
		/// the caller's loop does nothing.
		/// </summary>
		private void ParseCharString(byte[] programData, int totalLength, ref int separator)
		{
			if (separator >= programData.Length || programData[separator] != '/')
			{
				return;
			}

			int len = 0;
			separator = ReadToken(programData, separator, totalLength, _temporarybuffer, out len);
			string glyphName = Encoding.UTF8.GetString(_temporarybuffer, 0, len);
			glyphName = glyphName.Substring(1);
			//get glyph program length
			int glyphProgramLength = 0;
			separator = ReadInteger(programData, separator, totalLength, _temporarybuffer, out glyphProgramLength);
			separator = ReadToken(programData, separator, totalLength, _temporarybuffer, out len);
			// Skips the single separator after the RD token; the length counts only the binary
			// bytes that follow.
			separator = separator + 1;//skip white space before of procedure bytes.
			// A length that is negative, shorter than lenIV, or beyond the data ends charstring
			// parsing by moving the cursor to the end.
			if (glyphProgramLength < 0 || glyphProgramLength < _lenIV || glyphProgramLength > totalLength - separator)
			{
				separator = totalLength;
				return;
			}
			byte[] glyphEntryValue = DecryptFontProgram(programData, separator, glyphProgramLength, 4330, _lenIV);
			_charStringsDictionary[glyphName] = glyphEntryValue;
			separator = separator + glyphProgramLength;//move after of procedure bytes.
			// Consumes the closing token, such as ND, after the binary bytes.
			separator = ReadToken(programData, separator, totalLength, _temporarybuffer, out len);

			//move to next charstring.
			while (separator < totalLength && (programData[separator] == ' ' || programData[separator] == 13 || programData[separator] == 10))
			{
				separator = separator + 1;
			}
		}
	}
}
