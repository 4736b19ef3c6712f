using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.Payroll;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
using PriraTor.Connectors.MyobAccountRight.OData;
using Contact = MYOB.AccountRight.SDK.Contracts.Version2.Contact;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions;

/// <summary>
/// Provides functionality enabling operator searches for MYOB entities.
/// </summary>
/// <typeparam name="TEntity"></typeparam>
internal abstract class SearchProviderBase<TEntity> : ISearch
{
    private const string ADDITIONAL_FILTER = "AdditionalFilter";
    private const string SEARCH_FIELDS = "SearchFields";
    private const string DISPLAY_FIELDS = "DisplayFields";
    private const string OUTPUT_FIELDS = "OutputColumnsFields";
    private const string MAX_RESULTS = "MaxResults";

    private Connector Connector { get; }

    /// <summary>
    /// The search type name.
    /// </summary>
    private string SearchTypeName { get; }

    /// <summary>
    /// Provides the print name for this type of MYOB entity.
    /// </summary>
    /// <param name="connector"></param>
    /// <param name="search_type_name"></param>
    public SearchProviderBase(Connector connector, string search_type_name)
    {
        Connector = connector;
        SearchTypeName = search_type_name;
    }

    /// <summary>
    /// Searches for MYOB entities.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="odata_builder"></param>
    /// <param name="fetch_all_pages"></param>
    protected abstract IEnumerable<TEntity> SearchItems(
        MyobAccountRight.Library.ApiClient connection,
        ODataQueryBuilder odata_builder,
        bool fetch_all_pages);

    /// <summary>
    /// Provides setting definitions for the search settings 
    /// of the Connector this search provider belongs to.
    /// 
    /// Settings Definitions describe each setting to PriraTor Server
    /// in order to build the user interface for configuration of
    /// these settings in the Server UI and Server Manager UI.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="search_settings">Setting types include text input, choice and password (encrypted text input).</param>
    /// <returns>Returns true on success or false if there was an error.</returns>
    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // Provides the ability for the user to apply additional filtering to search results.
        // Additional filters will be appended to the search using a query "$filter=startswith(DisplayID,'2-') and ...".
        search_settings.AddTextSetting(
            ADDITIONAL_FILTER, "Additional Filter", "Specify an additional filter to append to search queries. The filter must be expressed in ODATA format (For example, \"startswith(DisplayID,'2-')\")", TextBoxValidations.Any, "");

        // The fields users can search by. Default is "Name".
        search_settings.AddTextSetting(
            SEARCH_FIELDS, "Search Fields", "Specify the fields that can be searched", TextBoxValidations.Any, "Name");

        // The fields to display in the list of search results. Default is "Name".
        search_settings.AddTextSetting(
            DISPLAY_FIELDS, "Display Fields", "Specify the fields to return for display", TextBoxValidations.Any, "Name");

        // The fields the script will make available to action scripts. Default is "UID".
        search_settings.AddTextSetting(
            OUTPUT_FIELDS, "Output Fields", "Specify the fields to return for output (not shown)", TextBoxValidations.Any, "UID");

        // The maximum number of search results to return.
        search_settings.AddTextSetting(
            MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.PositiveInteger, "200");

