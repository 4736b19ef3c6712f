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
		internal ConnectionDesigner()
		{
			entries = new DriveDictionary[8192];
			for (int index = 0; index < entries.Length; index++)
			{
				entries[index] = new DriveDictionary();
			}
			bytes = new byte[4097];
		}
		internal bool RemoveFunction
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
		internal int ClearQueue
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
		internal int ConnectGroup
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
		internal int AttachXmlFile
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
		internal int IncreaseControl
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
		internal int CloneDevice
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
		internal DriveDictionary[] QuoteOutline
		{
			get
			{
				return entries;
			}
		}
		internal byte[] DisableEmulator
		{
			get
			{
				return bytes;
			}
		}
		internal int AttachContext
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
		internal int TestContext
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
