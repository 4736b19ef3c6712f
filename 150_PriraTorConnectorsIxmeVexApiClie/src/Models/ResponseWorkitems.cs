/*
 * Response wrapper whose Data is a paged list of WorkitemData, serialized under the member name
 * workitems.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	[System.Runtime.Serialization.DataContract()]
	public class ResponseWorkitems : ResponseBase<SearchList<WorkitemData>> {
		
		[System.Runtime.Serialization.DataMember(Name="workitems", EmitDefaultValue=false)]
		public override SearchList<WorkitemData> Data {
			get;
			set;
		}
	}
}