        return true;
    }

    /// <summary>
    /// Provides search menu options.
    /// 
    /// This function is called by the operator client when it
    /// requires search provider (node type) configuration.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="connection_settings"></param>
    /// <param name="client_authorisation"></param>
    /// <param name="search_settings"></param>
    /// <param name="cancellation_token"></param>
    /// <returns></returns>
    public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation? client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        // No search types are offered; this only reports success.
        return await Task.Run(() => new GetSearchTypesResult(StatusCodes.Good, ""), cancellation_token);
    }

    /// <summary>
    /// Searches for user provided input. 
    /// 
    /// This function is triggered after the user enters input into the Operator keyword field.
    /// 
    /// SearchProvider function to search for a list of MYOB entities of this type.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="connection_settings"></param>
    /// <param name="client_authorisation"></param>
    /// <param name="search_settings"></param>
    /// <param name="search_query"></param>
    /// <param name="parent_id"></param>
    /// <param name="cancellation_token"></param>
    public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation? client_authorisation, ISettings search_settings, SearchQuery search_query, string? parent_id, CancellationToken cancellation_token)
    {
        try
        {
            var client_result = Connector.GetOrCreateClient(context.Logger, connection_settings, client_authorisation, out var connection, out var interactive_authorisation_required, out var client_result_message);
            // When the client can't be created, the status and whether interactive sign-in is
            // needed are passed back so the operator can authenticate.
            if (client_result != StatusCodes.Good)
            {
                return new SearchNodesResult(client_result, client_result_message)
                {
                    InteractiveAuthorisationRequired = interactive_authorisation_required
                };
            }

            // Prepare an ODATA query to filter and sort results.
            var entity_type = typeof(TEntity);
            var odata_builder = new ODataQueryBuilder();

            // Multi-criteria searches take the following form:
            // - Filter[0] \[And|Or]
            // - (Filter[1] \[And|Or])
            // - (Filter[n] \[And|Or])
            // - Filter[n+1]
            // Where an "And/Or separator appears only when more than one filter is provided.
            // Individual filters are wrapped in parentheses only when more than one filter is provided.
            if (search_query.Filters.Count > 1)
            {
                // The outer group is needed because the additional filter is ANDed afterwards;
                // without it "A or B and X" would apply X to B only.
                odata_builder.Filter.WriteStartGroup();
            }

            for (var i = 0; i < search_query.Filters.Count; i++)
            {
                var search_filter = search_query.Filters[i];
                // A conjunction is written before every filter but the first, so filters are
                // joined as "f0 op f1 op f2" with no trailing operator.
                if (i > 0)
                {
                    // Add conjunction between multiple filters.
                    switch (search_query.Operator)
                    {
                        case Sdk.Service.Actions.Search.LogicalOperators.And:
                            odata_builder.Filter.WriteLogicalOperator(MyobAccountRight.OData.LogicalOperators.And);
                            break;

                        case Sdk.Service.Actions.Search.LogicalOperators.Or:
                            odata_builder.Filter.WriteLogicalOperator(MyobAccountRight.OData.LogicalOperators.Or);
                            break;
                    }
                }

                switch (search_filter.Operator)
                {
                    case FilterOperators.Contains:
                        odata_builder.Filter.WriteSubstringOf(search_filter.FieldId, search_filter.Value);
                        // continue skips the Equals handling below; only Equals falls through the
                        // switch to the typed comparison.
                        continue;

                    case FilterOperators.StartsWith:
                        odata_builder.Filter.WriteStartsWith(search_filter.FieldId, search_filter.Value);
                        continue;

                    case FilterOperators.EndsWith:
                        odata_builder.Filter.WriteEndsWith(search_filter.FieldId, search_filter.Value);
                        continue;

                    case FilterOperators.Equals:
                        // Continue with this logic section.
                        break;

                    // Unsupported operators write nothing, but the conjunction for this index was
                    // already written, so a later filter could follow a dangling And/Or.
                    default:
                        // Ignore anything we can't handle.
                        continue;
                }

                // Equals.
                // 1. Convert search_filter.Value from string to destination type.
                var comparand = ParseSearchFilterValue(entity_type, search_filter);

                // 2. Create filter: FieldId eq 'value'.
                odata_builder.Filter.WritePropertyComparison(search_filter.FieldId, MyobAccountRight.OData.LogicalOperators.Equal, comparand);
            }
            // Must mirror the StartGroup condition above exactly, or the filter text is left with
            // an unbalanced parenthesis.
            if (search_query.Filters.Count > 1)
            {
                odata_builder.Filter.WriteEndGroup();
            }

            // Append additional filtering to search query.
            var additional_filter = search_settings[ADDITIONAL_FILTER].Value;
            if (!string.IsNullOrEmpty(additional_filter))
            {
                // The extra filter is always ANDed after the user filters, so it narrows results
                // regardless of whether the user chose And or Or; the group above keeps "a or b"
                // from binding looser than this And.
                odata_builder.Filter.WriteLogicalOperator(MyobAccountRight.OData.LogicalOperators.And);
                odata_builder.Filter.WriteStartGroup();
                odata_builder.Filter.Write(additional_filter);
                odata_builder.Filter.WriteEndGroup();
            }

            // Limit the number of results.
            var max_results = search_settings[MAX_RESULTS].ValueAsInt32(200);

            IEnumerable<TEntity>? search_results = null;

            // MaxResults of zero or less means no $top and every page is fetched; a missing or
            // unparsable setting falls back to 200.
            if (max_results > 0)
            {
                odata_builder.Top(max_results);

                context.Logger.LogInformation($"Searching for {SearchTypeName}s: Filter={odata_builder}");
                search_results = SearchItems(connection, odata_builder, false);
            }
            else
            {
                context.Logger.LogInformation($"Searching for {SearchTypeName}s (all pages): Filter={odata_builder}");
                search_results = SearchItems(connection, odata_builder, true);
            }

            // Create PropertyDefinition objects providing information about the fields the client can use for
            // displaying results, and outputting values from search results.
            var display_fields = (search_settings[DISPLAY_FIELDS].Value ?? string.Empty)
                .Split(',')
                .Select(property_name => NodePropertyFromPropertyName(entity_type, property_name));

            var output_fields = (search_settings[OUTPUT_FIELDS].Value ?? string.Empty)
                .Split(',')
                .Select(property_name => NodePropertyFromPropertyName(entity_type, property_name));

            // Generate distinct collection of fields to request on each search item: display + output fields.
            var distinct_properties = display_fields
                .Concat(output_fields)
                .GroupBy(node_property => node_property.Id)
                .Select(group => group.First())
                .ToList();

            // Count() enumerates the results once here and again below when converting, so a lazy
            // sequence from SearchItems would run its enumeration twice.
            context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");

            // Upcast to ISearchNodes.
            var converted_results = search_results
                ?.Select(search_result => SearchNodeFromSearchResult(context, search_result!, distinct_properties))
                .OrderBy(search_result => search_result.Name)
                .ToList()
                // If null, provide an empty list of search results.
                ?? [];

            return new SearchNodesResult(
                StatusCodes.Good,
                display_fields,
                converted_results);
        }
        catch (Exception ex)
        {
            // Any failure, including parse errors from Equals filters or bad property paths, is
            // logged and reported as Error instead of thrown.
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.Error, $"SearchNodesAsync Ex: {ex.Message}");
        }
    }

    /// <summary>
    /// Build a search node that represents the given MYOB entity.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="search_result"></param>
    /// <param name="node_properties"></param>
    private static SearchNode SearchNodeFromSearchResult(IContext context, object search_result, IEnumerable<NodeProperty> node_properties)
    {
        // The cast assumes every TEntity derives from BaseEntity; another type throws
        // InvalidCastException, caught by SearchNodesAsync.
        var node = new SearchNode
        {
            Id = ((BaseEntity)search_result).UID.ToString()!,
            Name = GetFormattedObjectPropertyValue(context, search_result, node_properties.First()),
            IsContainer = false,
            HasChildren = false,
            Properties = []
        };

        foreach (var node_property in node_properties)
        {
            var property_value = GetFormattedObjectPropertyValue(context, search_result, node_property);
            // Add throws on a duplicate Id, so callers must pass properties already made distinct.
            node.Properties!.Add(node_property.Id, property_value);
        }

        return node;
    }

    /// <summary>
    /// Formats the given instance property value.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="input_object"></param>
    /// <param name="property"></param>
    private static string? GetFormattedObjectPropertyValue(IContext context, object input_object, NodeProperty property)
    {
        try
        {
            // Property ids are paths separated by '/', so "AccountUID/DisplayID" reads a nested
            // property.
            var method = new InstancePropertyReader(property.Id, ['/'], false);
            var property_value = method.ReadValue(input_object);
            // A null value, a read failure, or a type without a case all yield null.
            if (property_value != null)
            {
                switch (property.Type)
                {
                    case NodePropertyTypes.Boolean:
                        {
                            // Booleans are lowercased, e.g. true becomes "true" not "True".
                            return Convert.ToBoolean(property_value) ? "true" : "false";
                        }

                    case NodePropertyTypes.Date:
                        {
                            // NOTE: If the time of day is midnight, you can send a date without the T and time on it, 
                            // which will be interpreted as midnight UTC. If validation is turned on in the scan form, 
                            // vascript will fail validation returning only a warning if the time is midnight UTC, to 
                            // avoid incorrect days being returned when the day is in a different timezone. The user will 
                            // have to confirm the time. This can be ignored if no validation is used in scan form.
                            return Convert.ToDateTime(property_value).ToString("yyyy-MM-dd");
                        }

                    case NodePropertyTypes.DateTime:
                        {
                            // In Server/Manager: "Date and time can be displayed in whatever format you chose through a .NET format specifier."
                            return Convert.ToDateTime(property_value).ToString("yyyy-MM-ddTHH:mm:ss");
                        }

                    case NodePropertyTypes.Number:
                    case NodePropertyTypes.Text:
                        {
                            // Convert.ToString uses the current culture, so decimals may render
                            // with a comma separator.
                            return Convert.ToString(property_value);
                        }
                }
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
        }

        return null;
    }

    /// <summary>
    /// Converts the search filter value to the type of the searched property.
    /// </summary>
    /// <param name="entity_type"></param>
    /// <param name="search_filter"></param>
    private static object ParseSearchFilterValue(Type entity_type, SearchFilter search_filter)
    {
        // Types other than the listed ones, including nullable forms such as int?, fall through
        // and the raw string is returned.
        var destination_type = new InstancePropertyReader(search_filter.FieldId, ['/'], false).DeterminePropertyType(entity_type);

        if (destination_type == typeof(bool))
        {
            // Parse methods use the current culture and throw FormatException on bad input.
            return bool.Parse(search_filter.Value);
        }
        else if (destination_type == typeof(DateTime))
        {
            return DateTime.Parse(search_filter.Value);
        }
        else if (destination_type == typeof(decimal))
        {
            return decimal.Parse(search_filter.Value);
        }
        else if (destination_type == typeof(double))
        {
            return double.Parse(search_filter.Value);
        }
        else if (destination_type == typeof(int))
        {
            return int.Parse(search_filter.Value);
        }
        else if (destination_type == typeof(long))
        {
            return long.Parse(search_filter.Value);
        }
        else if (destination_type == typeof(Guid))
        {
            return Guid.Parse(search_filter.Value);
        }

        // Return a string by default.
        return search_filter.Value;
    }

    /// <summary>
    /// Builds a node property describing the named property of the entity type.
    /// </summary>
    /// <param name="entity_type"></param>
    /// <param name="property_name"></param>
    private static NodeProperty NodePropertyFromPropertyName(Type entity_type, string property_name)
    {
        // Any type not matched below, including nullable and Guid, is shown as Text.
        var property_type = new InstancePropertyReader(property_name, ['/'], false).DeterminePropertyType(entity_type);

        var node_property_type = NodePropertyTypes.Text;
        if (property_type == typeof(bool))
        {
            node_property_type = NodePropertyTypes.Boolean;
        }
        else if (property_type == typeof(DateTime))
        {
            node_property_type = NodePropertyTypes.DateTime;
        }
        else if ((property_type == typeof(decimal)) || (property_type == typeof(double)) || (property_type == typeof(int)) || (property_type == typeof(long)))
        {
            node_property_type = NodePropertyTypes.Number;
        }

        // Generate itemisable property display name from class properties.
        var display_name = GeneratePropertyDisplayName(property_name);

        // Note well: Search property ID fields must be camel case (!) 
        // due to the way Operator search forms manipulate search fields.
        return new NodeProperty(property_name, display_name, node_property_type);
    }

    /// <summary>
    /// Generates a name from a camel case string.
    /// 
    /// Example: FirstName -> First Name, AccountUID/DisplayID -> Account UID / Display ID.
    /// </summary>
    /// <param name="field_name"></param>
    private static string GeneratePropertyDisplayName(string field_name)
    {
        // A lowercase letter, digit or underscore followed by uppercase letters gets a space, and
        // "/" becomes " - ", e.g. "AccountUID/DisplayID" becomes "Account UID - Display ID".
        return Regex.Replace(field_name.Replace("/", " - "), "([a-z0-9_])([A-Z]+)", "$1 $2");
    }
}

