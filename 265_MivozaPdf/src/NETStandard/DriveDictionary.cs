/*
 * Plain mutable record of an int Code, a ushort Length and two bytes, Value and FirstValue, all
 * starting at zero. ConnectionDesigner preallocates 8192 of them, and the class has no logic of
 * its own.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal class DriveDictionary
	{
		private int code;
		private ushort length;
		private byte value;
		private byte firstValue;
		internal DriveDictionary()
		{
		}
		internal int Code
		{
			get
			{
				return code;
			}
			set
			{
				code = value;
			}
		}
		internal ushort Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}
		internal byte Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
		internal byte FirstValue
		{
			get
			{
				return firstValue;
			}
			set
			{
				firstValue = value;
			}
		}
	}
}
