/*
 * Two string-serialized enums: which file information to show, and a thumbnail size code.
 * Newtonsoft's StringEnumConverter writes each member as its EnumMember value, so InQueueSince
 * becomes "inQueueSince" and Small becomes "s".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FileInformationType
    {
        [EnumMember(Value = "name")]
        Name,
        [EnumMember(Value = "created")]
        Created,
        [EnumMember(Value = "size")]
        Size,
        [EnumMember(Value = "modified")]
        Modified,
        [EnumMember(Value = "inQueueSince")]
        InQueueSince
    }

    [DataContract]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ThumbnailSize {
        [EnumMember(Value = "")]
        None,
        [EnumMember(Value = "s")]
        Small,
        [EnumMember(Value = "m")]
        Medium,
        [EnumMember(Value = "l")]
        Large
    }
}
