/*
 * Key and value pair serialized as "key" and "value". Its setters are internal, so only code in
 * this assembly assigns them.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

 [DataContract]
    internal class VueLookupExistingValueModel
    {
        [DataMember(Name = "key")]
        public string Key { get; internal set; }
        [DataMember(Name = "value")]
        public string Value { get; internal set; }
    }
