/*
 * Employee search inputs added to paging: user name, quick search text, and nullable deleted and
 * inactive toggles.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System;
	
	
	public class EmployeeSearchRequest : BaseSearchRequest {
		
		public string UserName {
			get;
			set;
		}
		
		public string QuickSearchText {
			get;
			set;
		}
		
		public System.Nullable<bool> ShowDeleted {
			get;
			set;
		}
		
		public System.Nullable<bool> ShowInactive {
			get;
			set;
		}
	}
}
