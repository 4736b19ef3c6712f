/*
 * Billing status codes 0 through 4; WorkitemQuerySpec filters by a list of them.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	public enum BillingStatusEnum {
		
		_0 = 0,
		
		_1 = 1,
		
		_2 = 2,
		
		_3 = 3,
		
		_4 = 4,
	}
}
