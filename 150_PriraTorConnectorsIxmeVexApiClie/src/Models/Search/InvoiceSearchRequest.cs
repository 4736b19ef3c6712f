/*
 * Invoice search inputs added to paging: matter id, invoice number, sort keys, and status codes
 * held as nullable ints rather than InvoiceStatusEnum.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	using System;
	using System.Collections.Generic;
	
	
	public class InvoiceSearchRequest : BaseSearchRequest {
		
		public System.Nullable<System.Guid> MatterId {
			get;
			set;
		}
		
		public System.Collections.Generic.List<System.Nullable<int>> Statuses {
			get;
			set;
		}
		
		public string InvoiceNumber {
			get;
			set;
		}
		
		public System.Collections.Generic.List<string> SortOrder {
			get;
			set;
		}
	}
}
