using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around the LJP image properties.
	/// </summary>
	public class SaveOptionsLjp
	{
		/// <summary>
		/// A struct copied out through Data, so changes made after a read of Data are not seen by
		/// that copy.
		/// </summary>
		internal SaveOptionsLjpData _data;
		/// <summary>
		/// A default constructor.
		/// </summary>
		public SaveOptionsLjp()
		{
			InitializeData();		
		}

		private void InitializeData()
		{
			_data.type = LjpType.Rgb;
			// Order and Predictor are plain ints with no range check; these are their starting
			// values.
			_data.comporder = 4;
			_data.method = 0;
			_data.predictor = 1;
		}

		
		internal SaveOptionsLjpData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Specifies the type of compression used on this image.
		/// </summary>
		public LjpType Type
		{
			get
			{
				return _data.type;
			}
			set
			{
				_data.type = value;
			}
		}
		/// <summary>
		/// Specifies the order of components in the compressed lossless JPEG codestream.
		/// </summary>
		public int Order
		{
			get
			{
				return _data.comporder;
			}
			set
			{
				_data.comporder = value;
			}
		}
		/// <summary>
		/// Specifies the predictor to use in the codestream.
		/// </summary>
		public int Predictor
		{
			get
			{
				return _data.predictor;
			}
			set
			{
				_data.predictor = value;
			}
		}
		/// <summary>
		/// Specifies the compression method used to create the codestream.
		/// </summary>
		public LjpMethod Method
		{
			get
			{
				// The method is kept as an int in the struct and cast here, so an int with no
				// matching member still comes back as an LjpMethod.
				return (LjpMethod)(_data.method);
			}
			set
			{
				_data.method = (int)value;
			}
		}
	}
}
