/*
 * Thumbnail sizes for the indexing detail view; the EnumMember values give the short names none,
 * s, m and l to serializers that honour those attributes.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

public enum DetailThumbnailSize
{
    [EnumMember(Value = "none")]
    None,
    [EnumMember(Value = "s")]
    Small,
    [EnumMember(Value = "m")]
    Medium,
    [EnumMember(Value = "l")]
    Large
}
