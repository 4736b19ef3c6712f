using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Path">The path of the file.</param>
/// <param name="Length">The length in bytes of the file.</param>
[DataContract]
public sealed class FileInfo
{
    /// <summary>
    /// This type shares its name with System.IO.FileInfo, so a file that imports both namespaces
    /// must qualify one of them.
    /// </summary>
    [DataMember(Name = "path")]
    public required string Path { get; init; }

    [DataMember(Name = "length")]
    public required long Length { get; init; }
}
