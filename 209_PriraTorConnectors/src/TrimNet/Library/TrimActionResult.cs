/*
 * Three-way outcome with explicit values: Success is 1, Cancel is 0 and Error is -1.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public enum TrimActionResult
	{
		Cancel = 0,
		Success = 1,
		Error = -1
	}
}
