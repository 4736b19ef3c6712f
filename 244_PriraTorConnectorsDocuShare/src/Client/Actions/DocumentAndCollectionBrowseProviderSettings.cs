using System.Collections.Generic;
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.DocuShare.Client.Actions;

/// <summary>
/// The class is for DocumentAndCollectionBrowseProvider Settings
/// </summary>
internal record DocumentAndCollectionBrowseProviderSettings
{
    /// <summary>
    /// Gets or sets the form position.
    /// </summary>
    public ISetting? FormPosition { get; set; }

    /// <summary>
    /// Gets the search type.
    /// </summary>
    public SearchFormReturnType SearchReturnType { get; init; }

    /// <summary>
    /// Gets the Parent Collection Name from where the selection should start.
    /// </summary>
    public string? ParentCollectionName { get; init; }

    /// <summary>
    /// Gets Parent Collection Unique ID
    /// </summary>
    public string? ParentCollectionHandle { get; init; }

    /// <summary>
    /// Gets Field Browse Actions
    /// </summary>
    public List<FieldBrowseActions>? BrowseActions { get; init; }
}
