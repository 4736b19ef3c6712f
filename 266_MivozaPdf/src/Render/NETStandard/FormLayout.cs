/*
 * Maps character codes read from byte strings to output numbers, using codespace ranges to cut
 * bytes into codes and a list of code-range entries to translate them. Entries come from Parse,
 * which reads the tokens of a PDF CMap stream, from CreateIdentity, or from the builders chosen by
 * GetPredefined. Parse and CreateIdentity finish with MergeMappings, which sorts the entries and
 * joins adjacent ones, sometimes moving values into the shared mapOutputBlock cache. Lookup and
 * LookupAll binary-search the sorted entries, so MergeMappings must run after the last AddMapping.
 * When no entry covers a code, both fall back to the UseCMap chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal partial class FormLayout
	{
		private string name;
		/// <summary>
		/// Fallback map that Lookup and LookupAll consult when no entry here covers the code.
		/// </summary>
		private FormLayout useCMap;
		private bool horizontal;
		/// <summary>
		/// Codespace ranges that ReadCode uses to decide how many bytes form one code.
		/// </summary>
		private List<PluginContext> mapRanges;
		/// <summary>
		/// Code-range entries, kept sorted by start code after MergeMappings so the lookups can
		/// binary-search them.
		/// </summary>
		private List<DeviceSet> mappings;
		/// <summary>
		/// Shared output cache: activeSyncObject entries index single values in it, and
		/// previousValues entries point at a count-prefixed run of values.
		/// </summary>
		private List<ushort> mapOutputBlock;

		internal FormLayout()
		{
			mapRanges = new List<PluginContext>();
			mappings = new List<DeviceSet>();
			mapOutputBlock = new List<ushort>();
		}

		internal string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		internal FormLayout UseCMap
		{
			get
			{
				return useCMap;
			}
			set
			{
				useCMap = value;
			}
		}
		internal bool Horizontal
		{
			get
			{
				return horizontal;
			}
			set
			{
				horizontal = value;
			}
		}

		/// <summary>
		/// The list itself is returned, so callers add codespace ranges directly, as CreateIdentity
		/// does.
		/// </summary>
		internal List<PluginContext> MapRanges
		{
			get
			{
				return mapRanges;
			}
		}

		internal List<DeviceSet> Mappings
		{
			get
			{
				return mappings;
			}
		}

		internal List<ushort> MapOutputBlock
		{
			get
			{
				return mapOutputBlock;
			}
		}

		/// <summary>
		/// Refuses to grow the cache past 0x10000 values, so every cache index still fits in a
		/// ushort StartOutput.
		/// </summary>
		private bool AddOutputValue(ushort value)
		{
			if (mapOutputBlock.Count >= 0x10000)
			{
				return false;
			}

			mapOutputBlock.Add(value);
			return true;
		}

		/// <summary>
		/// Ranges wider than 0x3FFF codes are split in two recursively: for example, 0x0000..0xFFFF
		/// with output 0 yields a piece 0x0000..0x3FFF, then recurses from 0x3FFF with output
		/// 0x3FFF. A reversed range adds nothing.
		/// </summary>
		internal void AddMapping(ushort startCode, ushort endCode, ActivatorInfo mappingType, ushort startOutput)
		{
			if (startCode > endCode)
			{
				return;
			}
			else if ((endCode - startCode) > 0x3FFF)
			{
				AddMapping(startCode, (ushort)(startCode + 0x3FFF), mappingType, startOutput);
				AddMapping((ushort)(startCode + 0x3FFF), endCode, mappingType, (ushort)(startOutput + 0x3FFF));
				return;
			}

			DeviceSet entry = new DeviceSet();
			entry.StartCode = startCode;
			// Stores the width rather than the end code, so an entry spans StartCode through
			// StartCode + EndOffset.
			entry.EndOffset = (ushort)(endCode - startCode);
			entry.MappingType = mappingType;
			entry.StartOutput = startOutput;
			mappings.Add(entry);
		}

		internal void AddRange(ushort startCode, ushort endCode, ushort startOutput)
		{
			// A single-code range is stored as addressPosition, and a longer one as activeWrapper.
			AddMapping(startCode, endCode, ((endCode - startCode) == 0 ? ActivatorInfo.addressPosition : ActivatorInfo.activeWrapper), startOutput);
		}

		internal void MergeMappings()
		{
			if (mappings.Count <= 1)
			{
				return;
			}

			mappings.Sort(DeviceSet.CompareByStartCode);

			// i1 indexes the last kept entry and i2 scans forward. An entry folded into i1 is
			// skipped, while any other entry is copied to the next slot after i1.
			int i1 = 0;

			int i2 = 1;
			DeviceSet entry = mappings[i2];

			while (i2 < mappings.Count)
			{
				// previousValues entries are never joined with a neighbour.
				if (mappings[i2].MappingType == ActivatorInfo.previousValues)
				{
					mappings[++i1] = mappings[i2];
				}
				// Combine entries if the upper range of one is equal to the lower range of next one
				else if ((mappings[i1].EndCode + 1) == (mappings[i2].StartCode))
				{
					// Target output cache index is sequential
					if ((((mappings[i1].EndCode - mappings[i1].StartCode) + mappings[i1].StartOutput) + 1) == mappings[i2].StartOutput)
					{
						// Example: i1 covers 0x20..0x21 with output 5 and i2 covers 0x22 with
						// output 7. Since 1 + 5 + 1 = 7, i1 becomes activeWrapper 0x20..0x22 with
						// EndOffset 2, unless the joined span would exceed 0x3FFF.
						if ((mappings[i1].MappingType == ActivatorInfo.addressPosition) || (mappings[i1].MappingType == ActivatorInfo.activeWrapper))
						{
							if ((mappings[i2].EndCode - mappings[i1].StartCode) <= 0x3FFF)
							{
								mappings[i1].MappingType = ActivatorInfo.activeWrapper;
								mappings[i1].EndOffset = (ushort)(mappings[i2].EndCode - mappings[i1].StartCode);
								goto next;
							}
						}
						if (mappings[i1].MappingType == ActivatorInfo.activeSyncObject)
						{
							if (mappings[i2].MappingType == ActivatorInfo.addressPosition)
							{
								if ((mappings[i2].EndCode - mappings[i1].StartCode) <= 0x3FFF)
								{
									// AddOutputValue returns false once the cache holds 0x10000
									// values, so a full cache keeps the entries separate instead
									// of extending the lookup run.
									if (AddOutputValue(mappings[i2].StartOutput))
									{
										mappings[i1].EndOffset = (ushort)(mappings[i2].EndCode - mappings[i1].StartCode);
										goto next;
									}
									else
									{
										mappings[++i1] = mappings[i2];
										goto next;
									}
								}
							}
						}
						// An activeSyncObject followed by an activeWrapper run is kept as a
						// separate entry.
						if (mappings[i1].MappingType == ActivatorInfo.activeSyncObject)
						{
							if (mappings[i2].MappingType == ActivatorInfo.activeWrapper)
							{
								mappings[++i1] = mappings[i2];
								goto next;
							}
						}

						mappings[++i1] = mappings[i2];
					}
					// Target output cache index is not sequential
					else
					{

						// Example: with an empty cache, i1 maps 0x41 to 9 and i2 maps 0x42 to 3.
						// The cache becomes [9, 3], and i1 covers 0x41..0x42 with StartOutput 0,
						// so Lookup(0x42) reads index 1, which is 3.
						if (mappings[i1].MappingType == ActivatorInfo.addressPosition)
						{
							if (mappings[i2].MappingType == ActivatorInfo.addressPosition)
							{
								// The entries merge only when both glyph values are appended.
								if (AddOutputValue(mappings[i1].StartOutput) && AddOutputValue(mappings[i2].StartOutput))
								{
									mappings[i1].MappingType = ActivatorInfo.activeSyncObject;
									mappings[i1].EndOffset = (ushort)(mappings[i2].EndCode - mappings[i1].StartCode);
									mappings[i1].StartOutput = (ushort)(mapOutputBlock.Count - 2);
									goto next;
								}
								else
								{
									mappings[++i1] = mappings[i2];
									goto next;
								}
							}
						}
						// An activeSyncObject run grows by one cache value for each following
						// single code, even when the outputs do not follow in sequence.
						if (mappings[i1].MappingType == ActivatorInfo.activeSyncObject)
						{
							if (mappings[i2].MappingType == ActivatorInfo.addressPosition)
							{
								if ((mappings[i2].EndCode - mappings[i1].StartCode) <= 0x3FFF)
								{
									if (AddOutputValue(mappings[i2].StartOutput))
									{
										mappings[i1].EndOffset = (ushort)(mappings[i2].EndCode - mappings[i1].StartCode);
										goto next;
									}
									else
									{
										mappings[++i1] = mappings[i2];
										goto next;
									}
								}
							}
						}

						mappings[++i1] = mappings[i2];
					}
				}
				else
				{
					mappings[++i1] = mappings[i2];
				}

			next:
				++i2;
			}
		}

		/// <summary>
		/// Builds the code big-endian one byte at a time, reading up to 4 bytes. After each byte it
		/// checks the codespace ranges whose ByteCount equals the bytes read so far, and the first
		/// match wins. Example: for 0x81 0x40 with ranges (1, 0x00, 0x80) and (2, 0x8140, 0x9FFC),
		/// the code 0x81 fails, then 0x8140 matches and cByteLength is 2.
		/// </summary>
		internal int ReadCode(byte[] src, int srcOffset, out int cByteLength)
		{
			int code = 0;

			int length = Math.Min((src.Length - srcOffset), 4);

			for (int i2 = 0; i2 < length; ++i2)
			{
				code = (code << 8) | src[srcOffset + i2];

				for (int i1 = 0; i1 < mapRanges.Count; ++i1)
				{
					if (mapRanges[i1].ByteCount == (i2 + 1))
					{
						if (code >= mapRanges[i1].Low)
						{
							if (code <= mapRanges[i1].High)
							{
								cByteLength = i2 + 1;
								return code;
							}
						}
					}
				}
			}

			// When no range matches, one byte is consumed and code 0 is returned.
			cByteLength = 1;
			return 0;
		}

		/// <summary>
		/// Returns -1 when the code is not found here or in the fallback map.
		/// </summary>
		internal int Lookup(int code)
		{
			int i0 = 0;
			int i2 = (mappings.Count - 1);

			while (i0 <= i2)
			{
				int i1 = (i0 + i2) >> 1;

				if (code < mappings[i1].StartCode)
				{
					i2 = i1 - 1;
				}
				else if (code > mappings[i1].EndCode)
				{
					i0 = i1 + 1;
				}
				else
				{
					// The code's offset within the entry is added to StartOutput. For
					// activeWrapper and addressPosition entries that sum is the result, and for
					// activeSyncObject it is a cache index.
					int index = (code - mappings[i1].StartCode) + mappings[i1].StartOutput;

					if (mappings[i1].MappingType == ActivatorInfo.activeSyncObject)
					{
						if ((index < 0) || (index >= mapOutputBlock.Count))
						{
							return -1;
						}

						return mapOutputBlock[index];
					}
					else if (mappings[i1].MappingType == ActivatorInfo.previousValues)
					{
						return -1;
					}
					else
					{
						return index;
					}
				}
			}

			if (useCMap != null)
			{
				return useCMap.Lookup(code);
			}

			return -1;
		}

		/// <summary>
		/// Fills table with the code's outputs and returns how many were written, or 0 when none
		/// are found.
		/// </summary>
		internal int LookupAll(int code, int[] table)
		{
			int i0 = 0;
			int i2 = (mappings.Count - 1);
			int i3, index, i4;

			while (i0 <= i2)
			{
				int i1 = (i0 + i2) >> 1;

				if (code < mappings[i1].StartCode)
				{
					i2 = i1 - 1;
				}
				else if (code > mappings[i1].EndCode)
				{
					i0 = i1 + 1;
				}
				else
				{
					index = (code - mappings[i1].StartCode) + mappings[i1].StartOutput;

					if (mappings[i1].MappingType == ActivatorInfo.activeSyncObject)
					{
						if ((index < 0) || (index >= mapOutputBlock.Count))
						{
							return 0;
						}

						table[0] = mapOutputBlock[index];
						return 1;
					}
					else if (mappings[i1].MappingType == ActivatorInfo.previousValues)
					{
						// StartOutput points at a count in the cache, followed by that many
						// values. For example, a cache holding [2, 0x30, 0x31] at that point fills
						// table with 0x30 and 0x31 and returns 2. A run that passes the cache end
						// or exceeds table.Length gives 0.
						i4 = (mappings[i1].StartOutput);

						if ((i4 >= mapOutputBlock.Count) || ((i4 + mapOutputBlock[i4]) >= mapOutputBlock.Count) || (mapOutputBlock[i4] > table.Length))
						{
							return 0;
						}

						for (i3 = 0; i3 < mapOutputBlock[i4]; ++i3)
						{
							table[i3] = mapOutputBlock[i4 + i3 + 1];
						}

						return mapOutputBlock[i4];
					}
					else
					{
						table[0] = index;
						return 1;
					}
				}
			}

			if (this.useCMap != null)
			{
				return this.useCMap.LookupAll(code, table);
			}

			return 0;
		}

		internal static FormLayout CreateIdentity(bool horizontal, int byteCount)
		{
			FormLayout cmap = new FormLayout();
			// Named "Identity-H" when horizontal and "Identity-V" otherwise.
			cmap.Name = "Identity-" + ((horizontal == false) ? "V" : "H");
			cmap.Horizontal = horizontal;
			// One codespace range covers all of 0x0000..0xFFFF using the given byte length.
			// AddRange then maps each code to the same glyph number, with splitting into
			// 0x3FFF-wide pieces.
			cmap.MapRanges.Add(new PluginContext((ushort)byteCount, 0x0000, 0xFFFF));
			cmap.AddRange(0x0000, 0xFFFF, 0x0000);
			// Sorts the pieces produced by AddRange so Lookup can binary-search them.
			cmap.MergeMappings();
			return cmap;
		}

		/// <summary>
		/// Reads tokens until the reader reports a negative length or a childHandler token. Section
		/// keywords switch the state, and the tokens inside a section are collected in pairs of
		/// value and byte length in inputs. Horizontal is always set to true here.
		/// </summary>
		internal static FormLayout Parse(PdfCosStream cMapStream)
		{
			FormLayout cmap = new FormLayout();
			cmap.Horizontal = true;

			byte[] buffer = new byte[0x4000];
			bool isInBFChar = false;
			bool isInBFRange = false;
			bool isInCodespaceRange = false;
			PdfBlockStream stream = cMapStream.DecodedStream as PdfBlockStream;
			bool endOfStream = false;
			int length = 0;
			int index = 0;
			ushort[] inputs = new ushort[128];
			ActivatorLoader reader = new ActivatorLoader(stream);
			StreamOptions bufferType = StreamOptions.childHandler;
			string command = null;

			while (endOfStream == false)
			{
				length = reader.ReadToken(buffer, out bufferType);

				if ((length < 0) || (bufferType == StreamOptions.childHandler))
				{
					endOfStream = true;
					break;
				}

				// Keywords are compared after UTF-8 decoding and trimming, so they must match
				// exactly, including case.
				command = Encoding.UTF8.GetString(buffer, 0, length).Trim();

				if (command == "begincodespacerange")
				{
					isInCodespaceRange = true;
					index = 0;
					continue;
				}
				else if (command == "endcodespacerange")
				{
					isInCodespaceRange = false;
					continue;
				}
				else if (command == "begincidchar")
				{
					isInBFChar = true;
					index = 0;
					continue;
				}
				else if (command == "begincidrange")
				{
					isInBFRange = true;
					index = 0;
					continue;
				}
				else if (command == "endcidchar")
				{
					isInBFChar = false;
					continue;
				}
				else if (command == "endcidrange")
				{
					isInBFRange = false;
					continue;
				}

				if (isInCodespaceRange)
				{
					// After two tokens (index 4), the range is stored with the first token's
					// length as its byte count and the two values as low and high.
					inputs[index++] = ToUnsignedInt(buffer, length);
					inputs[index++] = (ushort)length; // size of

					if (index == 4)
					{
						cmap.MapRanges.Add(new PluginContext(inputs[1], inputs[0], inputs[2]));
						index = 0;
						continue;
					}
				}
				else if (isInBFChar || isInBFRange)
				{
					// cancelPosition tokens hold raw bytes and are read big-endian, while other
					// tokens are read as decimal digits.
					if (bufferType == StreamOptions.cancelPosition)
					{
						inputs[index++] = ToUnsignedInt(buffer, length);
					}
					else
					{
						inputs[index++] = (ushort)ParseDecimal(buffer, length);
					}

					inputs[index++] = (ushort)length; // size of

					if (index == 4)
					{
						// A cidchar pair maps one code (inputs[0]) to one output (inputs[2]).
						if (isInBFChar)
						{
							cmap.AddMapping(inputs[0], inputs[0], ActivatorInfo.addressPosition, inputs[2]);
							index = 0;
							continue;
						}
						else if (!isInBFRange)
						{
							index = 0;
							continue;
						}
					}

					// A cidrange triple gives the low code, the high code and the first output.
					if (index == 6)
					{
						if (isInBFRange)
						{
							cmap.AddMapping(inputs[0], inputs[2], ActivatorInfo.activeWrapper, inputs[4]);
						}

						index = 0;
						continue;
					}
				}
			}

			// Sorts and joins the parsed entries, which the lookups need before use.
			cmap.MergeMappings();
			return cmap;
		}

		private static int ReadWord(Stream stream, byte[] buf)
		{
			int index = 0;
			int value = 0;
			bool hasValues = false;

			while (index < buf.Length)
			{
				value = stream.ReadByte();

				if (value == -1)
				{
					break;
				}

				if ((value == ' ') || (value == '\n') || (value == '\r') || (value == '\t'))
				{
					if (hasValues)
					{
						break;
					}
					else
					{
						continue;
					}
				}

				buf[index++] = (byte)value;
				hasValues = true;
			}

			return index;
		}

		/// <summary>
		/// Reads one or two bytes big-endian, so [0x81, 0x40] gives 0x8140. Any other length gives
		/// 0.
		/// </summary>
		private static ushort ToUnsignedInt(byte[] tokenText, int tokenLen)
		{
			ushort result = 0;

			if (tokenLen == 1)
			{
				result = tokenText[0];
			}
			else if (tokenLen == 2)
			{
				result = (ushort)((0x100 * tokenText[0]) + tokenText[1]);
			}

			return result;
		}

		/// <summary>
		/// Walks the digits from right to left with a growing power of ten: "123" gives 3 + 20 +
		/// 100 = 123. No sign or non-digit characters are handled.
		/// </summary>
		private static int ParseDecimal(byte[] tokenText, int tokenLen)
		{
			int int32 = 0;

			for (int i = 1, n = (tokenLen - 1); n >= 0; --n, i *= 10)
			{
				int32 += (tokenText[n] - '0') * i;
			}

			return int32;
		}

		/// <summary>
		/// Picks a builder by name, including the leading slash, and some builders serve several
		/// names. Any name not listed throws NotSupportedException.
		/// </summary>
		internal static FormLayout GetPredefined(string value)
		{

			FormLayout cmap = null;

			switch (value)
			{
				case "/Adobe-GB1-UCS2":
					cmap = BuildStream();
					break;
				case "/Adobe-Japan1-UCS2":
				case "/Adobe-Japan2-UCS2":
					cmap = ConnectPackage();
					break;
				case "/83pv-RKSJ-H":
					cmap = AttachCommand();
					break;
				case "/90ms-RKSJ-H":
				case "/90ms-RKSJ-V":
					cmap = AddWindow();
					break;
				case "/90msp-RKSJ-H":
					cmap = AttachMenu();
					break;
				case "/UniCNS-UCS2-H":
					cmap = SplitDockingPane();
					break;
				case "/UniCNS-UTF16-H":
					cmap = DetachMethod();
					break;
				case "/UniGB-UCS2-H":
					cmap = OrderSolution();
					break;
				case "/UniGB-UCS2-V":
					cmap = SortContext();
					break;
				case "/UniGB-UTF16-H":
					cmap = ShowToolbox();
					break;
				case "/GBK-EUC-H":
					cmap = ExtractEmulator();
					break;
				case "/GBK2K-H":
				case "/GBK2K-V":
					cmap = DetachPlugin();
					break;
				case "/UniJIS-UCS2-H":
					cmap = QuoteDeployment();
					break;
				case "/UniJIS-UCS2-HW-H":
					cmap = InsertCondition();
					break;
				case "/UniJIS-UTF16-H":
					cmap = QuoteDeployment();
					break;
				case "/KSCpc-EUC-H":
					cmap = FreeSolution();
					break;
				case "/KSC-EUC-H":
					cmap = DisableMenuItem();
					break;
				case "/KSCms-UHC-H":
					cmap = HidePackage();
					break;
				case "/UniKS-UTF16-H":
					cmap = OpenStore();
					break;
				case "/UniKS-UCS2-H":
					cmap = SaveSolution();
					break;
				case "/Adobe-CNS1-UCS2":
					cmap = RebuildCondition();
					break;
				case "/Adobe-Korea1-UCS2":
					cmap = SearchIcon();
					break;
				default:
					{
						throw new NotSupportedException();
					}
			}

			return cmap;
		}

	}
}
