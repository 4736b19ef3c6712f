/*
 * Paging inputs shared by the search requests; both values are nullable and may be left unset.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models.Search {
	public abstract class BaseSearchRequest {
		public System.Nullable<int> PageIndex {
			get;
			set;
		}
		
		public System.Nullable<int> PageSize {
			get;
			set;
		}
	}
}
