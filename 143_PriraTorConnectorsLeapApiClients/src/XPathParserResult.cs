/*
 * Data contract pairing an AsyncRequestId, the key XPathParserResponse also carries, with a Result
 * string that is kept as raw text and not parsed here.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class XPathParserResult
    {
        [DataMember(Name = "AsyncRequestId", EmitDefaultValue = false)]
        public Guid? AsyncRequestId { get; set; }
        
        [DataMember(Name = "Result", EmitDefaultValue = false)]
        public string Result { get; set; }
    }
}
