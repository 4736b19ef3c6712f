namespace PriraTor.Connectors.IxmeVex.ApiClients.Models
{
    /// <summary>
    /// The envelope every IxmeVex API reply comes in (written for the build from its callers: IxmeVexClient.ConvertResponse
    /// reads Success, Data and the error's messages; each reply type names its data member, as ResponseWorkitems does).
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseBase<TData>
    {
        [System.Runtime.Serialization.DataMember(Name = "success", EmitDefaultValue = false)]
        public bool? Success { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "data", EmitDefaultValue = false)]
        public virtual TData Data { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "error", EmitDefaultValue = false)]
        public ResponseError Error { get; set; }
    }

    /// <summary>Why a reply failed.</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseError
    {
        [System.Runtime.Serialization.DataMember(Name = "displayMessage", EmitDefaultValue = false)]
        public string DisplayMessage { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "debugMessage", EmitDefaultValue = false)]
        public string DebugMessage { get; set; }
    }
}
