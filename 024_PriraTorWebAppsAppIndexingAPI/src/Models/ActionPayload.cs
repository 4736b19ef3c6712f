/*
 * Carries an action's identifier, its metadata and the optional results of any frontend steps.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class ActionPayload
{
    public MetadataItemModel[] Metadata { get; set; }

    public Guid Id { get; set; }

    public FrontendResult[]? Frontend { get; set; }
}
