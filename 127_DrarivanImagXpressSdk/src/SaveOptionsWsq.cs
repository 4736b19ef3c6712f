namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// The wrapper around resulting WSQ file properties
	/// </summary>
	public class SaveOptionsWsq
	{
		/// <summary>
		/// A struct copied out through Data, so later changes do not reach a copy already read.
		/// </summary>
		internal SaveOptionsWsqData _data;
		/// <summary>
		/// A default constructor.
		/// </summary>
		public SaveOptionsWsq()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			// Defaults: quantization 1.0 with black 0 and white 255; no setter checks these values
			// or their order.
			_data.quantization = 1.0;
			_data.black = 0;
			_data.white = 255;
		}


		internal SaveOptionsWsqData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Specifies the quality factor of saved WSQ files.
		/// </summary>
		public double Quantization
		{
			get
			{
				return _data.quantization;
			}
			set
			{
				_data.quantization = value;
			}
		}
		/// <summary>
		/// The scanner's black value (only applicable when the "nist" Display Option setting is set to True).
		/// </summary>
		public int Black
		{
			get
			{
				return _data.black;
			}
			set
			{
				_data.black = value;
			}
		}
		/// <summary>
		/// The scanner's white value (only applicable when the "nist" Display Option setting is set to True).
		/// </summary>
		public int White
		{
			get
			{
				return _data.white;
			}
			set
			{
				_data.white = value;
			}
		}
	}
}
