/*
 * Holds one table record read field by field from a stream: two 16-bit values, the second cast to
 * GroupSite flags, then a count and that many 16-bit entries, and a trailing 16-bit value only
 * when the flags ask for it. TestSymbol fills an existing instance in place, so the caller creates
 * it and positions the stream first; the properties only expose the stored fields.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard
{
	internal class FunctionTable : OtfTable
	{
		#region members
		protected ushort nodeList;
		protected GroupSite firstData;
		protected ushort fontList;
		protected ushort[] address;
		protected ushort nodeEnabled;
		#endregion members

		internal FunctionTable()
		{
		}
			#region properties
		internal ushort ViewXmlFile
		{
			get
			{
				return this.nodeList;
			}
			set
			{
				this.nodeList = value;
			}
		}
		internal GroupSite DeleteDockingPane
		{
			get
			{
				return this.firstData;
			}
			set
			{
				this.firstData = value;
			}
		}
		internal ushort PrintDevice
		{
			get
			{
				return this.fontList;
			}
			set
			{
				this.fontList = value;
			}
		}
		internal ushort[] SplitStream
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}
		internal ushort SplitXmlFile
		{
			get
			{
				return this.nodeEnabled;
			}
			set
			{
				this.nodeEnabled = value;
			}
		}
			#endregion properties

		internal static void TestSymbol(FunctionTable addressPosition, Stream activeWrapper)
		{
			addressPosition.nodeList = ReadUInt16(activeWrapper, ref addressPosition.isValid);
			addressPosition.firstData = (GroupSite)ReadUInt16(activeWrapper, ref addressPosition.isValid);
			addressPosition.fontList = ReadUInt16(activeWrapper, ref addressPosition.isValid);
			// Sized from the count just read; a count of 0 gives an empty array before
			// ReplaceAssistant is handed it.
			addressPosition.address = new ushort[addressPosition.fontList];

			ReplaceAssistant(activeWrapper, addressPosition.address, ref addressPosition.isValid);

			// Every bit of GroupSite.handlerLength must be set; otherwise nothing more is read and
			// SplitXmlFile stays 0.
			if ((addressPosition.DeleteDockingPane & GroupSite.handlerLength) == GroupSite.handlerLength)
			{
				addressPosition.nodeEnabled = ReadUInt16(activeWrapper, ref addressPosition.isValid);
			}
		}
	}
}
