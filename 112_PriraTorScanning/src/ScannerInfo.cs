/*
 * Identifies a scanner by a serial number that must be set at creation.
 */
namespace PriraTor.Scanning;

public class ScannerInfo
{
	public required string SerialNumber { get; init; }
}
