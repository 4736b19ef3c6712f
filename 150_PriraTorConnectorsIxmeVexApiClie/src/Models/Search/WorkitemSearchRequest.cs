/*
 * Work item search inputs added to paging: sort keys, matter and employee ids, a status code, a
 * list of billing status codes and an entry date range. The status values are plain ints here,
 * unlike the enum-typed members of WorkitemQuerySpec.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System;
	using System.Collections.Generic;
	
	
	public class WorkitemSearchRequest : BaseSearchRequest {
		
		public System.Collections.Generic.List<string> SortOrder {
			get;
			set;
		}
		
		public System.Nullable<System.Guid> MatterId {
			get;
			set;
		}
		
		public System.Nullable<System.Guid> EmployeeId {
			get;
			set;
		}
		
		public System.Nullable<int> WorkItemStatus {
			get;
			set;
		}
		
		public System.Collections.Generic.List<System.Nullable<int>> BillingStatus {
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> EntryDateStart {
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> EntryDateEnd {
			get;
			set;
		}
	}
}
