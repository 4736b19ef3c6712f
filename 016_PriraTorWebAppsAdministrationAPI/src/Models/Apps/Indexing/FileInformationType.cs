/*
 * File properties an indexing page can show, each with a camel-case EnumMember name such as
 * inQueueSince for serializers that honour those attributes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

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
