using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting JLS image properties.
	/// </summary>
	public class SaveOptionsJls
	{
		/// <summary>
		/// The option fields live in a struct, so Data hands the encoder a copy taken at the moment
		/// it is read.
		/// </summary>
		internal SaveOptionsJlsData _data;
		/// <summary>
		/// A default constructor
		/// </summary>
		public SaveOptionsJls()
		{
			// Every field starts at zero, so a new instance sends all-zero JLS options until a
			// property is set.
			InitializeData();
		}

		private void InitializeData()
		{
			_data.near = 0;
			_data.interleave = 0;
			_data.maxValue = 0;
			_data.point = 0;
		}

		internal SaveOptionsJlsData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// This controls the level of near-lossless compression.
		/// </summary>
		public int Near
		{
			get
			{
				return _data.near;
			}
			set
			{
				_data.near = value;
			}
		}
		/// <summary>
		/// This controls the level of your interleaved component compression.
		/// </summary>
		public int Interleave
		{
			get
			{
				return _data.interleave;
			}
			set
			{
				_data.interleave = value;
			}
		}
		/// <summary>
		/// This option controls the maximum value used when encoding.
		/// </summary>
		public int MaxValue
		{
			get
			{
				return _data.maxValue;
			}
			set
			{
				_data.maxValue = value;
			}
		}
		/// <summary>
		/// This controls the tranformation step.
		/// </summary>
		public int Point
		{
			get
			{
				return _data.point;
			}
			set
			{
				_data.point = value;
			}
		}

	}
}
