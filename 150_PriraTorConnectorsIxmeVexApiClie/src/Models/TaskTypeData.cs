/*
 * Data contract for a task type: a long id, its name and a deletion flag.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	[System.Runtime.Serialization.DataContract()]
	public class TaskTypeData {
		
		[System.Runtime.Serialization.DataMember(Name="typeID", EmitDefaultValue=false)]
		public System.Nullable<long> TypeID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="taskTypeName", EmitDefaultValue=false)]
		public string TaskTypeName {
			get;
			set;
		}
		
		/// <summary>
		/// Null when the payload has no isDeleted member; false is still written on output, because
		/// only null is dropped.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="isDeleted", EmitDefaultValue=false)]
		public System.Nullable<bool> IsDeleted {
			get;
			set;
		}
	}
}
