/*
 * Reads a table made of a 32-bit header value, a record count, a 16-bit value and that many
 * records; each record points to a ComponentConverter elsewhere in the table. TextFileScope.Read
 * reads the header and hands every record the table start. DatabaseManager.Read reads three 32-bit
 * words, jumps to the referenced data and then returns, so the next record is read in sequence.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
	internal class TextFileScope : OtfTable
	{
		private uint queryCollection;
		private ushort fontHandle;
		private ushort parentCategory;
		private DatabaseManager[] rootUserData;

		internal TextFileScope()
		{
			tag = 1146308935;
		}

		internal uint CloseMenu
		{
			get { return queryCollection; }
			set { queryCollection = value; }
		}

		internal ushort HideAssembly
		{
			get { return fontHandle; }
			set { fontHandle = value; }
		}

		internal ushort ProcessMethod
		{
			get { return parentCategory; }
			set { parentCategory = value; }
		}

		internal DatabaseManager[] CloneActivator
		{
			get { return rootUserData; }
			set { rootUserData = value; }
		}

		/// <summary>
		/// activeWrapper is the declared table length, and 0 skips the bounds check. The stream
		/// must be at the table start, because that position becomes the base for every record's
		/// offset.
		/// </summary>
		internal static TextFileScope Read(Stream addressPosition, uint activeWrapper)
		{
			var node = new TextFileScope();

			if (activeWrapper > 0)
			{
				node.IsValid = (addressPosition.Position + activeWrapper) <= addressPosition.Length;
			}

			long gsubTableLoadOffset = addressPosition.Position;

			// The count is the middle field, so a count of 3 yields three records read back to
			// back after the 8-byte header.
			node.queryCollection = ReadUInt32(addressPosition, ref node.isValid);
			node.fontHandle = ReadUInt16(addressPosition, ref node.isValid);
			node.parentCategory = ReadUInt16(addressPosition, ref node.isValid);

			// One record per declared count; a count of 0 leaves an empty array.
			node.rootUserData = new DatabaseManager[node.fontHandle];

			for (int i = 0; i < node.fontHandle; i++)
			{
				// Passes the table start so each record's offset resolves against the table and
				// not the record.
				node.rootUserData[i] = DatabaseManager.Read(addressPosition, 0, gsubTableLoadOffset);
			}

			return node;
		}
	}

	internal class DatabaseManager : OtfTable
	{
		private uint rootLine;
		private uint containerToken;
		private uint dataID;
		private ComponentConverter containerCollection;

		internal DatabaseManager() { }

		internal uint DisposePartition
		{
			get { return rootLine; }
			set { rootLine = value; }
		}

		internal uint EnableLine
		{
			get { return containerToken; }
			set { containerToken = value; }
		}

		internal uint HideEmulator
		{
			get { return dataID; }
			set { dataID = value; }
		}

		internal ComponentConverter AllocateTreeNode
		{
			get { return containerCollection; }
			set { containerCollection = value; }
		}

		/// <summary>
		/// TextFileScope.Read calls this with activeWrapper 0, so the bounds check is skipped
		/// there; activeSyncObject is the table start. Example: table start 200 and dataID 48 read
		/// the converter at 248, then the stream returns to the record end.
		/// </summary>
		internal static DatabaseManager Read(Stream addressPosition, int activeWrapper, long activeSyncObject)
		{
			var node = new DatabaseManager();

			if (activeWrapper > 0)
			{
				node.IsValid = (addressPosition.Position + activeWrapper) <= addressPosition.Length;
			}

			node.rootLine = ReadUInt32(addressPosition, ref node.isValid);

			node.containerToken = ReadUInt32(addressPosition, ref node.isValid);
			node.dataID = ReadUInt32(addressPosition, ref node.isValid);
			// The stored offset is relative to the table start given by the caller; the stream is
			// returned to the end of this record after the referenced data is read.
			long recordEnd = addressPosition.Position;
			long s = addressPosition.Seek(activeSyncObject + node.dataID, SeekOrigin.Begin);
			node.containerCollection = ComponentConverter.Read(addressPosition, 0);
			addressPosition.Seek(recordEnd, SeekOrigin.Begin);

			return node;
		}
	}
}
