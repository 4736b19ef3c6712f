using System.Security;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting saved MREF image properties.
	/// </summary>
	public class SaveOptionsPic
	{
		/// <summary>
		/// A struct copied out through Data; the password is taken at the time Data is read.
		/// </summary>
		internal SaveOptionsPicData _data;
		/// <summary>
		/// The allowable password size.
		/// </summary>
		private const int PIC_PASSWORD_SIZE = 8;
		/// <summary>
		/// A default constructor.
		/// </summary>
		public SaveOptionsPic()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			_data.password = string.Empty;
		}


		internal SaveOptionsPicData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// The string which secures your saved PIC file with a passphrase encryption.
		/// </summary>
		public string Password
		{
			get
			{
				return _data.password;
			}
			set
			{
				// Passwords of up to 8 characters are kept; a null value throws here on Length.
				if (value.Length <= PIC_PASSWORD_SIZE)
				{
					_data.password = value;
				}
				else
				{
					// A longer password leaves the previous one in place and reports an error.
					ErrorHandler.HandleError(Result.ErrorInvalidPicPassword);
				}
			}
		}
	}
}
