using System;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Type">The type of the file or folder.</param>
/// <param name="RelativeDirectory">
/// The directory path relative to the base import folder.
/// Equal to "" if the object is in the base import folder.
/// </param>
/// <param name="RelativePath">The path of the file or folder relative to the base import folder.</param>
/// <param name="Name">The name of the file or folder.</param>
/// <param name="Extension">The extension of the file, including any preceding period.</param>
/// <param name="SizeInBytes">The size of the file in bytes.</param>
/// <param name="CreatedAt">The time when the file or folder was created.</param>
/// <param name="ModifiedAt">The time when the file or folder was last modified.</param>
[DataContract]
public sealed record FileSystemObject
{
    /// <summary>
    /// As a record, two instances with the same property values compare equal.
    /// </summary>
    [DataMember(Name = "type")]
    public required FileSystemObjectTypes Type { get; init; }

    /// <summary>
    /// An empty string, not null, marks an object that sits directly in the base import folder.
    /// </summary>
    [DataMember(Name = "relativeDirectory")]
    public required string RelativeDirectory { get; init; }

    [DataMember(Name = "relativePath")]
    public required string RelativePath { get; init; }

    [DataMember(Name = "name")]
    public required string Name { get; init; }

    /// <summary>
    /// Extension and SizeInBytes are not required and stay null unless set.
    /// </summary>
    [DataMember(Name = "extension")]
    public string? Extension { get; init; }

    [DataMember(Name = "sizeInBytes")]
    public long? SizeInBytes { get; init; }

    /// <summary>
    /// CreatedAt and ModifiedAt must be assigned in every initializer because they are required,
    /// yet null is an allowed value.
    /// </summary>
    [DataMember(Name = "createdAt")]
    public required DateTimeOffset? CreatedAt { get; init; }

    [DataMember(Name = "modifiedAt")]
    public required DateTimeOffset? ModifiedAt { get; init; }
}
