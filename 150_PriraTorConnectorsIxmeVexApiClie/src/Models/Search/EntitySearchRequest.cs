/*
 * Entity search inputs added to paging: an optional entity id, a nullable client flag, keywords, a
 * deleted toggle, and lists of sort and group keys.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System;
	using System.Collections.Generic;
	
	
	public class EntitySearchRequest : BaseSearchRequest {
		
		public System.Nullable<System.Guid> EntityId {
			get;
			set;
		}
		
		public System.Nullable<bool> IsClient {
			get;
			set;
		}
		
		public string Keywords {
			get;
			set;
		}
		
		public System.Nullable<bool> IncludeDeleted {
			get;
			set;
		}
		
		public System.Collections.Generic.List<string> SortOrder {
			get;
			set;
		}
		
		public System.Collections.Generic.List<string> GroupOrder {
			get;
			set;
		}
	}
}
