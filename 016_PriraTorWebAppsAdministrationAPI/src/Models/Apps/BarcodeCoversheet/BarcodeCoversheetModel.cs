/*
 * Enumerations for barcode coversheet settings: output as a web page or PDF, which user value
 * serves as the source, and whether data is a plain value or a key-value pair.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;
using System.Runtime.Serialization;


namespace PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;

public enum OutputFormat
{
    WebPage,
    PDF
}

public enum Sources
{
    /// <summary>
    /// These EnumMember values replace the member names only when a serializer that honours them
    /// writes the enum, such as Newtonsoft's StringEnumConverter.
    /// </summary>
    [EnumMember(Value = "none")]
    None,
    [EnumMember(Value = "emailAddress")]
    EmailAddress,
    [EnumMember(Value = "userName")]
    UserName
}

public enum DataFormatModel
{
    Value,
    KeyValuePair
}
