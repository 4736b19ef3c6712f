using System.Security;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resuting MODCA image properties.
	/// </summary>
	public class SaveOptionsModca
	{
		/// <summary>
		/// A struct copied out through Data, so the string reference and flag are taken at the time
		/// of the read.
		/// </summary>
		internal SaveOptionsModcaData _data;
		/// <summary>
		/// A default constructor
		/// </summary>
		public SaveOptionsModca() 
		{
			InitializeData();
		}

		private void InitializeData()
		{
			// The name starts empty rather than null; the setter does accept null.
			_data.documentName = string.Empty;
			_data.multiPage = false;
		}

		internal SaveOptionsModcaData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// The name of the file that displays when this MODCA image is opened.
		/// </summary>
		public string DocumentName
		{
			get
			{
				return _data.documentName;
			}
			set
			{
				_data.documentName = value;
			}
		}
		/// <summary>
		/// A boolean to dictate if your MODCA image will save all the pages of a multi-page file format, or only the visible page (not available for I-Mode MODCA).
		/// </summary>
		public bool MultiPage
		{
			get
			{
				return _data.multiPage;
			}
			set
			{
				_data.multiPage = value;
			}
		}
	}
}
