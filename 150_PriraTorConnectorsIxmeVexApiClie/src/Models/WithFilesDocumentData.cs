/*
 * Wraps a document value together with its list of file contents.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	using System.Collections.Generic;
	
	
	[System.Runtime.Serialization.DataContract()]
	public class WithFilesDocumentData {
		
		[System.Runtime.Serialization.DataMember(Name="value", EmitDefaultValue=false)]
		public DocumentData Value {
			get;
			set;
		}
		
		/// <summary>
		/// Private setter: outside code can read the list but cannot replace it; only the class or
		/// a serializer can assign it.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="files", EmitDefaultValue=false)]
		public System.Collections.Generic.List<FileContent> Files {
			get;
			private set;
		}
	}
}
