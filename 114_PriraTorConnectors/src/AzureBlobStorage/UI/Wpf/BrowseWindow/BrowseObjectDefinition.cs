/*
 * Pairs a numeric id with a description to tag browse items.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.AzureBlobStorage.UI.Wpf.BrowseWindow;

internal record BrowseObjectDefinition(int Id, string Description) : IBrowseObjectDefinition;
