/*
 * Serializable settings naming a record format, its record columns, the column that supplies the
 * value and the columns to display. Nothing here fills or checks them, so the arrays may be null.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

 [DataContract]
    internal class VueFindValueConfiguration
    {
        [DataMember(Name = "recordFormat")]
        public string RecordFormat { get; set; }
        [DataMember(Name = "recordColumns")]
        public string[] RecordColumns { get; set; }
        [DataMember(Name = "valueColumn")]
        public string ValueColumn { get; set; }
        [DataMember(Name = "displayColumns")]
        public string[] DisplayColumns { get; set; }
    }
