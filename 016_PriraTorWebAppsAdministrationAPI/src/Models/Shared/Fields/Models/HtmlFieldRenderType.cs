namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using System.Runtime.Serialization;

/// <summary>
/// Defines how the body content of the field will be rendered
/// </summary>
public enum HtmlFieldRenderType
{
    /// <summary>
    /// The wire names are lower case.
    /// </summary>
    [EnumMember(Value = "html")]
    Html,
    [EnumMember(Value = "text")]
    Text,
    // The name HtmlFieldConverter gives text content.
    PlainText = Text
}
