namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;

/// <summary>
///     Document Type metadata object as defined in the Objective ECM Document Type Definition.
/// </summary>
/// <param name="Id">"Document Type Id" - Unique identification for this File Type - mandatory and unique</param>
/// <param name="Name">"Document Type Name" - Name of this Type - mandatory and unique</param>
/// <param name="DefaultFileSubFolder">"Default File Sub-Folder" - RALROTRO Sub-Folder where this document should be filed in an RALROTRO File</param>
/// <param name="DefaultFileType">"Default File Type" - RALROTRO File where this document should be filed in an RALROTRO File</param>
/// <param name="IsDisabled">"Is Disabled" - Set to Yes if this record should be disabled or archived - if this flag is set the Document Type will not display in automatic lookups</param>
/// <param name="ManagedBy">"Managed By" - If ECM is the system of record for RALROTRO set to ECM - if this setting is set to "ECM" it allows for processing of some of the record's fields. This is a mandatory field</param>
/// <param name="NamingFormat"> "Naming Format" - List of available variables used by ECM to generate a Document Name. </param>
/// <param name="CanUserSee">Test attribute for X-Caller. Not set by Objective but needed for security integration testing.</param>
internal record DocumentType : IObjectId
{
    /// <summary>
    /// These field names are the metadata labels read from the type definition; a mismatch with the
    /// labels on the records leaves the property unset, so keep them verbatim.
    /// </summary>
    public const string DefaultFileSubFolderField = "Default File Sub-Folder";
    public const string DefaultFileTypeField = "Default File Type";
    public const string IsDisabledField = "Is Disabled";
    public const string ManagedByField = "Managed By";
    public const string NamingFormatField = "Naming Format";

    /// <summary>
    /// All members are required, so every instance must supply each value, including CanUserSee,
    /// which the doc comment says is not set by the records system itself.
    /// </summary>
    public required string Id { get; init; }
    public required string Name { get; init; }
    /// <summary>
    /// A backslash-separated path of sub-folder names below the matched file; empty segments are
    /// ignored and an empty value files directly into the file.
    /// </summary>
    public required string DefaultFileSubFolder { get; init; }
    /// <summary>
    /// Used as the catalogue value when searching for the open file that matches a transaction
    /// reference.
    /// </summary>
    public required string DefaultFileType { get; init; }
    public required bool IsDisabled { get; init; }
    public required string ManagedBy { get; init; }
    public required string NamingFormat { get; init; }
    public required bool CanUserSee { get; init; }
}
