/*
 * Parses a Compact Font Format (CFF) font program from a stream and answers glyph lookups for the
 * rendering core. Load reads the header, then the Name, Top DICT, String and Global Subr INDEXes
 * in file order. It follows the Top DICT offsets to the private dictionaries, the CharStrings, the
 * CID-keyed FDArray and FDSelect, the charset and the encoding. It then fills the inherited metric
 * fields and the encoding records. BuildGlyph hands the font to a PathEventArgs, which gets
 * charstrings and subroutines through the Get methods, so Load must run before any glyph or name
 * lookup.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Services;
using System.IO;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class PluginDictionary : DomainContext
	{
		/// <summary>
		/// Scratch buffer passed to every multi-byte PdfNumberReader call, so integers can be read
		/// without allocating.
		/// </summary>
		private byte[] mRawData;
		private List<byte[]> mNameIndex;
		private List<byte[]> mTopDictIndex;
		private List<byte[]> mStringIndex;
		private List<byte[]> mGlobalSubrs;
		private List<byte[]> mCharStrings;
		/// <summary>
		/// Raw FDArray entries, one Top-DICT-like font dictionary per entry, present only for fonts
		/// the code treats as CID-keyed.
		/// </summary>
		private List<byte[]> mFDArray;
		/// <summary>
		/// Runs parallel to mFontDicts: Load adds exactly one entry per FDArray item, null when
		/// that dictionary has no Private DICT or no Subrs, so an FDSelect value indexes both
		/// lists.
		/// </summary>
		private List<List<byte[]>> mLocalSubrsList;
		/// <summary>
		/// Local subroutines of the Top DICT's own private dictionary, used when GetLocalSubr is
		/// given a negative FD index.
		/// </summary>
		private List<byte[]> mLocalSubrs;
		/// <summary>
		/// Font dictionary index for each glyph index, sized to the CharStrings count; null unless
		/// an FDSelect table was parsed.
		/// </summary>
		private int[] mFDSelect;
		private ServerLoader mInfo;
		private List<ServerLoader> mFontDicts;
		private NetworkSite mPrivateDict;
		private List<NetworkSite> mPrivateDicts;
		private DeploymentFactory mCharset;
		private DatabaseLayout mEncoding;
		private OtfEncodingRecordTable[] mEncodingRecords;

		internal PluginDictionary()
		{
			mRawData = new byte[1024];

			namesLength = SymbolStream.activeSyncObject;
			mInfo = new ServerLoader();
			mPrivateDict = new NetworkSite();

			mFontDicts = new List<ServerLoader>();
			mPrivateDicts = new List<NetworkSite>();
			mLocalSubrsList = new List<List<byte[]>>();
		}

		internal ServerLoader UpdateSolution
		{
			set
			{
				mInfo = value;
			}

			get
			{
				return mInfo;
			}
		}

		internal List<ServerLoader> RebuildFile
		{
			get
			{
				return mFontDicts;
			}
		}

		internal DeploymentFactory CopyDockingPane
		{
			set
			{
				mCharset = value;
			}

			get
			{
				return mCharset;
			}
		}

		internal DatabaseLayout CleanBitmap
		{
			set
			{
				mEncoding = value;
			}

			get
			{
				return mEncoding;
			}
		}

		/// <summary>
		/// Number of entries in the String INDEX, which holds the strings for SIDs from 391 up.
		/// </summary>
		internal int CleanSelection
		{
			get
			{
				return mStringIndex.Count;
			}
		}

		internal override OtfEncodingRecordTable[] EncodingRecords
		{
			get
			{
				return mEncodingRecords;
			}
		}

		/// <summary>
		/// Reads the whole font in one pass, seeking to each Top DICT offset in turn. Offsets are
		/// taken from the start of the stream, so the stream must be positioned at the CFF header
		/// on entry. The code treats activeOptions equal to 0xFFFF as a font without ROS (not
		/// CID-keyed); the ROS operator overwrites it.
		/// </summary>
		internal void Load(Stream stream, bool isOpenType)
		{
			int major = stream.ReadByte();
			int minor = stream.ReadByte();
			// Header is major, minor, header size and offset size; a header longer than these four
			// bytes is skipped so the Name INDEX is read from the right place.
			int headerSize = stream.ReadByte();
			int offSize = stream.ReadByte();

			// skip the remainder of the header.
			if (headerSize - 4 > 0)
			{
				long po = stream.Seek(headerSize - 4, SeekOrigin.Current);
			}

			// The four INDEXes follow one another directly with no offsets between them, so they
			// must be read in this order from the current position.
			mNameIndex = ReadIndex(stream);
			mTopDictIndex = ReadIndex(stream);
			mStringIndex = ReadIndex(stream);
			mGlobalSubrs = ReadIndex(stream);

			// Only the first Top DICT is parsed; any further fonts in the set are ignored.
			ParseDictData(mInfo, mTopDictIndex[0], false);

			// Non-CID font with a Private DICT: ParseTopDict sets parentFont to the offset and
			// cancelPosition to the size, so both must be nonzero before reading.
			if (mInfo.activeOptions == 0xFFFF && mInfo.parentFont != 0 && mInfo.cancelPosition != 0)
			{
				stream.Seek(mInfo.parentFont, SeekOrigin.Begin);

				byte[] data = ReadBlock(stream, mInfo.cancelPosition);

				ParseDictData(mPrivateDict, data, true);
			}

			long csp = stream.Seek(mInfo.rootCancel, SeekOrigin.Begin);

			// parse char strings.
			mCharStrings = ReadIndex(stream);

			// CID-keyed path: each FDArray entry is a small Top DICT with its own Private DICT and
			// optional local Subrs, followed by the FDSelect table that maps glyphs to those
			// entries.
			if (mInfo.activeOptions != 0xFFFF)
			{
				// parse font dicts.
				long gsp = stream.Seek(mInfo.outputInitialized, SeekOrigin.Begin);

				mFDArray = ReadIndex(stream);

				for (int i = 0; i < mFDArray.Count; i++)
				{
					ServerLoader fontDict = new ServerLoader();
					ParseDictData(fontDict, mFDArray[i], false);

					mFontDicts.Add(fontDict);

					if (fontDict.parentFont != 0 && fontDict.cancelPosition != 0)
					{
						stream.Seek(fontDict.parentFont, SeekOrigin.Begin);

						byte[] data = ReadBlock(stream, fontDict.cancelPosition);

						NetworkSite privateDict = new NetworkSite();
						ParseDictData(privateDict, data, true);

						if (privateDict.currentTimer > 0)
						{
							// The Subrs operand is relative to the start of its Private DICT, so
							// it is added to that dictionary's offset. For example, Private DICT
							// at 5000 and Subrs 40 gives 5040.
							stream.Seek(fontDict.parentFont + privateDict.currentTimer, SeekOrigin.Begin);
							List<byte[]> localSubrs = ReadIndex(stream);
							mLocalSubrsList.Add(localSubrs);
						}
						else
						{
							mLocalSubrsList.Add(null);
						}
					}
					else
					{
						mLocalSubrsList.Add(null);
					}
				}

				// parse font dict select.
				long lsp = stream.Seek(mInfo.userDataLength, SeekOrigin.Begin);

				// FDSelect must be read after mCharStrings is filled, because its array length is
				// the glyph count.
				ParseFDSelect(stream);
			}

			// The Top DICT's private dictionary is read again here only to locate its local
			// subroutines into mLocalSubrs.
			if (mInfo.parentFont != 0 && mInfo.cancelPosition != 0)
			{
				long pp = stream.Seek(mInfo.parentFont, SeekOrigin.Begin);

				byte[] data = ReadBlock(stream, mInfo.cancelPosition);

				NetworkSite privateDict = new NetworkSite();
				ParseDictData(privateDict, data, true);

				if (privateDict.currentTimer > 0)
				{
					long po = stream.Seek(mInfo.parentFont + privateDict.currentTimer, SeekOrigin.Begin);
					mLocalSubrs = ReadIndex(stream);
				}
			}

			// Set to the CharStrings count first because ParseCharSetData and ParseEncodingData
			// size and bound their tables by SearchNode.
			SearchNode = mCharStrings.Count;

			if (SearchNode > 0)
			{
				// Charset offsets 0, 1 and 2 name the predefined charsets, so only larger values
				// are positions to seek to.
				if (mInfo.containerInstance > 2)
				{
					var posg = stream.Seek(mInfo.containerInstance, SeekOrigin.Begin);
				}

				// For CID fonts the charset maps glyphs to CIDs, so a reverse CID lookup is built;
				// for name-keyed fonts ParseEncodingData builds it itself when needed.
				bool ignoreArr = mInfo.activeOptions != 0xFFFF;

				ParseCharSetData(stream, (int)mInfo.containerInstance, ignoreArr);

				if (mInfo.activeOptions == 0xFFFF)
				{
					// Encoding values 0 and 1 name the predefined Standard and Expert encodings;
					// only larger values are offsets into the stream.
					if (mInfo.filterHeader > 1)
					{
						long poei = stream.Seek(mInfo.filterHeader, SeekOrigin.Begin);
					}

					ParseEncodingData(stream, (int)mInfo.filterHeader);
				}
			}

			// Without a FontMatrix, units per em default to 1000 for OpenType, otherwise to the
			// existing categoryToken, and a matrix of 1/unitsPerEm is built. With one, unitsPerEm
			// is rounded from 1/M11, for example M11 0.00048828125 gives 2048.
			if (mInfo.sessionLength == null)
			{
				mInfo.childHandler = (uint)(isOpenType ? 1000 : categoryToken);         // default units per em.
				mInfo.sessionLength = new PdfMatrix(1.0 / mInfo.childHandler, 0, 0, 1.0 / mInfo.childHandler, 0, 0);
			}
			else
			{
				mInfo.childHandler = (uint)(1.0 / mInfo.sessionLength.M11 + 0.5);
			}

			if (mInfo.activeOptions != 0xFFFF)
			{
				// For CID fonts the glyph count becomes the highest CID in the charset plus one,
				// so lookups indexed by CID stay in range. For example, highest CID 8000 gives
				// 8001.
				SearchNode = (int)mCharset.previousValues + 1;
			}
			else
			{
				SearchNode = mCharStrings.Count;
			}

			sessionPosition = new BoundingBox();
			categoryToken = (ushort)mInfo.childHandler;
			lockSet = (short)sessionPosition.Y2;
			urlMap = (short)sessionPosition.Y1;
			// Line spacing starts at 1.2 em, for example 1000 units per em gives 1200, and is
			// raised to the box height when that is larger.
			parentMessage = (short)(categoryToken * 12 / 10);
			if (parentMessage < lockSet - urlMap)
			{
				parentMessage = (short)(lockSet - urlMap);
			}

			variableAvailable = (short)mInfo.windowCache;
			windowID = (short)mInfo.queryCollection;

			// Simple fonts get a platform 3/1 record with WinAnsi first; a platform 7 record
			// describing the CFF encoding is added only when that encoding maps at least one code.
			if (!isOpenType || mInfo.activeOptions == 0xFFFF)
			{
				mEncodingRecords = new OtfEncodingRecordTable[2];

				OtfEncodingRecordTable encodingRecordTable = new OtfEncodingRecordTable();
				encodingRecordTable.PlatformID = 3;
				encodingRecordTable.EncodingID = 1;
				encodingRecordTable.Encoding = Core.Encodings.PdfFontEncoding.WinAnsi;

				mEncodingRecords[0] = encodingRecordTable;

				if (childOutput == null)
				{
					childOutput = encodingRecordTable;
				}

				if (mEncoding != null && mEncoding.activeSyncObject > 0)
				{
					encodingRecordTable = new OtfEncodingRecordTable();
					encodingRecordTable.PlatformID = 7;

					if (mEncoding.activeWrapper == 0)
					{
						encodingRecordTable.EncodingID = 0;
						encodingRecordTable.Encoding = Core.Encodings.PdfFontEncoding.CffStandard;
					}
					else if (mEncoding.activeWrapper == 1)
					{
						encodingRecordTable.EncodingID = 1;
						encodingRecordTable.Encoding = Core.Encodings.PdfFontEncoding.CffExpert;
					}
					else
					{
						encodingRecordTable.EncodingID = 2;
						encodingRecordTable.Encoding = Core.Encodings.PdfFontEncoding.CffCustom;
					}

					mEncodingRecords[1] = encodingRecordTable;
				}

				SelectEncodingTable();
			}
		}

		/// <summary>
		/// Reads one CFF INDEX: a 16-bit count, then, only if the count is nonzero, an offset size,
		/// count+1 offsets and the data. A zero count reads just two bytes and returns an empty
		/// list. Elements are read back to back from the current position, and only the differences
		/// between offsets are used, so each length is the next offset minus this one. For example,
		/// offsets 1, 4, 4 give a 3-byte element and an empty one.
		/// </summary>
		private List<byte[]> ReadIndex(Stream stream)
		{
			List<byte[]> o = new List<byte[]>();

			int mCount = PdfNumberReader.ReadUShort(stream, mRawData);
			if (mCount > 0)
			{
				int offSize = PdfNumberReader.ReadByte(stream);

				uint[] offsets = new uint[mCount + 1];

				for (int i = 0; i < mCount + 1; i++)
				{
					switch (offSize)
					{
						case 1:
							offsets[i] = (uint)PdfNumberReader.ReadByte(stream);
							break;
						case 2:
							offsets[i] = PdfNumberReader.ReadUShort(stream, mRawData);
							break;
						case 3:
							offsets[i] = PdfNumberReader.ReadUInt24(stream, mRawData);
							break;
						case 4:
							offsets[i] = PdfNumberReader.ReadUInt(stream, mRawData);
							break;
					}
				}

				for (int i = 0; i < mCount; i++)
				{
					uint start = offsets[i];
					uint end = offsets[i + 1];
					// A descending offset pair yields an empty element instead of a negative
					// length.
					long length = end >= start ? (long)end - start : 0;

					byte[] data = ReadBlock(stream, length);
					o.Add(data);
				}
			}
			return o;
		}

		/// <summary>
		/// On seekable streams the requested length is cut to the bytes left, so a size read from
		/// the font past the end of the data does not allocate more than the stream holds. For
		/// example, 100 requested with 40 left returns 40 bytes.
		/// </summary>
		private static byte[] ReadBlock(Stream stream, long length)
		{
			if (stream.CanSeek)
			{
				long remaining = Math.Max(0, stream.Length - stream.Position);
				if (length > remaining)
				{
					length = remaining;
				}
			}

			byte[] data = new byte[length];
			int read = stream.Read(data, 0, data.Length);
			return data;
		}

		/// <summary>
		/// Decodes a DICT as a sequence of operands pushed onto a stack, each ended by an operator
		/// byte 0 to 21 that consumes them. The Top and Private DICT parsers share this loop and
		/// differ only in the operator handler. b1 to b4 are look-ahead bytes, and the index is
		/// advanced past whatever the current token used.
		/// </summary>
		private void ParseDictData(object dict, byte[] data, bool isPrivateDict)
		{
			Stack<double> stack = new Stack<double>();

			int b0 = 0;
			int b1 = 0;
			int b2 = 0;
			int b3 = 0;
			int b4 = 0;

			double dv;

			for (int i = 0; i < data.Length; i++)
			{
				b0 = data[i]; // Operator

				if (i + 1 < data.Length)

				{
					b1 = data[i + 1];
				}

				if (i + 2 < data.Length)
				{
					b2 = data[i + 2];
				}

				if (i + 3 < data.Length)
				{
					b3 = data[i + 3];
				}

				if (i + 4 < data.Length)
				{
					b4 = data[i + 4];
				}

				if (b0 >= 0 && b0 <= 21) // Key
				{
					if (isPrivateDict == true)
					{
						ParsePrivateDict(dict as NetworkSite, stack, b0, b1);
					}
					else
					{
						ParseTopDict(dict as ServerLoader, stack, b0, b1);
					}

					// escape key.
					if (b0 == 12)
					{
						i++;
					}
				}
				else if ((b0 >= 32 && b0 <= 246)) // Value (integer)
				{
					// One-byte integers are biased by 139, so 139 encodes 0 and 32 encodes -107.
					dv = b0 - 139;
					stack.Push(dv);
				}
				else if ((b0 >= 247 && b0 <= 250)) // Value (integer)
				{
					// Two-byte positive form covers 108 to 1131, for example 247 followed by 0
					// gives 108 and 250 followed by 255 gives 1131.
					dv = ((b0 - 247) * 256) + b1 + 108;
					stack.Push(dv);

					i++;
				}
				else if ((b0 >= 251 && b0 <= 254)) // Value (integer)
				{
					dv = (-(b0 - 251) * 256 - b1 - 108);
					stack.Push(dv);

					i++;
				}
				else if (b0 == 28) // Value (16 bit 2's in complement)
				{
					// The cast to short sign-extends the 16-bit value, so bytes 0xFF 0xFE give -2.
					dv = (short)((b1 << 8) + b2);
					stack.Push(dv);
					i += 2;
				}
				else if (b0 == 29) // Value (32 bit 2's in complement)
				{
					dv = (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
					stack.Push(dv);
					i += 4;
				}
				else if (b0 == 30) // refer: Adobe type2 charstring document, Nibbles.
				{
					bool stop = false;

					string str = "";
					int j = i + 1;
					while (j < data.Length)
					{
						for (int w = 0; w < 2; w++)
						{
							int n = (w == 0) ? (data[j] >> 4) & 0xf : data[j] & 0xf;
							if (n >= 0 && n <= 9)
							{
								str = str + n;
							}
							else if (n == 10)
							{
								str = str + ".";
							}
							else if (n == 11)
							{
								str = str + "E+";
							}
							else if (n == 12)
							{
								str = str + "E-";
							}
							else if (n == 14)
							{
								str = str + "-";
							}
							else if (n == 15)
							{
								stop = true;
								break;
							}
						}

						if (stop)
						{
							break;
						}

						j++;
					}

					dv = 0;

					bool ignore = double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dv);
					stack.Push(dv);

					i = j;
				}
			}
		}

		/// <summary>
		/// Stores each Top DICT operator's operands into the ServerLoader. Multi-operand entries
		/// pop in reverse: for operator 18 the last pushed value, the offset, goes to parentFont
		/// and the size to cancelPosition.
		/// </summary>
		private void ParseTopDict(ServerLoader topDict, Stack<double> stack, int operatorCode, int escapeKeyCode)
		{
			switch (operatorCode)
			{
				case 0:		// version.
					topDict.addressPosition = (uint)PopOperand(stack);
					break;
				case 1: // Notice.
					topDict.activeWrapper = (uint)PopOperand(stack);
					break;
				case 2: // FullName.
					topDict.previousValues = (uint)PopOperand(stack);
					break;
				case 3: // FamilyName.
					topDict.handlerLength = (uint)PopOperand(stack);
					break;
				case 4: // Weight.
					topDict.outputCache = (uint)PopOperand(stack);
					break;
				case 5: // FontBBox.
					topDict.currentTimer = PopOperands(stack);
					break;
				case 12: // escape key.
					switch (escapeKeyCode)
					{
						case 0x00: // Copyright.
							topDict.activeSyncObject = (uint)PopOperand(stack);
							break;
						case 0x01: // IsFixedPitch.
							topDict.nextColor = PopOperand(stack) != 0;
							break;
						case 0x02: // ItalicAngle.
							topDict.optionsList = PopOperand(stack);
							break;
						case 0x03: // UnderLinePosition.
							topDict.windowCache = PopOperand(stack);
							break;
						case 0x04: // UnderlineThickness.
							topDict.queryCollection = PopOperand(stack);
							break;
						case 0x05: // PaintType.
							topDict.previousLog = (int)PopOperand(stack);
							break;
						case 0x06: // CharstringType.
							topDict.parentUri = (int)PopOperand(stack);
							break;
						case 0x07: // FontMatrix.
							// PopOperands returns the six values in push order, so v[0] is the
							// first matrix element written in the font.
							double[] v = PopOperands(stack);
							topDict.sessionLength = new PdfMatrix(v[0], v[1], v[2], v[3], v[4], v[5]);

							topDict.keywordsMap = true; // Font matrix.
							break;
						case 0x08: // StrokeWidth.
							topDict.namesLength = PopOperand(stack);
							break;
						case 0x14: // SyntheticBase.
							topDict.childName = (int)PopOperand(stack);
							break;
						case 0x15: // PostScript.
							topDict.messageAvailable = (uint)PopOperand(stack);
							break;
						case 0x16: // +BaseFontName.
							stack.Clear();
							break;
						case 0x17: // +BaseFontBlend.
							stack.Clear();
							break;
						// ROS pushes registry, ordering and supplement, so the pops assign
						// supplement first and registry last, into activeOptions.
						case 0x1E: // ROS.
							topDict.managerID = (int)PopOperand(stack);
							topDict.childOutput = (uint)PopOperand(stack);
							topDict.activeOptions = (uint)PopOperand(stack);       // only CID-keyed fonts have ROS.
							break;
						case 0x1F: // CIDFontVersion.
							topDict.sessionPosition = (int)PopOperand(stack);
							break;
						case 0x20: // CIDFontRevision.
							topDict.categoryToken = (int)PopOperand(stack);
							break;
						case 0x21: // CIDFontType.
							topDict.lockSet = (int)PopOperand(stack);
							break;
						case 0x22: // CIDCount.
							topDict.urlMap = (uint)PopOperand(stack);
							break;
						case 0x23: // UIDBase.
							stack.Clear();
							break;
						case 0x24: // FDArray.
							topDict.outputInitialized = (uint)PopOperand(stack);
							break;
						case 0x25: // FDSelect.
							topDict.userDataLength = (uint)PopOperand(stack);
							break;
						case 0x26: // FontName.
							topDict.variableAvailable = (uint)PopOperand(stack);
							break;
					}

					break;
				case 13: // UniqueID.
					topDict.generatorCount = (uint)PopOperand(stack);
					break;
				case 14: // XUID.
					stack.Clear();
					break;
				case 15: // charset.
					topDict.containerInstance = (uint)PopOperand(stack);
					break;
				case 16: // encoding.
					topDict.filterHeader = (uint)PopOperand(stack);
					break;
				case 17: // CharStrings (index).
					topDict.rootCancel = (uint)PopOperand(stack);
					break;
				case 18: // private dict.
					topDict.parentFont = (uint)PopOperand(stack);
					topDict.cancelPosition = (uint)PopOperand(stack);
					break;
			}
		}

		/// <summary>
		/// Stores Private DICT operands into the NetworkSite. Delta-coded arrays keep their raw
		/// operands as PopOperands returns them.
		/// </summary>
		private void ParsePrivateDict(NetworkSite privateDict, Stack<double> stack, int operatorCode, int escapeKeyCode)
		{
			switch (operatorCode)
			{
				case 6: // BlueValues.
					privateDict.addressPosition = PopOperands(stack);
					break;
				case 7: // OtherBlues.
					privateDict.activeWrapper = PopOperands(stack);
					break;
				case 8: // FamilyBlues.
					privateDict.activeSyncObject = PopOperands(stack);
					break;
				case 9: // FamilyOtherBlues.
					privateDict.previousValues = PopOperands(stack);
					break;
				case 10: // StdHW.
					privateDict.optionsList = (int)PopOperand(stack);
					break;
				case 11: // StdVW.
					privateDict.windowCache = (int)PopOperand(stack);
					break;
				case 12: // escape key.
					switch (escapeKeyCode)
					{
						case 0x09: // "BlueScale".
							privateDict.handlerLength = PopOperand(stack);
							break;
						case 0x0A: // "BlueShift".
							privateDict.outputCache = (int)PopOperand(stack);
							break;
						case 0x0B: // "BlueFuzz".
							privateDict.nextColor = (int)PopOperand(stack);
							break;
						case 0x0C: // "StemSnapH".
							privateDict.queryCollection = PopOperands(stack);
							break;
						case 0x0D: // "StemSnapV".
							privateDict.previousLog = PopOperands(stack);
							break;
						case 0x0E: // "ForceBold".
							privateDict.parentUri = PopOperand(stack);
							break;
						case 0x11: // "LanguageGroup".
							privateDict.childHandler = (int)PopOperand(stack);
							break;
						case 0x12: // "ExpansionFactor".
							privateDict.rootLine = PopOperand(stack);
							break;
						case 0x13: // "initialRandomSeed".
							privateDict.generatorCount = (int)PopOperand(stack);
							break;
					}
					break;
				case 19: // "Subrs".
					// The Subrs value is an offset relative to the start of this Private DICT;
					// Load adds the dictionary's own offset before seeking.
					privateDict.currentTimer = (uint)PopOperand(stack);
					break;
				case 20: // "defaultWidthX".
					privateDict.namesLength = (int)PopOperand(stack);
					break;
				case 0x15: // "nominalWidthX".
					privateDict.containerInstance = (int)PopOperand(stack);
					break;
			}
		}

		private double PopOperand(Stack<double> stack)
		{
			return stack.Pop();
		}

		/// <summary>
		/// Empties the whole stack into an array in push order by filling from the top index down.
		/// For example, pushes 1, 2, 3 give [1, 2, 3].
		/// </summary>
		private double[] PopOperands(Stack<double> stack)
		{
			double[] prevStackElements = new double[stack.Count];
			for (int j = stack.Count - 1; j >= 0; j--)
			{
				prevStackElements[j] = stack.Pop();
			}
			return prevStackElements;
		}

		/// <summary>
		/// Format 0 stores one FD byte per glyph. Format 3 stores ranges, each a first glyph index
		/// and an FD byte, with each range's end taken from the next range's first index or the
		/// final sentinel. Other formats leave every glyph at FD 0.
		/// </summary>
		private void ParseFDSelect(Stream stream)
		{
			mFDSelect = new int[mCharStrings.Count];

			int format = PdfNumberReader.ReadByte(stream);
			if (format == 0)
			{
				for (int i = 0; i < mFDSelect.Length; i++)
				{
					mFDSelect[i] = PdfNumberReader.ReadByte(stream);
				}
			}
			else if (format == 3)
			{
				int rangeCount = PdfNumberReader.ReadUShort(stream, mRawData);
				int index = PdfNumberReader.ReadUShort(stream, mRawData);
				for (int i = 0; i < rangeCount; i++)
				{
					int range = PdfNumberReader.ReadByte(stream);
					int nextIndex = PdfNumberReader.ReadUShort(stream, mRawData);
					// For example, first index 0, FD 2 and next index 10 assign FD 2 to glyphs 0
					// through 9.
					for (int j = index; j < nextIndex; j++)
					{
						mFDSelect[j] = range;
					}
					index = nextIndex;
				}
			}
		}

		/// <summary>
		/// Fills mCharset.activeWrapper with the SID, or the CID for CID fonts, of every glyph
		/// index. Glyph 0 is always .notdef and is never read from the stream. Offsets 0 to 2 copy
		/// a predefined table instead of reading.
		/// </summary>
		private void ParseCharSetData(Stream stream, int charsetOffset, bool uniqueNames)
		{
			int gid = 0;

			mCharset = new DeploymentFactory();

			if (charsetOffset > 2)
			{
				// custom glyph set.
				mCharset.addressPosition = (uint)PdfNumberReader.ReadByte(stream);
				mCharset.activeWrapper = new ushort[SearchNode];
				mCharset.activeWrapper[0] = 0; // .notdef.

				// refer: Adobe Tech. Not. #5176 "The Compact Font Format Specification"
				if (mCharset.addressPosition == 0)
				{
					// array of charset glyph SIDs.
					gid = 1; // start from 1. (ref. note: 6: the 'charset' table).
					while (gid < SearchNode)
					{
						// sid of gid.
						mCharset.activeWrapper[gid] = PdfNumberReader.ReadUShort(stream, mRawData);
						gid++;
					}
				}
				else if (mCharset.addressPosition == 1 || mCharset.addressPosition == 2)
				{
					// array of charset 'ranges'.
					gid = 1; // start from 1. (ref. note: 6: the 'charset' table).
					while (gid < SearchNode)
					{
						// sid of first gid.
						ushort sid = PdfNumberReader.ReadUShort(stream, mRawData);

						// count of following gid(s).
						int count;

						//	Format 1 is like Format 2, except the Nleft field is a single byte in Format 1.
						if (mCharset.addressPosition == 2)
						{
							count = PdfNumberReader.ReadUShort(stream, mRawData);
						}
						else
						{
							count = PdfNumberReader.ReadByte(stream);
						}

						// make sure we are within range.
						if (sid > ushort.MaxValue - count)
						{
							count = ushort.MaxValue - sid;
						}

						// sid 'range' of glyphs.
						int j = 0;
						// Nleft counts the glyphs after the first, so a range covers count+1
						// glyphs. For example, SID 100 with Nleft 2 gives glyphs SIDs 100, 101 and
						// 102.
						while ((gid < SearchNode) && (j <= count)) // (count is 0 based, so less equal).
						{
							mCharset.activeWrapper[gid] = sid;
							j++;
							gid++;
							sid++;	// increase sid.
						}
					}
				}
			}
			else
			{
				mCharset = new DeploymentFactory();
				mCharset.addressPosition = (uint)charsetOffset;
				mCharset.activeWrapper = new ushort[SearchNode];
				// isoAdobe.
				if (charsetOffset == 0)
				{
					Array.Copy(PcitureHelper.addressPosition, 0, mCharset.activeWrapper, 0, Math.Min(SearchNode, PcitureHelper.addressPosition.Length));
				}
				// expert.
				else if (charsetOffset == 1)
				{
					Array.Copy(PcitureHelper.activeWrapper, 0, mCharset.activeWrapper, 0, Math.Min(SearchNode, PcitureHelper.activeWrapper.Length));
				}
				// expert subset.
				else if (charsetOffset == 2)
				{
					Array.Copy(PcitureHelper.activeSyncObject, 0, mCharset.activeWrapper, 0, Math.Min(SearchNode, PcitureHelper.activeSyncObject.Length));
				}
			}

			// make a reverse-lookup table.
			if (uniqueNames)
			{
				BuildReverseLookup(mCharset);
			}
		}

		/// <summary>
		/// Builds an SID or CID to glyph index table sized by the largest value found. Filling from
		/// the last glyph down means the lowest glyph index wins when two glyphs share a value.
		/// previousValues keeps that largest value for the glyph count in Load.
		/// </summary>
		private void BuildReverseLookup(DeploymentFactory charset)
		{
			ushort maxSID = 0;
			int j = 0;
			while (j < SearchNode)
			{
				if (charset.activeWrapper[j] > maxSID)
				{
					maxSID = charset.activeWrapper[j];
				}
				j++;
			}

			charset.activeSyncObject = new ushort[maxSID + 1];

			// make a reverse-lookup table.
			// SID => glyph index.
			for (int i = SearchNode - 1; i >= 0; i--)
			{
				charset.activeSyncObject[charset.activeWrapper[i]] = (ushort)i;
			}

			charset.previousValues = maxSID;
		}

		/// <summary>
		/// Builds two 256-entry tables indexed by character code: handlerLength gives the glyph
		/// index and previousValues the SID. activeSyncObject ends as the number of usable codes.
		/// Custom encodings are read from the stream, and the high bit of the format byte flags an
		/// extra supplement table.
		/// </summary>
		private void ParseEncodingData(Stream stream, int encodingOffset)
		{
			int code = 0;
			mEncoding = new DatabaseLayout();
			mEncoding.activeWrapper = encodingOffset;

			if (encodingOffset > 1)
			{
				int nRanges = 0;

				// custom encoding.
				mEncoding.addressPosition = (short)PdfNumberReader.ReadByte(stream);
				int nCodes = PdfNumberReader.ReadByte(stream);
				mEncoding.activeSyncObject = nCodes + 1; // 1: .notdef
				mEncoding.handlerLength = new ushort[256]; // store encoding to GlyphIndex. (sparse table).
				mEncoding.previousValues = new ushort[256]; // store encoding to SID. (sparse table).

				int format = mEncoding.addressPosition & 0x7f;
				if (format == 0)
				{
					// Format 0 lists one code byte per glyph, starting at glyph 1. For example,
					// codes 65 and 66 map to glyphs 1 and 2.
					code = 1; // start at 1, offset 0: .notdef

					// encoding blocks are arrays of 1 byte.
					while (code <= nCodes)
					{
						nRanges = PdfNumberReader.ReadByte(stream);

						if (code < SearchNode)
						{
							mEncoding.handlerLength[nRanges] = (ushort)code;
							mEncoding.previousValues[nRanges] = mCharset.activeWrapper[code];
						}

						code++;
					}
				}
				else if (format == 0x01)
				{
					// Format 1 lists ranges of consecutive codes, each mapped to the next run of
					// glyphs. For example, first code 65 with Nleft 2 maps 65 to 67 onto glyphs 1
					// to 3, and the next range starts at glyph 4.
					int fontLength = 1;
					// glyph index start at 1 (.notdef).
					int nRangeLength = 1;

					// glyph index within this range.
					int rangeIndex = 0;

					// longest range, computed below.
					mEncoding.activeSyncObject = 0;

					int i = 0;
					// encoding blocks are 'ranges'.
					while (i < nCodes)
					{
						nRanges = PdfNumberReader.ReadByte(stream);

						// nLeft: the number of codes left in this range.
						nRangeLength = PdfNumberReader.ReadByte(stream);
						nRangeLength++; // last glyph in range.

						// store the longest range.
						if (nRangeLength > mEncoding.activeSyncObject)
						{
							mEncoding.activeSyncObject = nRangeLength;
						}

						rangeIndex = fontLength;

						while (rangeIndex < nRangeLength + fontLength)
						{
							// Codes are bounded to 256 and glyph indices to the glyph count, so
							// overlong ranges are dropped rather than written out of range.
							if (rangeIndex < SearchNode && nRanges < 256)
							{
								mEncoding.handlerLength[nRanges] = (ushort)rangeIndex;
								mEncoding.previousValues[nRanges] = mCharset.activeWrapper[rangeIndex];
							}
							rangeIndex++;
							nRanges++;
						}

						i++;

						fontLength += nRangeLength;
					}

					// clamp the max ecoding to 256 (1 byte).
					if (mEncoding.activeSyncObject > 256)
					{
						mEncoding.activeSyncObject = 256;
					}
				}

				// if we have encoding supplement data.
				if ((mEncoding.addressPosition & 0x80) != 0)
				{
					// we have encoding supplement tables with SID.
					nCodes = PdfNumberReader.ReadByte(stream);
					code = 0;
					// Each supplement entry maps an extra code to an SID, and the glyph is found
					// by a linear search of the charset. When no glyph carries that SID the code
					// keeps its earlier glyph.
					while (code < nCodes)
					{
						nRanges = PdfNumberReader.ReadByte(stream);
						ushort sid = PdfNumberReader.ReadUShort(stream, mRawData);

						mEncoding.previousValues[nRanges] = sid;

						for (int glyphIndex = 0; glyphIndex < SearchNode; glyphIndex++)
						{
							// search gid.
							if (mCharset.activeWrapper[glyphIndex] == sid)
							{
								mEncoding.handlerLength[nRanges] = (ushort)glyphIndex;
								break;
							}
						}

						code++;
					}
				}
			}
			else
			{
				// Standard Encoding or  Expert Encoding.
				mEncoding.previousValues = new ushort[256];
				mEncoding.handlerLength = new ushort[256];

				// standard encoding.
				if (encodingOffset == 0)
				{
					Array.Copy(PcitureHelper.previousValues, 0, mEncoding.previousValues, 0, 256);
				}
				// expert encoding.
				else if (encodingOffset == 1)
				{
					Array.Copy(PcitureHelper.handlerLength, 0, mEncoding.previousValues, 0, 256);
				}

				mEncoding.activeSyncObject = 0;

				// make the SID to glyph index table.
				BuildReverseLookup(mCharset);

				code = 0;
				// Codes whose SID resolves to glyph 0 are cleared to .notdef in both tables, so
				// activeSyncObject ends as the highest code with a real glyph plus one.
				while (code < 256)
				{
					ushort SID = mEncoding.previousValues[code];

					ushort gid = 0;

					if (SID != 0)
					{
						gid = mCharset.DeleteBuilder(SID);
					}

					if (gid != 0)
					{
						// glyphID
						mEncoding.handlerLength[code] = gid;
						mEncoding.activeSyncObject = code + 1;
					}
					else
					{
						mEncoding.handlerLength[code] = 0; // .notdef
						mEncoding.previousValues[code] = 0;
					}

					code++;
				}
			}
		}

		protected override GlyphDefinition BuildGlyph(int glyphIndex)
		{
			PathEventArgs o = new PathEventArgs(this);
			return o.ExtractProcess(glyphIndex);
		}

		/// <summary>
		/// Returns -1 when there is no FDSelect or the index is past the glyph count; callers pass
		/// that to GetLocalSubr to select the Top DICT subroutines.
		/// </summary>
		internal int GetFDSelectIndex(int cid)
		{
			int sc = -1;

			if (mFDSelect != null)
			{
				if (cid < mFDSelect.Length)
				{
					sc = mFDSelect[cid];
				}
			}

			return sc;
		}

		internal byte[] GetCharString(int glyphIndex)
		{
			byte[] rv = null;
			if (glyphIndex >= 0)
			{
				if (glyphIndex < mCharStrings.Count)
				{
					rv = mCharStrings[glyphIndex];
				}
			}
			return rv;
		}

		/// <summary>
		/// With bCalcBias the Type 2 subroutine bias is added: 107 below 1240 entries, 1131 below
		/// 33900, otherwise 32768. For example, with 500 subroutines, operand -107 selects entry 0.
		/// Out-of-range results return null.
		/// </summary>
		internal byte[] GetGlobalSubr(int bias, bool bCalcBias)
		{
			byte[] rv = null;
			if (mGlobalSubrs != null)
			{
				if (bCalcBias)
				{
					if (mGlobalSubrs.Count < 1240)
					{
						bias += 107;
					}
					else if (mGlobalSubrs.Count < 33900)
					{
						bias += 1131;
					}
					else
					{
						bias += 32768;
					}
				}

				if (bias >= 0)
				{
					if (bias < mGlobalSubrs.Count)
					{
						rv = mGlobalSubrs[bias];
					}
				}
			}
			return rv;
		}

		/// <summary>
		/// A negative FD index selects mLocalSubrs. An index past the list falls back to entry 0,
		/// and an FD without Subrs returns null. The bias rule is the same one GetGlobalSubr uses,
		/// applied to the chosen list's count.
		/// </summary>
		public byte[] GetLocalSubr(int nFDSelectIndex, int bias, bool bCalcBias)
		{
			byte[] rv = null;
			if (nFDSelectIndex >= 0)
			{
				if (nFDSelectIndex >= mLocalSubrsList.Count)
				{
					nFDSelectIndex = 0;
				}

				var nFDSelect = mLocalSubrsList[nFDSelectIndex];
				if (nFDSelect != null)
				{
					if (bCalcBias)
					{
						if (nFDSelect.Count < 1240)
						{
							bias += 107;
						}
						else if (nFDSelect.Count < 33900)
						{
							bias += 1131;
						}
						else
						{
							bias += 32768;
						}
					}

					if (bias >= 0)
					{
						if (bias < nFDSelect.Count)
						{
							rv = nFDSelect[bias];
						}
					}
				}
			}
			else if (mLocalSubrs != null)
			{
				if (bCalcBias)
				{
					if (mLocalSubrs.Count < 1240)
					{
						bias += 107;
					}
					else if (mLocalSubrs.Count < 33900)
					{
						bias += 1131;
					}
					else
					{
						bias += 32768;
					}
				}
				if (bias >= 0 && bias < mLocalSubrs.Count)
				{
					rv = mLocalSubrs[bias];
				}
			}
			return rv;
		}

		/// <summary>
		/// SIDs 0 to 390 are the standard strings held in PcitureHelper.outputCache, and higher
		/// SIDs index the String INDEX after subtracting 391. For example, SID 400 reads string 9.
		/// An SID past the String INDEX yields null.
		/// </summary>
		internal string GetGlyphName(ushort glyphID)
		{
			string sRV = null;

			ushort sid = mCharset.activeWrapper[glyphID];
			if (sid > 390)
			{
				sid -= 391;
				if (sid < mStringIndex.Count)
				{
					sRV = System.Text.Encoding.UTF8.GetString(mStringIndex[sid], 0, mStringIndex[sid].Length);
				}
			}
			else
			{
				sRV = PcitureHelper.outputCache[sid];
			}

			return sRV;
		}

		/// <summary>
		/// Codes from 256 up return 0, the .notdef glyph, and the table gives 0 for unmapped codes
		/// as well.
		/// </summary>
		internal override int GetGlyphIndex(int cid)
		{
			int gsid = 0;
			if (cid < 256)
			{
				gsid = mEncoding.handlerLength[cid];
			}

			return gsid;
		}

		/// <summary>
		/// Linear scan over all glyphs by name; returns 0 (.notdef) when no glyph has that name.
		/// </summary>
		internal override int GetGlyphIndexByName(string glyphName)
		{
			for (int j = 0; j < SearchNode; j++)
			{
				if (GetGlyphName((ushort)j) == glyphName)
				{
					return j;
				}
			}

			return 0;
		}

		/// <summary>
		/// Maps a code through the standard-encoding SID table and returns the first glyph with
		/// that SID. Returns -1 when the charset is missing, the code is outside 0 to 255, or no
		/// glyph matches.
		/// </summary>
		internal int GetGlyphIndexForStandardCode(int charCode)
		{
			if (mCharset.activeWrapper != null)
			{
				if (charCode >= 0 && charCode <= 255)
				{
					int sid = PcitureHelper.previousValues[charCode];

					for (int i = 0; i < SearchNode; i++)
					{
						if (mCharset.activeWrapper[i] == sid)
						{
							return i;
						}
					}
				}
			}

			return -1;
		}
	}
}
