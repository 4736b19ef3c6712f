/*
 * Reads a table's raw bytes from the current stream position into tableData, leaving them unparsed
 * for later use.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfCffTable : OtfTable
	{
		internal OtfCffTable()
		{
			tag = 1128678944;
		}

		internal static OtfCffTable Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new OtfCffTable();

			if (activeWrapper > 0)
			{
				node.IsValid = (nodeOffset + activeWrapper) <= addressPosition.Length;
			}

			long available = Math.Max(0, addressPosition.Length - nodeOffset);
			// The buffer is the declared length clamped to the bytes remaining, so an overlong
			// length yields a shorter buffer instead of reading past the end.
			node.tableData = new byte[Math.Min(activeWrapper, available)];
			ReadBytes(addressPosition, node.tableData, ref node.isValid);

			return node;
		}
	}
}
