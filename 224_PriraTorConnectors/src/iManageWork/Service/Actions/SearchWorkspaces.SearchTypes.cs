/*
 * Builds the one search type this action offers. Its two custom-property fields are labelled with
 * captions read from the database property cache.
 */
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal partial class SearchWorkspaces
{
    /// <summary>
    /// One search type, Workspaces, with the fields that Search reads through
    /// SearchAction.GetProfileSearchField: name, description and the two custom properties.
    /// </summary>
    public async Task<GetSearchTypesResult?> GetSearchTypesAsync(IContext? context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings? search_settings, CancellationToken cancellation_token)
    {
        // The two captions are awaited one after the other, before the type is built, so the
        // custom fields carry the database's labels.
        var custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        var custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);

        // Every field filters with Contains. The custom fields keep fixed ids and take only their
        // second argument from the cache.
        var search_type = new SearchType("Workspaces", "Workspaces",
        [
            new SearchField("Name", "Name", FilterOperators.Contains),
            new SearchField("Description", "Description", FilterOperators.Contains),
            new SearchField("CustomProperty1", custom_1_label, FilterOperators.Contains),
            new SearchField("CustomProperty2", custom_2_label, FilterOperators.Contains),
        ]);

        // Always returns Success with exactly one type.
        return new GetSearchTypesResult(StatusCodes.Success, [search_type]);
    }
}
