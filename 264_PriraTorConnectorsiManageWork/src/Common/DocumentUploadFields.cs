/*
 * Holds the optional settings for one document upload in an immutable record. Every property is
 * init-only, so it is set once in an object initializer, and a changed copy needs a
 * with-expression. Strings, lists and the dictionary stay null when unset.
 */
using System.Collections.Generic;

using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common;

/// <summary>
/// The compiler-generated record equality compares each property. The two lists and the dictionary
/// are compared by reference, not by their contents.
/// </summary>
internal record DocumentUploadFields
{
    public string? Description { get; init; }
    public string? Author { get; init; }
    public string? Class { get; init; }
    public string? Comments { get; init; }
    public string? Database { get; init; }
    /// <summary>
    /// This and the two other bool flags default to false, so an unset flag cannot be told apart
    /// from an explicit false.
    /// </summary>
    public bool DeclareAsRecord { get; init; }
    public string? Folder { get; init; }
    public string? Location { get; init; }
    public string? Operator { get; init; }
    public string? PopulateClientUsingMatter { get; init; }
    public string? PrivateSearchFolder { get; init; }
    public string? PublicSearchFolder { get; init; }
    public string? ParentDocumentNewVersion { get; init; }
    public string? ParentDocumentReplaceVersion { get; init; }
    public DefaultSecurity? SecurityDefaultVisibility { get; init; }
    public bool SecurityIncludeExternalMembers { get; init; }
    public bool SecurityInherited { get; init; }
    public IReadOnlyList<SecurityTrustee>? SecurityUserAcls { get; init; }
    public IReadOnlyList<SecurityTrustee>? SecurityGroupAcls { get; init; }
    public string? SharedAs { get; init; }
    public string? SubClass { get; init; }
    public string? SubFolder { get; init; }
    public string? WorkspaceTab { get; init; }
    public string? Type { get; init; }
    public string? WorkspaceByCustomProperty { get; init; }
    public string? WorkspaceByDescription { get; init; }
    public string? WorkspaceByName { get; init; }
    public string? WorkspaceById { get; init; }
    public string? CopyProfileFromDocument { get; init; }
    public string? CopySecurityFromDocument { get; init; }
    /// <summary>
    /// Entries are keyed by an int.
    /// </summary>
    public IReadOnlyDictionary<int, CustomPropertyValue>? CustomProperties { get; init; }
}
