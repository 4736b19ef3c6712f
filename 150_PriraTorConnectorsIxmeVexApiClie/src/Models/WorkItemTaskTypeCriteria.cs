/*
 * Task type query criteria holding one ShowDeleted flag, which is omitted from the payload when
 * null.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	[System.Runtime.Serialization.DataContract()]
	public class WorkItemTaskTypeCriteria {
		[System.Runtime.Serialization.DataMember(Name="showDeleted", EmitDefaultValue=false)]
		public System.Nullable<bool> ShowDeleted {
			get;
			set;
		}
	}
}
