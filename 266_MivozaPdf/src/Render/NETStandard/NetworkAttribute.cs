/*
 * Holds a PDF character map (CMap). Its codespace ranges decide how many bytes make up each
 * character code, and its sorted mappings turn codes into output values. Parse reads CMap stream
 * tokens into ranges and mappings, CreateIdentity builds a map that passes codes through
 * unchanged, and GetPredefined hands named maps to builder methods. Both Parse and CreateIdentity
 * end with MergeMappings, which sorts and fuses adjacent mappings and may move their outputs into
 * the shared output block. ReadCode then splits input bytes into codes, and Lookup or LookupAll
 * binary-search the mappings, falling back to the UseCMap chain when no mapping covers a code.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class NetworkAttribute
	{
		#region Internal Methods

		/// <summary>
		/// Starts with empty codespace ranges, mappings and output block, so a new instance maps
		/// nothing until ranges and mappings are added.
		/// </summary>
		internal NetworkAttribute()
		{
			mapRanges = new List<VectorAttribute>();
			mappings = new List<MenuItemToken>();
			mapOutputBlock = new List<ushort>();
		}

		internal string Name
		{
			get { return name; }
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// Fallback map that Lookup and LookupAll consult when no mapping in this instance covers a
		/// code.
		/// </summary>
		internal NetworkAttribute UseCMap
		{
			get { return useCMap; }
			set
			{
				useCMap = value;
			}
		}

		internal bool Horizontal { get; set; }

		internal List<VectorAttribute> MapRanges { get { return mapRanges; } }

		internal List<MenuItemToken> Mappings { get { return mappings; } }

		internal List<ushort> MapOutputBlock { get { return mapOutputBlock; } }

		/// <summary>
		/// Caps the shared output block at 65536 entries, so every index stays within the ushort
		/// range that StartOutput can hold. Returns false instead of adding when the block is full,
		/// and the merge callers then keep the mapping separate.
		/// </summary>
		private bool AddOutputValue(ushort value)
		{
			if (mapOutputBlock.Count >= 65536)
			{
				return false;
			}
			else
			{
				mapOutputBlock.Add(value);
				return true;
			}
		}

		/// <summary>
		/// A reversed range is silently ignored. Each stored token keeps its start code and the
		/// span as EndOffset.
		/// </summary>
		internal void AddMapping(ushort startCode, ushort endCode, ReferenceInfo mappingType, ushort startOutput)
		{
			if (startCode > endCode)
				return;

			const int maxInRange = 16383;

			// A wider range is split recursively. The first piece covers maxInRange codes from
			// startCode. The rest restarts at startCode + maxInRange with its output advanced by
			// the same amount, so every stored token spans at most 16383.
			if (endCode - startCode > maxInRange)
			{
				AddMapping(startCode, (ushort)(startCode + maxInRange), mappingType, startOutput);
				AddMapping((ushort)(startCode + maxInRange), endCode, mappingType, (ushort)(startOutput + maxInRange));
				return;
			}

			MenuItemToken token = new MenuItemToken();
			token.StartCode = startCode;
			token.EndOffset = (ushort)(endCode - startCode);
			token.MappingType = mappingType;
			token.StartOutput = startOutput;

			mappings.Add(token);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// A range holding one code is stored as the captionHandle kind and any wider range as
		/// lastColor. Both kinds yield code - StartCode + StartOutput in Lookup.
		/// </summary>
		internal void AddRange(ushort startCode, ushort endCode, ushort startOutput)
		{
			AddMapping(startCode, endCode, endCode - startCode == 0 ? ReferenceInfo.captionHandle : ReferenceInfo.lastColor, startOutput);
		}

		/// <summary>
		/// Sorts by start code, then walks the list with i as the last kept mapping and j as the
		/// candidate. Each candidate is either fused into mappings[i] or copied forward to slot
		/// ++i, so the list is rewritten in place. Lookup's binary search depends on this sorted
		/// order.
		/// </summary>
		internal void MergeMappings()
		{
			//merge adjoining mappings
			if (mappings.Count > 1)
			{
				mappings.Sort(MenuItemToken.CompareByStartCode);

				int i = 0;
				int j = 1;
				MenuItemToken second = mappings[j];
				for (; j < mappings.Count; j++)
				{
					// userDataCollection mappings keep their multi-value layout in the output
					// block, so they are never fused.
					if (mappings[j].MappingType == ReferenceInfo.userDataCollection)
					{
						mappings[++i] = mappings[j];
						continue;
					}

					// Fusing is considered only when j starts exactly one code after i ends.
					if (mappings[i].EndCode + 1 == mappings[j].StartCode)
					{
						// Checks whether j's output carries on from i's last output. For example,
						// i covering 0x20 to 0x20 with output 1 and j starting at 0x21 with output
						// 2 give 0 + 1 + 1 = 2, so i becomes one range from 0x20 to 0x21 with
						// output 1.
						if (mappings[i].EndCode - mappings[i].StartCode + mappings[i].StartOutput + 1 == mappings[j].StartOutput) //outputs continue as input
						{
							// The combined span is capped at 16383, the same limit AddMapping
							// enforces.
							if ((mappings[i].MappingType == ReferenceInfo.captionHandle ||
								mappings[i].MappingType == ReferenceInfo.lastColor) &&
								mappings[j].EndCode - mappings[i].StartCode <= 16383)
							{
								mappings[i].MappingType = ReferenceInfo.lastColor;
								mappings[i].EndOffset = (ushort)(mappings[j].EndCode - mappings[i].StartCode);
							}
							else if (mappings[i].MappingType == ReferenceInfo.filterSet &&
								mappings[j].MappingType == ReferenceInfo.captionHandle &&
								mappings[j].EndCode - mappings[i].StartCode <= 16383)
							{
								// An array mapping grows by appending j's output. This stays
								// contiguous because within this loop only the current i ever
								// appends, so its values are always the last in the block.
								if (AddOutputValue(mappings[j].StartOutput))
								{
									mappings[i].EndOffset = (ushort)(mappings[j].EndCode - mappings[i].StartCode);
								}
								else
								{
									mappings[++i] = mappings[j];
									continue;
								}
							}
							else if (mappings[i].MappingType == ReferenceInfo.filterSet &&
								mappings[j].MappingType == ReferenceInfo.lastColor)
							{
								// An array mapping and a following range mapping stay separate
								// even when their outputs continue.
								mappings[++i] = mappings[j];
								continue;
							}
							else
							{
								mappings[++i] = mappings[j];
							}
						}
						else
						{
							// Two adjacent single codes with unrelated outputs become an array
							// mapping. For 0x20 to 5 and 0x21 to 9, the block gains 5 and 9, and
							// Lookup(0x21) reads block[StartOutput + 1], which is 9.
							if (mappings[i].MappingType == ReferenceInfo.captionHandle && mappings[j].MappingType == ReferenceInfo.captionHandle)
							{
								if (AddOutputValue(mappings[i].StartOutput) && AddOutputValue(mappings[j].StartOutput))
								{
									mappings[i].MappingType = ReferenceInfo.filterSet;
									mappings[i].EndOffset = (ushort)(mappings[j].EndCode - mappings[i].StartCode);
									// StartOutput now indexes the first of the two values just
									// appended to the block, not an output value.
									mappings[i].StartOutput = (ushort)(mapOutputBlock.Count - 2);
								}
								else
								{
									mappings[++i] = mappings[j];
									continue;
								}
							}
							else if (mappings[i].MappingType == ReferenceInfo.filterSet
								&& mappings[j].MappingType == ReferenceInfo.captionHandle &&
								(mappings[j].EndCode - mappings[i].StartCode <= 16383))
							{
								// Unlike the branch above, this one appends j's value without
								// requiring its output to continue from i, again within the 16383
								// span cap.
								if (AddOutputValue(mappings[j].StartOutput))
								{
									mappings[i].EndOffset = (ushort)(mappings[j].EndCode - mappings[i].StartCode);
								}
								else
								{
									mappings[++i] = mappings[j];
									continue;
								}
							}
							else
								mappings[++i] = mappings[j];
						}
					}
					else
					{
						mappings[++i] = mappings[j];
					}
				}
			}
		}
		/// <summary>
		/// Builds the code one byte at a time, up to 4 bytes. After each byte it checks the
		/// codespace ranges of that byte length and returns the first match, with cByteLength set
		/// to the bytes consumed. For example, with ranges for 1 byte 0x00 to 0x80 and 2 bytes
		/// 0x8140 to 0xFFFC, the input 0x81 0x40 fails at one byte and matches 0x8140 at two.
		/// </summary>
		internal int ReadCode(byte[] src, int srcOffset, out int cByteLength)
		{
			int code = 0;
			int b = 0;

			for (int length = Math.Min(src.Length - srcOffset, (int)4); b < length; b++)
			{
				code = (code << 8) | src[b + srcOffset];

				for (int j = 0; j < mapRanges.Count; j++)
				{
					if ((b + 1) == mapRanges[j].ByteCount)
					{
						if (code >= mapRanges[j].Low && code <= mapRanges[j].High)
						{
							cByteLength = b + 1;

							return code;
						}
					}
				}
			}

			// When no range matches, it returns code 0 with a length of 1, so the caller still
			// advances by one byte.
			cByteLength = 1;

			return 0;
		}

		/// <summary>
		/// Binary search over the sorted, merged mappings. j is the offset into a range plus its
		/// StartOutput. For a range from 0x20 starting at output 1, code 0x41 gives 0x41 - 0x20 + 1
		/// = 34.
		/// </summary>
		internal int Lookup(int code)
		{
			int left = 0;
			int right = mappings.Count - 1;

			while (left <= right)
			{
				int middle = (left + right) >> 1;

				if (code < mappings[middle].StartCode)
				{
					right = middle - 1;
				}
				else if (code > mappings[middle].EndCode)
				{
					left = middle + 1;
				}
				else
				{
					//mapping matched

					int j = code - mappings[middle].StartCode + mappings[middle].StartOutput;

					// For array mappings, j is an index into the output block rather than the
					// result.
					if (mappings[middle].MappingType == ReferenceInfo.filterSet)
					{
						return mapOutputBlock[j];
					}
					else if (mappings[middle].MappingType == ReferenceInfo.userDataCollection)
					{
						// Lookup reports multi-value mappings as -1, because they need LookupAll.
						return -1;
					}
					else
						return j;
				}
			}

			//perform lookahead using the useCMap
			if (useCMap != null)
			{
				// The fallback is consulted only when the search misses, so mappings in this
				// instance take precedence over the UseCMap chain.
				return useCMap.Lookup(code);
			}

			return -1;
		}
		/// <summary>
		/// Writes outputs into table and returns how many it wrote. It returns 0 when neither this
		/// map nor the fallback chain covers the code. table must hold as many values as the
		/// longest multi-value entry.
		/// </summary>
		internal int LookupAll(int code, int[] table)
		{
			int left = 0;
			int right = mappings.Count - 1;

			while (left <= right)
			{
				int middle = (left + right) >> 1;

				if (code < mappings[middle].StartCode)
				{
					right = middle - 1;
				}
				else if (code > mappings[middle].EndCode)
				{
					left = middle + 1;
				}
				else
				{
					//mapping matched

					int j = code - mappings[middle].StartCode + mappings[middle].StartOutput;

					if (mappings[middle].MappingType == ReferenceInfo.filterSet)
					{
						table[0] = mapOutputBlock[j];
						return 1;
					}
					else if (mappings[middle].MappingType == ReferenceInfo.userDataCollection)
					{
						// A multi-value entry is stored in the block as a count followed by that
						// many values, starting at StartOutput.
						int offset = mappings[middle].StartOutput;
						int length = mapOutputBlock[offset];

						for (int i = 0; i < length; i++)
						{
							table[i] = mapOutputBlock[offset + i + 1];
						}

						return mapOutputBlock[offset];
					}
					else
					{
						table[0] = j;
						return 1;
					}
				}
			}

			//perform lookahead using the useCMap
			if (useCMap != null)
			{
				return useCMap.LookupAll(code, table);
			}

			return 0;
		}

		#endregion

		#region Internal Static Methods

		//identity h/v based cmaps
		internal static NetworkAttribute CreateIdentity(bool horizontal, int byteCount)
		{
			NetworkAttribute cmap = new NetworkAttribute();
			cmap.Name = "Identity-" + (horizontal ? "H" : "V");
			cmap.Horizontal = horizontal;

			cmap.MapRanges.Add(new VectorAttribute((ushort)byteCount, 0, 0xFFFF));
			cmap.AddRange(0, 0xFFFF, 0);
			cmap.MergeMappings();

			return cmap;
		}

		/// <summary>
		/// Streams tokens from the decoded CMap data. The begin and end keywords switch between the
		/// codespace, single-code and range sections. Tokens inside a section collect in pairs of
		/// value and byte length, and a codespace or single-code entry is emitted at 4 slots and a
		/// range entry at 6.
		/// </summary>
		internal static NetworkAttribute Parse(PdfCosStream cMapStream)
		{
			NetworkAttribute cmap = new NetworkAttribute();

			cmap.Horizontal = true;

			byte[] buf = new byte[16 * 1024];

			bool fVariableBytes1 = false, fVariableBytes2 = false, fUseCMapOp = false;
			PdfBlockStream ds = cMapStream.DecodedStream as PdfBlockStream;
			bool fDone = false;
			int count = 0, tnum = 0;
			ushort[] tokens = new ushort[128];
			FileInfo pr = new FileInfo(ds);
			MenuStream skip = MenuStream.idList;

			while (!fDone)
			{
				count = pr.ReadToken(buf, out skip);

				// Parsing stops at a negative token length or when the reader flags the token as
				// idList.
				if (count < 0 || skip == MenuStream.idList)
				{
					fDone = true;
					break;
				}

				string token = Encoding.UTF8.GetString(buf, 0, count).Trim();

				if (token == "begincodespacerange")
				{
					fUseCMapOp = true;
					tnum = 0;
				}
				else if (token == "endcodespacerange")
				{
					fUseCMapOp = false;
				}
				else if (token == "begincidchar")
				{
					fVariableBytes1 = true;
					tnum = 0;
				}
				else if (token == "begincidrange")
				{
					fVariableBytes2 = true;
					tnum = 0;
				}
				else if (token == "endcidchar")
				{
					fVariableBytes1 = false;
				}
				else if (token == "endcidrange")
				{
					fVariableBytes2 = false;
				}
				else if (fUseCMapOp)
				{
					// Codespace pairs hold the low code, its byte count, the high code and its
					// byte count. The range is built from the byte count of the low code.
					tokens[tnum++] = BytesToCode(buf, count);
					tokens[tnum++] = (ushort)count;

					if (tnum == 4)
					{
						cmap.MapRanges.Add(new VectorAttribute(tokens[1], tokens[0], tokens[2]));
						tnum = 0;
					}
				}
				else if (fVariableBytes1 | fVariableBytes2)
				{
					// Tokens flagged childCancel are decoded as raw code bytes, and all others are
					// parsed as decimal digits.
					if (skip == MenuStream.childCancel)
					{
						tokens[tnum++] = BytesToCode(buf, count);
					}
					else
					{
						tokens[tnum++] = (ushort)ParseDecimal(buf, count);
					}

					tokens[tnum++] = (ushort)count;

					// A single-code entry maps code tokens[0] to the value in tokens[2]. Range
					// entries pass this check and are emitted at 6.
					if (tnum == 4)
					{
						if (fVariableBytes1)
						{
							cmap.AddMapping(tokens[0], tokens[0], ReferenceInfo.captionHandle, tokens[2]);

							tnum = 0;
						}
						else if (!fVariableBytes2)
						{
							tnum = 0;
						}
					}

					// A range entry maps tokens[0] through tokens[2] starting at output tokens[4].
					if (tnum == 6)
					{
						if (fVariableBytes2)
						{
							cmap.AddMapping(tokens[0], tokens[2], ReferenceInfo.lastColor, tokens[4]);
						}

						tnum = 0;
					}
				}
			}

			cmap.MergeMappings();

			return cmap;
		}

		/// <summary>
		/// Skips leading spaces, tabs and line breaks, then copies bytes up to the next whitespace,
		/// the end of the stream or a full buffer. It returns 0 when only whitespace remains.
		/// </summary>
		private static int ReadWord(Stream stream, byte[] buf)
		{
			int count = 0;
			int b = 0;
			bool fSkippedWS = false;

			while (count < buf.Length)
			{
				b = stream.ReadByte();
				if (b == -1)
				{
					break;
				}
				if (b == (int)' ' || b == (int)'\n' || b == (int)'\r' || b == (int)'\t')
				{
					if (!fSkippedWS)
					{
						continue;
					}
					break;
				}
				buf[count++] = (byte)b;
				fSkippedWS = true;
			}

			return count;
		}
		/// <summary>
		/// Reads the token as a big-endian code, so bytes 0x81 0x40 give 0x8140. Token lengths
		/// other than 1 or 2 yield 0.
		/// </summary>
		private static ushort BytesToCode(byte[] tokenText, int tokenLen)
		{
			ushort value = 0;

			if (tokenLen == 1)
			{
				value = (ushort)tokenText[0];
			}
			else if (tokenLen == 2)
			{
				value = (ushort)(tokenText[0] * 256 + tokenText[1]);
			}

			return value;
		}

		/// <summary>
		/// Accumulates digits from right to left with a growing multiplier: for "123", 3 * 1 + 2 *
		/// 10 + 1 * 100 = 123.
		/// </summary>
		private static int ParseDecimal(byte[] tokenText, int tokenLen)
		{
			int value = 0;
			int mul = 1;

			for (int i = tokenLen - 1; i >= 0; i--)
			{
				value = value + (tokenText[i] - (byte)'0') * mul;
				mul *= 10;
			}

			return value;
		}

		/// <summary>
		/// Names are matched with their leading slash. Several names share one builder, and a name
		/// not listed throws NotSupportedException.
		/// </summary>
		internal static NetworkAttribute GetPredefined(string value)
		{
			NetworkAttribute cmap = null;

			switch (value)
			{
				case "/Adobe-CNS1-UCS2":
					cmap = OpenRegistry();
					break;

				case "/Adobe-GB1-UCS2":
					cmap = IncreaseConnection();
					break;

				case "/Adobe-Japan1-UCS2":
				case "/Adobe-Japan2-UCS2":
					cmap = OpenDirectory();
					break;

				case "/Adobe-Korea1-UCS2":
					cmap = SearchFile();
					break;

				case "/83pv-RKSJ-H":
					cmap = UncheckStore();
					break;

				case "/90ms-RKSJ-H":
				case "/90ms-RKSJ-V":
					cmap = SortControl();
					break;

				case "/90msp-RKSJ-H":
					cmap = FormatDrive();
					break;

				case "/UniCNS-UCS2-H":
					cmap = BuildView();
					break;

				case "/UniCNS-UTF16-H":
					cmap = AddSymbol();
					break;

				case "/UniGB-UCS2-H":
					cmap = ClearMenu();
					break;

				case "/UniGB-UTF16-H":
					cmap = InsertMemory();
					break;

				case "/GBK-EUC-H":
					cmap = CheckNetwork();
					break;

				case "/GBK2K-H":
				case "/GBK2K-V":
					cmap = CloneDeployment();
					break;

				case "/UniJIS-UCS2-H":
				case "/UniJIS-UTF16-H":
					cmap = ViewBookmark();
					break;

				case "/UniJIS-UCS2-HW-H":
					cmap = QuoteDialog();
					break;

				case "/KSCpc-EUC-H":
					cmap = DeployMenu();
					break;

				case "/KSC-EUC-H":
					cmap = PublishView();
					break;

				case "/KSCms-UHC-H":
					cmap = UnregisterXmlFile();
					break;

				case "/UniKS-UTF16-H":
					cmap = DisposeIcon();
					break;

				case "/UniKS-UCS2-H":
					cmap = FreeFunction();
					break;

				default:
					throw new NotSupportedException();
			}

			return cmap;
		}

		#endregion

		#region Private Fields

		private string name;
		private NetworkAttribute useCMap;

		/// <summary>
		/// Codespace ranges that ReadCode uses to decide how many bytes form a code.
		/// </summary>
		private List<VectorAttribute> mapRanges;
		/// <summary>
		/// Kept sorted by start code once MergeMappings has run, which Lookup and LookupAll
		/// require.
		/// </summary>
		private List<MenuItemToken> mappings;
		/// <summary>
		/// Shared pool that array mappings index into and that multi-value mappings use to store
		/// count-prefixed lists.
		/// </summary>
		private List<ushort> mapOutputBlock;

		#endregion
	}
}
