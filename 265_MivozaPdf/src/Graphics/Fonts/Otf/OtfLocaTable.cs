/*
 * Reads glyphCount + 1 byte offsets from the stream's current position into a uint array, either
 * from doubled 16-bit values or from 32-bit values, as indexToLocFormat selects.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class OtfLocaTable : OtfTable
	{
		private uint[] offsets;

		internal OtfLocaTable()
		{
			// The unchecked cast keeps the 32-bit pattern of the unsigned literal when it is
			// stored in the int tag.
			tag = unchecked((int)1819239265u);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public uint[] Offsets
		{
			get
			{
				return offsets;
			}
			set
			{
				offsets = value;
			}
		}

		internal static OtfLocaTable Read(Stream stream, uint tableLength, int indexToLocFormat, int glyphCount)
		{
			long position = stream.Position;
			OtfLocaTable otfLocaTable = new OtfLocaTable();
			if (tableLength > 0)
			{
				otfLocaTable.IsValid = position + tableLength <= stream.Length;
			}
			otfLocaTable.offsets = new uint[glyphCount + 1];
			switch (indexToLocFormat)
			{
			case 0:
			{
				// Reads no more 16-bit values than the table holds. For example, glyphCount 3 with
				// tableLength 6 gives 3 values for 4 slots, which marks the table invalid and
				// leaves offsets[3] at zero.
				ushort[] shortOffsets = new ushort[Math.Min(otfLocaTable.offsets.Length, tableLength / 2)];
				otfLocaTable.isValid = otfLocaTable.isValid && otfLocaTable.offsets.Length == shortOffsets.Length;
				ReplaceAssistant(stream, shortOffsets, ref otfLocaTable.isValid);
				for (int i = 0; i < shortOffsets.Length; i++)
				{
					// Stored values count 2-byte units, so 0x0010 becomes offset 32.
					otfLocaTable.offsets[i] = shortOffsets[i] * 2u;
				}
				break;
			}
			case 1:
			case 256:
			{
				bool wasValid = otfLocaTable.isValid;
				SearchDialog(stream, otfLocaTable.offsets, ref otfLocaTable.isValid);
				if (wasValid && !otfLocaTable.isValid)
				{
					otfLocaTable.isValid = true;
				}
				break;
			}
			}
			return otfLocaTable;
		}
	}
}
