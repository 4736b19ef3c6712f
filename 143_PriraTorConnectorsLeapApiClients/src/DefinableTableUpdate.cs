/*
 * Body for updating a definable table record, with the same table id and MattersWriteField list as
 * DefinableTableCreate plus a displaySequence, all omitted when null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class DefinableTableUpdate
    {
        [DataMember(Name = "displaySequence", EmitDefaultValue = false)]
        public int? DisplaySequence { get; set; }

        [DataMember(Name = "definableTableId", EmitDefaultValue = false)]
        public string DefinableTableId { get; set; }

        [DataMember(Name = "fields", EmitDefaultValue = false)]
        public List<MattersWriteField> Fields { get; set; }
    }
}
