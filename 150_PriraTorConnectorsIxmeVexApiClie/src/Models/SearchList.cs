/*
 * One page of search results of type TData, with total count, page index and page size, each
 * mapped to a JSON member name. Null members are omitted when serialized. Rows is null, not empty,
 * when the payload lacks it.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	using System.Collections.Generic;
	
	
	public class SearchList<TData> {
		
		[System.Runtime.Serialization.DataMember(Name="totalCount", EmitDefaultValue=false)]
		public System.Nullable<int> TotalCount {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="pageIndex", EmitDefaultValue=false)]
		public System.Nullable<int> PageIndex {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="pageSize", EmitDefaultValue=false)]
		public System.Nullable<int> PageSize {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="rows", EmitDefaultValue=false)]
		public System.Collections.Generic.List<TData> Rows {
			get;
			set;
		}
	}
}
