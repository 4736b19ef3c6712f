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
		internal int QuoteVector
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
		internal ushort GenerateAction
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
		internal byte DisconnectDeployment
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
		internal byte CloneAssistant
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
