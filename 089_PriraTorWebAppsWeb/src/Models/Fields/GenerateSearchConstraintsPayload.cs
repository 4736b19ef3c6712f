/*
 * Request body holding related field values, used to generate search constraints.
 */
using NJsonSchema.Annotations;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Fields
{
    [DataContract]
    public class GenerateSearchConstraintsPayload
    {
        /// <summary>
        /// Read and written under the JSON name "relatedFields", and marked as nullable in the
        /// generated schema.
        /// </summary>
        [DataMember(Name = "relatedFields")]
        [CanBeNull]
        public Dictionary<string, string> Fields { get; set; }
    }
}
