/*
 * Document search inputs added to paging: container and document item ids, an owner type string,
 * keywords and sort keys. Each input is optional.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System;
	using System.Collections.Generic;
	
	
	public class DocumentSearchRequest : BaseSearchRequest {
		
		public System.Nullable<System.Guid> ContainerId {
			get;
			set;
		}
		
		public System.Nullable<System.Guid> DocumentItemId {
			get;
			set;
		}
		
		public string OwnerType {
			get;
			set;
		}
		
		public string Keywords {
			get;
			set;
		}
		
		public System.Collections.Generic.List<string> SortOrder {
			get;
			set;
		}
	}
}
