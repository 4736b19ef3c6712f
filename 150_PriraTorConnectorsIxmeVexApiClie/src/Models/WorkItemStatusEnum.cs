/*
 * Work item status codes 1 and 2; zero, the default, has no named member.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	public enum WorkItemStatusEnum {
		
		NUMBER_1 = 1,
		
		NUMBER_2 = 2,
	}
}
