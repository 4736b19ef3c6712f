/*
 * Data contract pairing a list of nullable GUIDs with an XPath expression string. The expression
 * is carried as text and is not evaluated in this class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class XPathParserRequest
    {
        [DataMember(Name = "IdsListing", EmitDefaultValue = false)]
        public List<Guid?> IdsListing { get; set; }
        
        [DataMember(Name = "XPathExpression", EmitDefaultValue = false)]
        public string XPathExpression { get; set; }
    }
}
