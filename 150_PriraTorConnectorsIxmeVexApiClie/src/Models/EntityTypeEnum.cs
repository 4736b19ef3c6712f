/*
 * Entity type codes, named only by their numeric values 0 through 2.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	public enum EntityTypeEnum {
		
		NUMBER_0 = 0,
		
		NUMBER_1 = 1,
		
		NUMBER_2 = 2,
	}
}
