/*
 * Address type codes, named only by their numeric values 0 through 3.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	public enum AddressTypeEnum {
		
		NUMBER_0 = 0,
		
		NUMBER_1 = 1,
		
		NUMBER_2 = 2,
		
		NUMBER_3 = 3,
	}
}
