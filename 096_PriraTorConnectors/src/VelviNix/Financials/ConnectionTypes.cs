/*
 * Connection kinds the financials connector distinguishes, with explicit numeric values 0 and 1.
 */
namespace PriraTor.Connectors.VelviNix.Financials
{
	public enum ConnectionTypes
	{
		BusinessView = 0,
		DataModel = 1
	}
}
