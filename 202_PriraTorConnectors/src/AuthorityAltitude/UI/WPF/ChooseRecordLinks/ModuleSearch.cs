/*
 * Opens the advanced search dialog for a module and returns the record the user picks. ShowSearch
 * looks up the module's search definition by its search id and creates a search handler bound to
 * the definition's endpoint path. It then maps the definition's display and search fields onto the
 * dialog's configuration types and shows the dialog through DialogUtil, together with the context
 * and a stored window position setting. The selected JSON object is returned only when the dialog
 * ends with Ok.
 */
using Microsoft.Extensions.Logging;

using Newtonsoft.Json.Linq;

using Ixlevan.AuthorityAltitude.WebApi;
using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;
using PriraTor.Connectors.AuthorityAltitude.ModuleSearches;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;
using PriraTor.Connectors.Sdk.Client;
using ModuleSearchClasses = PriraTor.Connectors.AuthorityAltitude.ModuleSearches;
using FieldDataTypes = PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch.FieldDataTypes;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks;

internal sealed class ModuleSearch
{
    private readonly ILogger _logger;
    private readonly IContext _context;
    private readonly ModuleEndpointSearchHandlerFactory _searchHandlerFactory;
    private readonly ModuleSearchDefinitionsRepository _searchDefinitionsRepository;
    private readonly ISetting _searchPosition;

    public ModuleSearch(ILogger logger, IContext context, ODataQueryClient client, ISetting search_position)
    {
        _logger = logger;
        _context = context;
        // The handler factory and definition repository are created per instance, and the factory
        // shares the given OData client.
        _searchHandlerFactory = new ModuleEndpointSearchHandlerFactory(client);
        _searchDefinitionsRepository = new ModuleSearchDefinitionsRepository();
        _searchPosition = search_position;
    }

    public JObject? ShowSearch(Module module)
    {
        // Find the module search definition for the required search
        ModuleSearchDefinition? search_definition = _searchDefinitionsRepository.FindById(module.SearchId);
        // An unknown search id stops here with an exception, and no dialog is shown.
        if (search_definition == null)
        {
            throw new Exception($"Could not find module search definition with id '{module.SearchId}'");
        }

        var module_endpoint_search_handler = _searchHandlerFactory.Create(search_definition.EndpointPath);

        var form_search_configuration = new FormSearchConfiguration()
        {
            Title = module.DisplayName,
            DisplayFields = search_definition.DisplayFields!.Select(x => ConvertDisplayField(x)).ToArray(),
            SearchFields = search_definition.SearchFields!.Select(x => ConvertSearchField(x)).ToArray(),
        };

        var dialog_result =
            DialogUtil.ShowAdvancedSearch(
                new AdvancedSearchPresenter(_logger, form_search_configuration, module_endpoint_search_handler),
                _context,
                _searchPosition,
                out var data);
        // A false or null dialog result, as from Cancel or closing the window, yields null.
        if (dialog_result == true)
        {
            return data;
        }
        return null;
    }

    private static DisplayFieldConfiguration ConvertDisplayField(ModuleSearchClasses.DisplayField display_field)
    {
        // The definition's Field becomes the JSON path read for each grid column.
        return new DisplayFieldConfiguration(display_field.DisplayName!, display_field.Field!);
    }

    private static SearchFieldConfiguration ConvertSearchField(ModuleSearchClasses.SearchField search_field)
    {
        return new SearchFieldConfiguration(search_field.Field!, search_field.DisplayName!, ConvertFieldDataType(search_field.DataType));
    }

    /// <summary>
    /// Maps the definition enum onto the dialog's same-named enum, and any other member throws. A
    /// new data type therefore needs a case here and in the presenter's filter switch.
    /// </summary>
    private static FieldDataTypes ConvertFieldDataType(ModuleSearchClasses.FieldDataTypes data_type)
    {
        switch (data_type)
        {
            case ModuleSearchClasses.FieldDataTypes.Integer: return FieldDataTypes.Integer;
            case ModuleSearchClasses.FieldDataTypes.String: return FieldDataTypes.String;
        }
        throw new NotSupportedException($"Field data type '{data_type}' is not supported");
    }
}
