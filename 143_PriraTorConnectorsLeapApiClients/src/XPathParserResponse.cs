/*
 * Data contract holding only an AsyncRequestId GUID, the same key carried by XPathParserResult; it
 * is null and omitted when absent.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class XPathParserResponse
    {
        [DataMember(Name = "AsyncRequestId", EmitDefaultValue = false)]
        public Guid? AsyncRequestId { get; set; }
    }
}
