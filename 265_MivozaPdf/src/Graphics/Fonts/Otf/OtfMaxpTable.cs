/*
 * Reads only the first six bytes of a table, a 32-bit version followed by a 16-bit glyph count,
 * from the stream's current position. The stream is left right after them and nothing further is
 * read.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfMaxpTable : OtfTable
	{
		private uint version;

		private ushort numGlyphs;

		internal OtfMaxpTable()
		{
			tag = unchecked((int)1835104368u);
		}

		internal uint Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ushort NumGlyphs
		{
			get
			{
				return numGlyphs;
			}
			set
			{
				numGlyphs = value;
			}
		}

		internal static OtfMaxpTable Read(Stream stream, uint tableLength)
		{
			long position = stream.Position;
			OtfMaxpTable otfMaxpTable = new OtfMaxpTable();
			// A zero tableLength skips the bounds check and leaves IsValid untouched.
			if (tableLength > 0)
			{
				otfMaxpTable.IsValid = position + tableLength <= stream.Length;
			}
			otfMaxpTable.version = ReadUInt32(stream, ref otfMaxpTable.isValid);
			otfMaxpTable.numGlyphs = ReadUInt16(stream, ref otfMaxpTable.isValid);
			return otfMaxpTable;
		}
	}
}
