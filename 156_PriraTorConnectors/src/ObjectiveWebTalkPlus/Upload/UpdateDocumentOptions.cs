using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
///     Represents the options for the update request.
/// </summary>
internal record UpdateDocumentOptions
{
    /// <summary>
    ///     Gets or sets the new name.
    /// </summary>
    public string? NewName { get; init; }

    /// <summary>
    ///     Gets or sets the comment.
    /// </summary>
    public string? Comment { get; init; }

    /// <summary>
    ///     Gets or sets the corporate value.
    /// </summary>
    public bool? CorporateValue { get; init; }

    /// <summary>
    ///     Gets or sets the note.
    /// </summary>
    public string? Note { get; init; }

    /// <summary>
    ///     Gets or sets the status.
    /// </summary>
    public DocumentStates? Status { get; init; }

    /// <summary>
    ///     Gets or sets the reason for change.
    /// </summary>
    public string? ReasonForChange { get; init; }

    /// <summary>
    ///     Gets or sets the list of catalogues fields.
    /// </summary>
    public IList<RequestCatalogue>? CatalogueFields { get; init; }
}
