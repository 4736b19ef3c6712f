/*
 * Stores one calculated field result for a recurring matter, keyed by field id; the result is kept
 * as a string, so numeric or date results must be parsed by the reader.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class RecurringMatterCalculation
    {
        [DataMember(Name = "fieldId", EmitDefaultValue = false)]
        public string FieldId { get; set; }

        [DataMember(Name = "result", EmitDefaultValue = false)]
        public string Result { get; set; }

    }
}
