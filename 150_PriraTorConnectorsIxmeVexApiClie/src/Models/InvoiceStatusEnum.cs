/*
 * Invoice status codes, named only by their numeric values 0 through 4.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	public enum InvoiceStatusEnum {
		
		NUMBER_0 = 0,
		
		NUMBER_1 = 1,
		
		NUMBER_2 = 2,
		
		NUMBER_3 = 3,
		
		NUMBER_4 = 4,
	}
}
