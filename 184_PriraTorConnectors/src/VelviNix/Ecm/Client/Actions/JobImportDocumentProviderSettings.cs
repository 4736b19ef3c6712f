/*
 * Holds the import provider's loaded settings. SavedSearches has a setter so the dialog's searches
 * can replace it before they are saved.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.UI.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

internal record JobImportDocumentProviderSettings
{
    public string ReturnDocumentReferenceType { get; init; }

    public ISetting FormPosition { get; init; }

    public List<SavedIndexSearch> SavedSearches { get; set; }
}