internal class AccountSearchProvider(Connector connector) : SearchProviderBase<Account>(connector, "Account")
{
    protected override IEnumerable<Account> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        // Each subclass passes only the built query text and the all-pages flag; the two false
        // arguments are identical for every entity type.
        return connection.GetAccounts(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class ActivitySearchProvider(Connector connector) : SearchProviderBase<Activity>(connector, "Activity")
{
    protected override IEnumerable<Activity> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetActivities(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class CategorySearchProvider(Connector connector) : SearchProviderBase<Category>(connector, "Category")
{
    protected override IEnumerable<Category> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetCategories(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class CustomerSearchProvider(Connector connector) : SearchProviderBase<Contact.Customer>(connector, "Customer")
{
    protected override IEnumerable<Contact.Customer> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetCustomers(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class EmployeeSearchProvider(Connector connector) : SearchProviderBase<Contact.Employee>(connector, "Employee")
{
    protected override IEnumerable<Contact.Employee> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetEmployees(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class InventoryItemSearchProvider(Connector connector) : SearchProviderBase<Item>(connector, "Inventory Item")
{
    protected override IEnumerable<Item> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetItems(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class JobSearchProvider(Connector connector) : SearchProviderBase<Job>(connector, "Job")
{
    protected override IEnumerable<Job> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetJobs(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class PurchaseBillSearchProvider(Connector connector) : SearchProviderBase<Bill>(connector, "Purchase Bill")
{
    protected override IEnumerable<Bill> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetPurchaseBills(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class PurchaseOrderSearchProvider(Connector connector) : SearchProviderBase<PurchaseOrder>(connector, "Purchase Order")
{
    protected override IEnumerable<PurchaseOrder> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetPurchaseOrders(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class SaleInvoiceSearchProvider(Connector connector) : SearchProviderBase<Invoice>(connector, "Sale Invoice")
{
    protected override IEnumerable<Invoice> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetSaleInvoices(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class SaleOrderSearchProvider(Connector connector) : SearchProviderBase<Order>(connector, "Sale Order")
{
    protected override IEnumerable<Order> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetSaleOrders(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class SupplierSearchProvider(Connector connector) : SearchProviderBase<Contact.Supplier>(connector, "Supplier")
{
    protected override IEnumerable<Contact.Supplier> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetSuppliers(odata_builder.Text, false, false, fetch_all_pages);
    }
}

internal class TaxCodeSearchProvider(Connector connector) : SearchProviderBase<TaxCode>(connector, "Tax Code")
{
    protected override IEnumerable<TaxCode> SearchItems(MyobAccountRight.Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages)
    {
        return connection.GetTaxCodes(odata_builder.Text, false, false, fetch_all_pages);
    }
}
