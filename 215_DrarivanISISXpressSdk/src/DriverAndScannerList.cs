namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// A collection of DriverAndScanner objects.
	/// </summary>
	public class DriverAndScannerList: System.Collections.Generic.List<DriverAndScanner>
	{

	}
}
