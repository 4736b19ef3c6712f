/*
 * Body for creating a definable table record: the table id and a list of MattersWriteField values,
 * both dropped from the output when null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class DefinableTableCreate
    {
        [DataMember(Name = "definableTableId", EmitDefaultValue = false)]
        public string DefinableTableId { get; set; }

        [DataMember(Name = "fields", EmitDefaultValue = false)]
        public List<MattersWriteField> Fields { get; set; }
    }
}
