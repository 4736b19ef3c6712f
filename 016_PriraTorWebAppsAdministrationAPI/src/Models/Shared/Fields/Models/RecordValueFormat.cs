namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using System.Runtime.Serialization;

/// <summary>
/// Describes the delimiters and decomposition of the Selectable Value as a record
/// </summary>
internal enum RecordValueFormat
{
    /// <summary>
    /// Use the custom ;, Display and Value delimitation and key field interpolation function 
    /// </summary>
    [EnumMember(Value = "kfi")]
    Kfi,

    /// <summary>
    /// Use the provided ;-7\2F-; and ;-7\5C-; delimiters to seperate variables into individual column entries in the Key Value Pair
    /// </summary>
    [EnumMember(Value = "piped")]
    Piped
}
