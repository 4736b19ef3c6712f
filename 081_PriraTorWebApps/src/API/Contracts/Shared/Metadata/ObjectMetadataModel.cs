/*
 * Object-kind metadata, with Type fixed to "object" and children serialized through
 * ObjectValueConverter.
 */
using System;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    public class ObjectMetadataModel : MetadataItemModel
    {
        public override string Type { get; } = "object";
        
        /// <summary>
        /// Children are written as a JSON object keyed by each child's Id.
        /// </summary>
        [JsonProperty("value")]
        [JsonConverter(typeof(ObjectValueConverter))]
        public MetadataItemModel[] Values { get; set; }
    }
}
