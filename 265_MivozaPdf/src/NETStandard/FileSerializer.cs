/*
 * Reads one subtable header whose coverage word is split into four flags and a format byte. For
 * format 0 it loads value pairs into a dictionary keyed by two 16-bit indices packed into one
 * uint. Only the crossStream flag and the dictionary are exposed.
 */
using System.Collections.Generic;

using System.IO;

namespace Mivoza.Pdf.NETStandard
{
	internal class FileSerializer : Graphics.Fonts.Otf.OtfTable
	{
		private ushort version;

		private ushort subtableLength;

		private bool horizontal;

		private bool minimum;

		private bool crossStream;

		private bool overrideValues;

		private byte format;

		private Dictionary<uint, short> kerningPairs;

		internal FileSerializer()
		{
			kerningPairs = new Dictionary<uint, short>();
		}

		internal bool HideProcess => crossStream;

		internal Dictionary<uint, short> DetachMemory
		{
			get
			{
				return kerningPairs;
			}
			set
			{
				kerningPairs = value;
			}
		}

		internal static FileSerializer Read(Stream stream, uint tableLength, ushort unitsPerEm)
		{
			long position = stream.Position;
			FileSerializer fileSerializer = new FileSerializer();
			if (tableLength > 0)
			{
				fileSerializer.IsValid = position + tableLength <= stream.Length;
			}
			fileSerializer.version = ReadUInt16(stream, ref fileSerializer.isValid);
			fileSerializer.subtableLength = ReadUInt16(stream, ref fileSerializer.isValid);
			ushort coverage = ReadUInt16(stream, ref fileSerializer.isValid);
			fileSerializer.horizontal = (coverage & 1) == 1;
			fileSerializer.minimum = (coverage & 2) == 2;
			fileSerializer.crossStream = (coverage & 4) == 4;
			fileSerializer.overrideValues = (coverage & 8) == 8;
			fileSerializer.format = (byte)(coverage >> 8);
			if (fileSerializer.format == 0)
			{
				// Caps the count by what fits after the 6-byte header and 8 bytes of pair-list
				// header (the count plus the 6 bytes skipped below), at 6 bytes per pair; for
				// example, subtableLength 26 allows (26 - 14) / 6 = 2.
				ushort maxPairCount = (ushort)((fileSerializer.subtableLength - 6 - 8) / 6);
				ushort pairCount = ReadUInt16(stream, ref fileSerializer.isValid);
				if (pairCount > maxPairCount)
				{
					pairCount = maxPairCount;
				}
				stream.Seek(6L, SeekOrigin.Current);
				for (int i = 0; i < pairCount; i++)
				{
					ushort left = ReadUInt16(stream, ref fileSerializer.isValid);
					ushort right = ReadUInt16(stream, ref fileSerializer.isValid);
					short value = ReadInt16(stream, ref fileSerializer.isValid);
					// Rescales to 1000 units per em and adds 0.5 before the cast truncates; for
					// example, 100 at 2048 units gives 49.
					value = (short)((double)(int)value * 1000.0 / (double)(int)unitsPerEm + 0.5);
					// The left index goes in the high 16 bits, so left 3 and right 7 give
					// 0x00030007. A repeated pair overwrites the earlier value.
					fileSerializer.DetachMemory[((uint)left << 16) + right] = value;
				}
			}
			return fileSerializer;
		}
	}
}
