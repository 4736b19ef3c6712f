/*
 * Exposes selection codes as one searchable type, turns a caller's query into a search expression,
 * runs that expression through the financials client and turns each returned selection code into a
 * node. `_searchFieldDefinitions` is shared by `GetSearchTypesAsync`, which advertises the
 * filterable fields, and `LoadSearchParams`, which converts queries against them. That way a field
 * can only be queried in the form it was offered. The `Properties` constants link
 * `MakeSearchNodeProperties` and `MakeSearchNodes`. The first chooses which property Ids to show,
 * and the second fills each node with values for exactly those Ids.
 */
using System.Diagnostics.CodeAnalysis;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Models.Base;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

internal class SearchSelectionCodes :
    ISearchHandler<SelectionCodeSearchFields, ISelectionCodeDetail>
{
    /// <summary>
    /// Five filterable fields, each tied to its API enum value. Description and ShortDescription
    /// accept only "contains", and the three code fields accept only "equals". The list order is
    /// the order the fields are advertised in.
    /// </summary>
    private readonly IReadOnlyList<SearchFieldDefinition<SelectionCodeSearchFields>> _searchFieldDefinitions = new[]
    {
        new SearchFieldDefinition<SelectionCodeSearchFields>(
            Id: "Description",
            DisplayName: "Description",
            Operators: SearchFieldOperators.ContainsOnly,
            ApiName: SelectionCodeSearchFields.Description),
        new SearchFieldDefinition<SelectionCodeSearchFields>(
            Id: "SelectionCode",
            DisplayName: "Selection Code",
            Operators: SearchFieldOperators.EqualsOnly,
            ApiName: SelectionCodeSearchFields.SelectionCode),
        new SearchFieldDefinition<SelectionCodeSearchFields>(
            Id: "SelectionType",
            DisplayName: "Selection Type",
            Operators: SearchFieldOperators.EqualsOnly,
            ApiName: SelectionCodeSearchFields.SelectionType),
        new SearchFieldDefinition<SelectionCodeSearchFields>(
            Id: "ShortDescription",
            DisplayName: "Short Description",
            Operators: SearchFieldOperators.ContainsOnly,
            ApiName: SelectionCodeSearchFields.ShortDescription),
        new SearchFieldDefinition<SelectionCodeSearchFields>(
            Id: "StatusCode",
            DisplayName: "Status Code",
            Operators: SearchFieldOperators.EqualsOnly,
            ApiName: SelectionCodeSearchFields.StatusCode),
    };

    /// <summary>
    /// The constants use upper snake case, which the IDE naming rule would otherwise flag.
    /// </summary>
    [SuppressMessage("Style", "IDE1006:Naming Styles")]
    private static class Properties
    {
        /// <summary>
        /// These are `const` so they can serve as `case` labels in both property switches.
        /// </summary>
        public const string DESCRIPTION = "Description";
        public const string SELECTION_CODE = "SelectionCode";
        public const string SELECTION_TYPE = "SelectionType";
        public const string SHORT_DESCRIPTION = "ShortDescription";
        public const string STATUS_CODE = "StatusCode";
        public const string NARRATION_1 = "Narration1";
        public const string NARRATION_2 = "Narration2";
        public const string NARRATION_3 = "Narration3";
        public const string USER_FIELD_1 = "UserField1";
        public const string USER_FIELD_2 = "UserField2";
        public const string USER_FIELD_3 = "UserField3";
        public const string USER_FIELD_4 = "UserField4";
        public const string USER_FIELD_5 = "UserField5";
        public const string USER_FIELD_6 = "UserField6";
        public const string USER_FIELD_7 = "UserField7";
        public const string USER_FIELD_8 = "UserField8";
        public const string USER_FIELD_9 = "UserField9";
        public const string USER_FIELD_10 = "UserField10";
        public const string USER_FIELD_11 = "UserField11";
        public const string USER_FIELD_12 = "UserField12";
        public const string USER_FIELD_13 = "UserField13";
        public const string USER_FIELD_14 = "UserField14";
        public const string USER_FIELD_15 = "UserField15";
        public const string USER_FIELD_16 = "UserField16";
        public const string USER_FIELD_17 = "UserField17";
        public const string USER_FIELD_18 = "UserField18";
        public const string USER_FIELD_19 = "UserField19";
        public const string USER_FIELD_20 = "UserField20";
        /// <summary>
        /// The default display set: 28 Ids made up of 5 core fields, 3 narrations and 20 user
        /// fields. A `HashSet` does not specify enumeration order, so the default property order is
        /// not guaranteed to match the order written here.
        /// </summary>
        public static readonly HashSet<string> ALL = new()
        {
            DESCRIPTION, SELECTION_CODE, SELECTION_TYPE, SHORT_DESCRIPTION, STATUS_CODE,
            NARRATION_1, NARRATION_2, NARRATION_3,
            USER_FIELD_1, USER_FIELD_2, USER_FIELD_3, USER_FIELD_4, USER_FIELD_5,
            USER_FIELD_6, USER_FIELD_7, USER_FIELD_8, USER_FIELD_9, USER_FIELD_10,
            USER_FIELD_11, USER_FIELD_12, USER_FIELD_13, USER_FIELD_14, USER_FIELD_15,
            USER_FIELD_16, USER_FIELD_17, USER_FIELD_18, USER_FIELD_19, USER_FIELD_20,
        };
    }

    /// <summary>
    /// Selection code search adds no settings of its own.
    /// </summary>
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // No additional settings required for selection code search
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task that holds the single search type.
    /// </summary>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        Localisation.LocalisationHelper localisation,
        CancellationToken cancellation_token)
    {
        // The type is built without fields, and they are added below from the shared definitions.
        var search_type = new SearchType(
            Id: "SelectionCodes",
            DisplayName: "Selection Codes",
            fields: null);

        foreach (var search_field_definition in _searchFieldDefinitions)
        {
            search_type.Fields.Add(
                new SearchField(
                    Id: search_field_definition.Id,
                    DisplayName: search_field_definition.DisplayName,
                    operators: search_field_definition.Operators,
                    default_value: search_field_definition.DefaultValue));
        }

        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [search_type]));
    }

    public ISearchElement<SelectionCodeSearchFields> LoadSearchParams(
        ISettings settings,
        Localisation.LocalisationHelper localisation,
        SearchQuery search_query)
    {
        // Conversion uses the same definitions that were advertised, so field Ids and operators
        // resolve against that same set.
        return SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);
    }

    public RequestOptions LoadRequestOptions(ISettings setting)
    {
        // No per-request options are derived from the settings.
        return new RequestOptions();
    }

    /// <summary>
    /// The client's collection is returned without awaiting, so any paging or fetching happens
    /// wherever the caller enumerates it.
    /// </summary>
    public IApiCollection<ISelectionCodeDetail> ExecuteSearchAsync(
        IContext context,
        IFinancialsClient client,
        ISearchElement<SelectionCodeSearchFields> search_expression,
        RequestOptions request_options)
    {
        context.Logger.LogInformation("Searching Selection Codes");

        return client.SearchSelectionCodesAsync(search_expression, request_options);
    }

    /// <summary>
    /// Each item's code becomes the node Id and its description becomes the node name. When
    /// `properties` is null the node has no property dictionary. A property Id that appears twice
    /// makes `ToDictionary` throw, and an unrecognised Id maps to null. For example, Ids
    /// [StatusCode, UserField3] with UserField3 = true give {StatusCode: item.StatusCode,
    /// UserField3: "true"}.
    /// </summary>
    public IEnumerable<ISearchNode> MakeSearchNodes(
        IEnumerable<ISelectionCodeDetail> selected_items,
        IEnumerable<NodeProperty>? properties)
    {
        var nodes = new SearchNodeList();

        foreach (var item in selected_items)
        {
            var node = new SearchNode() {
                Id = item.SelectionCode,
                Name = item.Description,
                Properties = properties?.ToDictionary(
                    x => x.Id,
                    x => x.Id switch {
                        Properties.DESCRIPTION => item.Description,
                        Properties.SELECTION_CODE => item.SelectionCode,
                        Properties.SELECTION_TYPE => item.SelectionType,
                        Properties.SHORT_DESCRIPTION => item.ShortDescription,
                        Properties.STATUS_CODE => item.StatusCode,
                        Properties.NARRATION_1 => item.Narration1,
                        Properties.NARRATION_2 => item.Narration2,
                        Properties.NARRATION_3 => item.Narration3,
                        Properties.USER_FIELD_1 => ConvertUserFieldToString(item.UserField1),
                        Properties.USER_FIELD_2 => ConvertUserFieldToString(item.UserField2),
                        Properties.USER_FIELD_3 => ConvertUserFieldToString(item.UserField3),
                        Properties.USER_FIELD_4 => ConvertUserFieldToString(item.UserField4),
                        Properties.USER_FIELD_5 => ConvertUserFieldToString(item.UserField5),
                        Properties.USER_FIELD_6 => ConvertUserFieldToString(item.UserField6),
                        Properties.USER_FIELD_7 => ConvertUserFieldToString(item.UserField7),
                        Properties.USER_FIELD_8 => ConvertUserFieldToString(item.UserField8),
                        Properties.USER_FIELD_9 => ConvertUserFieldToString(item.UserField9),
                        Properties.USER_FIELD_10 => ConvertUserFieldToString(item.UserField10),
                        Properties.USER_FIELD_11 => ConvertUserFieldToString(item.UserField11),
                        Properties.USER_FIELD_12 => ConvertUserFieldToString(item.UserField12),
                        Properties.USER_FIELD_13 => ConvertUserFieldToString(item.UserField13),
                        Properties.USER_FIELD_14 => ConvertUserFieldToString(item.UserField14),
                        Properties.USER_FIELD_15 => ConvertUserFieldToString(item.UserField15),
                        Properties.USER_FIELD_16 => ConvertUserFieldToString(item.UserField16),
                        Properties.USER_FIELD_17 => ConvertUserFieldToString(item.UserField17),
                        Properties.USER_FIELD_18 => ConvertUserFieldToString(item.UserField18),
                        Properties.USER_FIELD_19 => ConvertUserFieldToString(item.UserField19),
                        Properties.USER_FIELD_20 => ConvertUserFieldToString(item.UserField20),
                        _ => null,
                    })
            };

            nodes.Add(node);
        }

        return nodes;
    }

    /// <summary>
    /// A bool gives lowercase "true" or "false", which `bool.ToString` would not do because it
    /// returns "True". An int or double uses `ToString` with the current culture, so 1.5 can come
    /// out as "1,5". Any other value uses its own `ToString`, and null stays null.
    /// </summary>
    private static string? ConvertUserFieldToString(object? user_field_value)
    {
        return user_field_value switch {
            bool b => b ? "true" : "false",
            int i => i.ToString(),
            double d => d.ToString(),
            _ => user_field_value?.ToString()
        };
    }

    /// <summary>
    /// Builds the property list that `MakeSearchNodes` later reads by Id. A null or empty input
    /// falls back to all 28 known Ids. Otherwise the caller's names are kept in their given order,
    /// including duplicates and unknown names. Every property is typed as a string.
    /// </summary>
    public IEnumerable<NodeProperty> MakeSearchNodeProperties(
        IEnumerable<string>? display_fields,
        Localisation.LocalisationHelper localisation)
    {
        var node_properties = new List<NodeProperty>();

        var display_fields_list = new List<string>();

        // `Any()` starts an enumeration of `display_fields`, and `AddRange` below enumerates it
        // again.
        if (display_fields is null || !display_fields.Any())
        {
            display_fields_list.AddRange(Properties.ALL);
        }
        else
        {
            // Specified fields to include
            display_fields_list.AddRange(display_fields);
        }

        foreach (var display_field in display_fields_list)
        {
            switch (display_field)
            {
                // Only the five core fields receive spaced display names, such as "Selection
                // Code".
                case Properties.DESCRIPTION:
                    node_properties.Add(
                        new(
                            Id: Properties.DESCRIPTION,
                            Name: "Description",
                            Types: NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_CODE:
                    node_properties.Add(
                        new(
                            Id: Properties.SELECTION_CODE,
                            Name: "Selection Code",
                            Types: NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE:
                    node_properties.Add(
                        new(
                            Id: Properties.SELECTION_TYPE,
                            Name: "Selection Type",
                            Types: NodePropertyTypes.String));
                    break;
                case Properties.SHORT_DESCRIPTION:
                    node_properties.Add(
                        new(
                            Id: Properties.SHORT_DESCRIPTION,
                            Name: "Short Description",
                            Types: NodePropertyTypes.String));
                    break;
                case Properties.STATUS_CODE:
                    node_properties.Add(
                        new(
                            Id: Properties.STATUS_CODE,
                            Name: "Status Code",
                            Types: NodePropertyTypes.String));
                    break;
                // Narrations, user fields and unknown names all land here with the display name
                // equal to the Id, e.g. "UserField7". Because this case accepts any name, an
                // unknown name still becomes a property and then receives a null value per node.
                default:
                    // All other fields default to string type
                    node_properties.Add(
                        new(
                            Id: display_field,
                            Name: display_field,
                            Types: NodePropertyTypes.String));
                    break;
            }
        }

        return node_properties;
    }
}
