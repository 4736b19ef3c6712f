/*
 * Reads one fixed 12-byte record of six 16-bit values (platform, encoding, language and name
 * identifiers, then a string length and offset) from the stream's current position.
 * PartitionSerializer reads an array of these records and uses the length and offset to locate
 * each record's string.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
	internal class BuilderOptions : Graphics.Fonts.Otf.OtfTable
	{
		private ushort platformId;

		private ushort encodingId;

		private ushort languageId;

		private ushort nameId;

		private ushort stringLength;

		/// <summary>
		/// Relative to the string storage area, not to the stream; PartitionSerializer adds the
		/// table start and the storage offset to it.
		/// </summary>
		private ushort stringOffset;

		/// <summary>
		/// Unlike the table readers, this constructor sets no tag.
		/// </summary>
		internal BuilderOptions()
		{
		}

		internal ushort PlatformId
		{
			get
			{
				return platformId;
			}
			set
			{
				platformId = value;
			}
		}

		internal ushort EncodingId
		{
			get
			{
				return encodingId;
			}
			set
			{
				encodingId = value;
			}
		}

		internal ushort LanguageId
		{
			get
			{
				return languageId;
			}
			set
			{
				languageId = value;
			}
		}

		internal ushort NameId
		{
			get
			{
				return nameId;
			}
			set
			{
				nameId = value;
			}
		}

		internal ushort StringLength
		{
			get
			{
				return stringLength;
			}
			set
			{
				stringLength = value;
			}
		}

		internal ushort StringOffset
		{
			get
			{
				return stringOffset;
			}
			set
			{
				stringOffset = value;
			}
		}

		/// <summary>
		/// A recordLength of 0, which PartitionSerializer passes, skips the bounds check. The
		/// stream is left 12 bytes further on, ready for the next record.
		/// </summary>
		internal static BuilderOptions Read(Stream stream, int recordLength)
		{
			long position = stream.Position;
			BuilderOptions builderOptions = new BuilderOptions();
			if (recordLength > 0)
			{
				builderOptions.IsValid = position + recordLength <= stream.Length;
			}
			builderOptions.platformId = Graphics.Fonts.Otf.OtfTable.ReadUInt16(stream, ref builderOptions.isValid);
			builderOptions.encodingId = Graphics.Fonts.Otf.OtfTable.ReadUInt16(stream, ref builderOptions.isValid);
			builderOptions.languageId = Graphics.Fonts.Otf.OtfTable.ReadUInt16(stream, ref builderOptions.isValid);
			builderOptions.nameId = Graphics.Fonts.Otf.OtfTable.ReadUInt16(stream, ref builderOptions.isValid);
			builderOptions.stringLength = Graphics.Fonts.Otf.OtfTable.ReadUInt16(stream, ref builderOptions.isValid);
			builderOptions.stringOffset = Graphics.Fonts.Otf.OtfTable.ReadUInt16(stream, ref builderOptions.isValid);
			return builderOptions;
		}
	}
}
