/*
 * Data contract describing a stream's capabilities, length, position and timeouts as plain
 * nullable values. Inside this namespace the name Stream refers to this class, not
 * System.IO.Stream, so I/O code here must fully qualify the latter.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	[System.Runtime.Serialization.DataContract()]
	public class Stream {
		
		/// <summary>
		/// The capability flags and Length have private setters, so only the class itself or a
		/// serializer can fill them. Position and the timeouts are publicly settable.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="canRead", EmitDefaultValue=false)]
		public System.Nullable<bool> CanRead { get; private set; }
		
		[System.Runtime.Serialization.DataMember(Name="canSeek", EmitDefaultValue=false)]
		public System.Nullable<bool> CanSeek { get; private set; }
		
		[System.Runtime.Serialization.DataMember(Name="canTimeout", EmitDefaultValue=false)]
		public System.Nullable<bool> CanTimeout { get; private set; }
		
		[System.Runtime.Serialization.DataMember(Name="canWrite", EmitDefaultValue=false)]
		public System.Nullable<bool> CanWrite { get; private set; }
		
		[System.Runtime.Serialization.DataMember(Name="length", EmitDefaultValue=false)]
		public System.Nullable<long> Length { get; private set; }
		
		[System.Runtime.Serialization.DataMember(Name="position", EmitDefaultValue=false)]
		public System.Nullable<long> Position {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="readTimeout", EmitDefaultValue=false)]
		public System.Nullable<int> ReadTimeout {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="writeTimeout", EmitDefaultValue=false)]
		public System.Nullable<int> WriteTimeout {
			get;
			set;
		}
	}
}
