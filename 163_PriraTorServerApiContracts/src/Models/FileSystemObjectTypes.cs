using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// The type of a file system object.
/// </summary>
public enum FileSystemObjectTypes
{
    /// <summary>
    /// The EnumMember strings fix the wire text, so renaming a member leaves serialized values
    /// unchanged.
    /// </summary>
    [EnumMember(Value = "File")]
    File,

    [EnumMember(Value = "Folder")]
    Folder
}
