namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Represents an ISIS driver and scanner model name.
	/// </summary>
	public class DriverAndScanner
	{
		/// <summary>
		/// Gets or sets the name of the ISIS driver.
		/// </summary>
		public string DriverName
		{
			get
			{
				return driverName;
			}
			set
			{
				driverName = value;
			}
		}

		/// <summary>
		/// Gets or sets the model name of a scanning device.
		/// </summary>
		public string ScannerModel
		{
			get
			{
				return scannerModel;
			}
			set
			{
				scannerModel = value;
			}
		}

		string driverName;
		string scannerModel;
	}
}
