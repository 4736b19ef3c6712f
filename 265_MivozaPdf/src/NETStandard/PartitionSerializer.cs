/*
 * Reads a table header, its array of BuilderOptions records, and then each record's string, to
 * find a family name (name id 1) and a name with id 6 that is stored as postScriptName. Records
 * are scanned in order, the first match for each id wins, and the scan stops once both are found.
 * "Unknown" marks a name not yet found. The PostScript name falls back to the family name and has
 * its spaces removed.
 */
using System;
using System.Text;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
	internal class PartitionSerializer : Graphics.Fonts.Otf.OtfTable
	{
		private string postScriptName;

		private string familyName;

		private ushort format;

		private ushort recordCount;

		private ushort stringStorageOffset;

		private BuilderOptions[] nameRecords;

		internal PartitionSerializer()
		{
			tag = unchecked((int)1851878757u);
			postScriptName = "Unknown";
			familyName = "Unknown";
		}

		internal string PostScriptName
		{
			get
			{
				return postScriptName;
			}
			set
			{
				postScriptName = value;
			}
		}

		internal string FamilyName
		{
			get
			{
				return familyName;
			}
			set
			{
				familyName = value;
			}
		}

		internal ushort Format
		{
			get
			{
				return format;
			}
			set
			{
				format = value;
			}
		}

		internal ushort RecordCount
		{
			get
			{
				return recordCount;
			}
			set
			{
				recordCount = value;
			}
		}

		internal ushort StringStorageOffset
		{
			get
			{
				return stringStorageOffset;
			}
			set
			{
				stringStorageOffset = value;
			}
		}

		internal BuilderOptions[] NameRecords
		{
			get
			{
				return nameRecords;
			}
			set
			{
				nameRecords = value;
			}
		}

		internal static PartitionSerializer Read(Stream stream, uint tableLength)
		{
			long position = stream.Position;
			PartitionSerializer partitionSerializer = new PartitionSerializer();
			if (tableLength > 0)
			{
				partitionSerializer.IsValid = position + tableLength <= stream.Length;
			}
			partitionSerializer.format = ReadUInt16(stream, ref partitionSerializer.isValid);
			partitionSerializer.recordCount = ReadUInt16(stream, ref partitionSerializer.isValid);
			partitionSerializer.stringStorageOffset = ReadUInt16(stream, ref partitionSerializer.isValid);
			// A recordCount of 0 gives an empty array and skips both loops, leaving both names as
			// "Unknown".
			partitionSerializer.nameRecords = new BuilderOptions[partitionSerializer.recordCount];
			for (int i = 0; i < partitionSerializer.recordCount; i++)
			{
				partitionSerializer.nameRecords[i] = BuilderOptions.Read(stream, 0);
			}
			for (int j = 0; j < partitionSerializer.recordCount; j++)
			{
				int platformId = partitionSerializer.nameRecords[j].PlatformId;
				ushort nameId = partitionSerializer.nameRecords[j].NameId;
				int stringLength = partitionSerializer.nameRecords[j].StringLength;
				int stringOffset = partitionSerializer.nameRecords[j].StringOffset;
				// Offsets are taken from the table start captured before the header was read, so
				// string order in the stream does not matter. The stream ends up after the last
				// string read, not at the table end.
				stream.Seek(position + partitionSerializer.stringStorageOffset + stringOffset, SeekOrigin.Begin);
				byte[] data = new byte[stringLength];
				stream.Read(data, 0, stringLength);
				// Platforms 0 and 3 with an even byte count are decoded as big-endian UTF-16.
				// Odd-length data and all other platforms go through
				// BitmapManager.Instance.Decode.
				string name = ((platformId == 0 || platformId == 3) ? ((stringLength % 2 == 0) ? Encoding.BigEndianUnicode.GetString(data, 0, data.Length) : BitmapManager.Instance.Decode(data, 0, data.Length)) : BitmapManager.Instance.Decode(data, 0, data.Length));
				if (nameId == 1 && partitionSerializer.familyName == "Unknown")
				{
					partitionSerializer.familyName = name;
				}
				if (nameId == 6 && partitionSerializer.postScriptName == "Unknown")
				{
					partitionSerializer.postScriptName = name;
				}
				if (partitionSerializer.familyName != "Unknown" && partitionSerializer.postScriptName != "Unknown")
				{
					break;
				}
			}
			if (partitionSerializer.postScriptName == "Unknown")
			{
				partitionSerializer.postScriptName = partitionSerializer.familyName;
			}
			// For example, "Open Sans" becomes "OpenSans"; this also applies when the value came
			// from the family name.
			partitionSerializer.postScriptName = partitionSerializer.postScriptName.Replace(" ", "");
			return partitionSerializer;
		}
	}
}
