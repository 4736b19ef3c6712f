/*
 * Matter search inputs added to paging: keywords, sort keys, and one status code held as a
 * nullable int.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System.Collections.Generic;
	
	
	public class MatterSearchRequest : BaseSearchRequest {
		
		public string Keywords {
			get;
			set;
		}
		
		public System.Collections.Generic.List<string> SortOrder {
			get;
			set;
		}
		
		public System.Nullable<int> Status {
			get;
			set;
		}
	}
}
