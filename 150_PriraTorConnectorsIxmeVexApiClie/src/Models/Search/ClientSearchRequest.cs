/*
 * Client search inputs added to the inherited paging: an optional client id, keywords, inactive
 * and deleted toggles, and lists of sort and group keys. The toggles are nullable, so a request
 * can leave each one unset instead of forcing false.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System;
	using System.Collections.Generic;
	
	
	public class ClientSearchRequest : BaseSearchRequest {
		
		public System.Nullable<System.Guid> ClientId {
			get;
			set;
		}
		
		public System.Nullable<bool> ShowInactive {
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
