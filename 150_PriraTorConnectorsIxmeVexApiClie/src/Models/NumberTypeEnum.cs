/*
 * Number type codes 0 through 4 plus 100; values 5 to 99 have no member.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	public enum NumberTypeEnum {
		
		NUMBER_0 = 0,
		
		NUMBER_1 = 1,
		
		NUMBER_2 = 2,
		
		NUMBER_3 = 3,
		
		NUMBER_4 = 4,
		
		NUMBER_100 = 100,
	}
}
