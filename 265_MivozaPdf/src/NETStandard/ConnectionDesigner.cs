/*
 * Holds plain mutable state: a boolean, seven integers, an 8192-entry array of DriveDictionary and
 * a 4097-byte buffer. Every property only reads or writes its field, and the two arrays have
 * getters only, so callers change their contents in place rather than replacing them.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal class ConnectionDesigner
	{
		private bool flag;
		private int first;
		private int second;
		private int third;
		private int fourth;
		private int fifth;
		private DriveDictionary[] entries;
		private byte[] bytes;
		private int sixth;
		private int seventh;
		/// <summary>
		/// Every slot gets its own DriveDictionary, so callers can set fields at any index without
		/// a null check; the byte buffer starts zeroed.
		/// </summary>
		internal ConnectionDesigner()
		{
			entries = new DriveDictionary[8192];
			for (int index = 0; index < entries.Length; index++)
			{
				entries[index] = new DriveDictionary();
			}
			bytes = new byte[4097];
		}
		internal bool Flag
		{
			get
			{
				return flag;
			}
			set
			{
				flag = value;
			}
		}
		internal int First
		{
			get
			{
				return first;
			}
			set
			{
				first = value;
			}
		}
		internal int Second
		{
			get
			{
				return second;
			}
			set
			{
				second = value;
			}
		}
		internal int Third
		{
			get
			{
				return third;
			}
			set
			{
				third = value;
			}
		}
		internal int Fourth
		{
			get
			{
				return fourth;
			}
			set
			{
				fourth = value;
			}
		}
		internal int Fifth
		{
			get
			{
				return fifth;
			}
			set
			{
				fifth = value;
			}
		}
		internal DriveDictionary[] Entries
		{
			get
			{
				return entries;
			}
		}
		internal byte[] Bytes
		{
			get
			{
				return bytes;
			}
		}
		internal int Sixth
		{
			get
			{
				return sixth;
			}
			set
			{
				sixth = value;
			}
		}
		internal int Seventh
		{
			get
			{
				return seventh;
			}
			set
			{
				seventh = value;
			}
		}
	}
}
