/*
 * Handles supplier searches for a financials connector. It describes one "Suppliers" search type
 * with equality-only fields and builds one filter tree from a stored filter expression plus the
 * user's query. It hands that tree to the financials client and turns the returned chart account
 * records into search nodes. The class holds no instance state beyond a constant setting key, so
 * each call works only from its arguments. A nested table of property names links the column
 * definitions to the per-record value lookup, so both must agree on every name.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

/// <summary>
/// Implements the SDK search handler over the supplier field enum and chart account records. Field
/// definitions are rebuilt on each call rather than cached, and nothing is stored between calls.
/// </summary>
internal class SearchSuppliers : ISearchHandler<SupplierSearchFields, IChartAccountDetails>
{
    /// <summary>
    /// Key under which the filter expression setting is both registered and read back.
    /// AddSettingsDefinitions and LoadSearchParams must use this same string, or LoadSearchParams
    /// would look up a different setting than the one the user filled in.
    /// </summary>
    private const string FILTER_EXPRESSION = "FilterExpression";
    /// <summary>
    /// Registers the single text setting this handler reads. Its value is optional, because
    /// LoadSearchParams skips the parse step when the value is null or empty.
    /// </summary>
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // The value returned by AddTextSetting is discarded. Only the registration on the settings
        // collection matters here.
        _ = setting_definitions.AddTextSetting(SearchSuppliers.FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search");
    }

    /// <summary>
    /// Builds the searchable field list fresh on each call, so localised labels always come from
    /// the helper passed in. Every field allows only the equality operator. Each id is an enum
    /// member name, except the definition with id "SupplierAccountNumber", which carries the enum
    /// value AccountNumberNumeric, so the visible id and the enum value differ for that field.
    /// ChartName, ChartType and Status carry default values, for example "CAUAP" for ChartName,
    /// which GetSearchTypesAsync passes on in the search type description.
    /// </summary>
    private IReadOnlyList<SearchFieldDefinition<SupplierSearchFields>> GetSearchFieldDefinitions(LocalisationHelper localisation) =>
    [
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.BankAccountNumber), "Bank Account Number", SearchFieldOperators.EqualsOnly, SupplierSearchFields.BankAccountNumber),
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.BusinessRegistrationNumber), localisation.BusinessRegistrationNumberDisplayName, SearchFieldOperators.EqualsOnly, SupplierSearchFields.BusinessRegistrationNumber),
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.BusinessRegistrationNumber2), localisation.BusinessRegistrationNumber2DisplayName, SearchFieldOperators.EqualsOnly, SupplierSearchFields.BusinessRegistrationNumber2),
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.ChartName), "Chart Name", SearchFieldOperators.EqualsOnly, SupplierSearchFields.ChartName, "CAUAP"), // Accounts Payable
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.ChartType), "Chart Type", SearchFieldOperators.EqualsOnly, SupplierSearchFields.ChartType, "AP"), // Accounts Payable
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.PostCode), "Post Code", SearchFieldOperators.EqualsOnly, SupplierSearchFields.PostCode),
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.Status), "Status", SearchFieldOperators.EqualsOnly, SupplierSearchFields.Status, "Active"),
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.SupplierName), "Supplier Name", SearchFieldOperators.EqualsOnly, SupplierSearchFields.SupplierName),
        new SearchFieldDefinition<SupplierSearchFields>(nameof(SupplierSearchFields.SupplierAccountNumber), "Supplier Account Number", SearchFieldOperators.EqualsOnly, SupplierSearchFields.AccountNumberNumeric)
    ];

    /// <summary>
    /// Describes the one search type this handler offers. The result is built synchronously and
    /// wrapped in an already completed task, so awaiting it finishes at once. The type lists every
    /// field from GetSearchFieldDefinitions in the order they are defined there.
    /// </summary>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
    {
        // The id comes from nameof, so it is the text "Suppliers" and follows any rename of that
        // enum member. The display label is a fixed, unlocalised string.
        var search_type = new SearchType(nameof(SearchType.SearchTypes.Suppliers), "Suppliers");

        // Iterates the definitions built for this call, so the business registration labels
        // reflect the localisation helper given here.
        foreach (var field in this.GetSearchFieldDefinitions(localisation))
        {
            // Copies the id, label, operators and default value into the SDK's SearchField. The
            // enum value held by each definition is not part of the SearchField and stays only in
            // the definition list.
            search_type.Fields.Add(new SearchField(field.Id, field.DisplayName, field.Operators, field.DefaultValue));
        }

        // Always reports success with a one-element array. This method has no failure path of its
        // own.
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.SUCCESS, [search_type]));
    }

    /// <summary>
    /// Combines up to two filters with a logical AND. The stored filter expression from settings
    /// comes first, then the expression built from the user's query. For example, a stored filter
    /// plus a query for PostCode equal to 3000 becomes AND(stored filter, PostCode = 3000), so a
    /// record must satisfy both. When only one part exists, Reduce receives a one-element array.
    /// </summary>
    public ISearchElement<SupplierSearchFields> LoadSearchParams(ISettings settings, LocalisationHelper localisation, SearchQuery search_query)
    {
        // Collects the parts in order. When a stored filter is set, it is always first.
        var field_expressions = new List<ISearchElement<SupplierSearchFields>>();

        // Reads the raw text the user entered for the setting registered in
        // AddSettingsDefinitions.
        var filter_expression = settings[SearchSuppliers.FILTER_EXPRESSION].Value;
        // A null or empty value skips parsing entirely, so the stored filter is optional. A value
        // made only of whitespace is not caught by IsNullOrEmpty and goes on to the parser.
        if (!string.IsNullOrEmpty(filter_expression))
        {
            // Converts the parsed tree into an ISearchElement keyed by SupplierSearchFields, using
            // the supplier field mapper to resolve field names.
            var mapper = new SearchElementMapper<SupplierSearchFields>(new SupplierSearchElementFieldMapper());
            // A new parser and mapper are created on each call, so no parse state carries over
            // between searches.
            var parser = new Shared.Search.Parsing.SearchParser();
            // Parsing happens before the user's query is handled. If Parse throws on malformed
            // text, the exception leaves this method before the query is converted.
            var search_element = parser.Parse(filter_expression);
            // The mapped stored filter is added first, which makes it the leftmost operand of the
            // final AND.
            field_expressions.Add(mapper.Map(search_element));
        }

        // Field ids do not depend on localisation. The query is therefore resolved against the
        // same ids GetSearchTypesAsync advertised, even though only the labels vary with the
        // helper.
        var field_definitions = this.GetSearchFieldDefinitions(localisation);
        // The conversion uses the definition list, so a field the client sends must match one of
        // the ids defined in GetSearchFieldDefinitions.
        var search_expression = search_query.ToSearchExpression(field_definitions);
        // A null result means the query produced no expression. It is then left out rather than
        // added as an empty part.
        if (search_expression is not null)
        {
            // Added after the stored filter. With both present, the AND holds the stored filter
            // first and the query second.
            field_expressions.Add(search_expression);
        }

        // Folds the collected parts with AND. The spread copies the list into the array Reduce
        // takes. With both parts, a record must match the stored filter and the user's query
        // together.
        return SearchBuilder.Reduce(LogicalOperators.And, [.. field_expressions]);
    }

    /// <summary>
    /// Returns a new RequestOptions with its default values on every call. A change a caller makes
    /// to one search's options does not carry into the next search.
    /// </summary>
    public RequestOptions LoadRequestOptions(ISettings setting)
    {
        var request_options = new RequestOptions();
        return request_options;
    }

    /// <summary>
    /// Runs synchronously: it logs, then returns the collection from SearchSupplierListAsync
    /// without awaiting it. How and when that collection fetches its records is up to
    /// IApiCollection. The expression and options arrive with the types produced by
    /// LoadSearchParams and LoadRequestOptions.
    /// </summary>
    public IApiCollection<IChartAccountDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, ISearchElement<SupplierSearchFields> search_expression, RequestOptions request_options)
    {
        // Logged at information level once per search, before the client call. The message carries
        // no details of the filter.
        context.Logger.LogInformation("Searching suppliers list");
        // The expression and options are forwarded unchanged to the client's supplier list search.
        return client.SearchSupplierListAsync(search_expression, request_options, CancellationToken.None);
    }

    /// <summary>
    /// Builds one node per selected record, in the records' order. The id is the business register
    /// number, or an empty string when that is null, so several records without a number all get
    /// the id "". The name puts the number after "Supplier ", so a null number gives "Supplier "
    /// with a trailing space. Properties is null when the properties argument is null; otherwise it
    /// maps each property id to GetPropertyValue for that record. ToDictionary throws
    /// ArgumentException if two properties share an id.
    /// </summary>
    public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IChartAccountDetails> selected_items, IEnumerable<NodeProperty> properties)
    {
        var nodes = new SearchNodeList();
        // An empty selection yields an empty list, not null.
        foreach (var item in selected_items)
        {
            // ToDictionary enumerates the properties sequence once per record. A lazily built
            // sequence is therefore evaluated again for every node.
            var search_node = new SearchNode
            {
                Id = item.BusinessRegisterNumber ?? "",
                Name = $"Supplier {item.BusinessRegisterNumber}",
                Properties = properties?.ToDictionary(x => x.Id, x => SearchSuppliers.GetPropertyValue(item, x.Id))
            };

            nodes.Add(search_node);
        }

        return nodes;
    }

	/// <summary>
	/// Maps a property name from Properties to the matching value on the record. Matching is exact
	/// and case-sensitive, as in any C# string switch, so an unknown name, including one that
	/// differs only in case, yields null. Text members are returned as they are and may be null.
	/// StatementDay, TermsDays, the user numbers and the user date-times go through string
	/// interpolation. Interpolation uses the current culture and turns a null into an empty string,
	/// so these entries give "" rather than null. For example, a TermsDays of 30 gives "30".
	/// </summary>
	internal static string? GetPropertyValue(IChartAccountDetails chart_item, string property_name) =>
		property_name switch
		{
			Properties.ACCOUNT_NUMBER_INTERNAL => chart_item.AccountNumberInternal,
			Properties.ACCOUNT_TYPE => chart_item.AccountType,
			Properties.ADDRESS1 => chart_item.Address1,
			Properties.ADDRESS2 => chart_item.Address2,
			Properties.ADDRESS3 => chart_item.Address3,
			Properties.ADDRESS_CONCAT => chart_item.AddressConcat,
			Properties.BANK_ACCOUNT => chart_item.BankAccount,
			Properties.BANK_NAME => chart_item.BankName,
			Properties.BSB_CODE => chart_item.BsbCode,
			Properties.BUSINESS_REGISTER_NUMBER => chart_item.BusinessRegisterNumber,
			Properties.BUSINESS_REGISTER_NUMBER_2 => chart_item.BusinessRegisterNumber2,
			Properties.CERTIFICATE_NUMBER => chart_item.CertificateNumber,
			Properties.CHART_NAME => chart_item.ChartName,
			Properties.CHART_TYPE => chart_item.ChartType,
			Properties.CITY => chart_item.City,
			Properties.COUNTRY_CODE => chart_item.CountryCode,
			Properties.DEFAULT_ACCOUNT => chart_item.DefaultAccount,
			Properties.DEFAULT_LEDGER_CODE => chart_item.DefaultLedgerCode,
			Properties.DESCRIPTION => chart_item.Description,
			Properties.EFT_REFERENCE_CODE => chart_item.EftReferenceCode,
			Properties.EMAIL_ADDRESS => chart_item.EmailAddress,
			Properties.ENTRY_OPTION => chart_item.EntryOption,
			Properties.ENTRY_OPTION_CODE => chart_item.EntryOptionCode,
			Properties.PAY_ACCOUNT => chart_item.PayAccount,
			Properties.PAYMENT_METHOD_CODE => chart_item.PaymentMethodCode,
			Properties.POST_CODE => chart_item.PostCode,
			Properties.SELECTION_TYPE_1_CODE => chart_item.SelectionType1Code,
			Properties.SELECTION_TYPE_2_CODE => chart_item.SelectionType2Code,
			Properties.SELECTION_TYPE_3_CODE => chart_item.SelectionType3Code,
			Properties.SELECTION_TYPE_4_CODE => chart_item.SelectionType4Code,
			Properties.SELECTION_TYPE_5_CODE => chart_item.SelectionType5Code,
			Properties.SELECTION_TYPE_6_CODE => chart_item.SelectionType6Code,
			Properties.SELECTION_TYPE_7_CODE => chart_item.SelectionType7Code,
			Properties.SELECTION_TYPE_8_CODE => chart_item.SelectionType8Code,
			Properties.SELECTION_TYPE_9_CODE => chart_item.SelectionType9Code,
			Properties.SELECTION_TYPE_10_CODE => chart_item.SelectionType10Code,
			Properties.SELECTION_TYPE_11_CODE => chart_item.SelectionType11Code,
			Properties.SELECTION_TYPE_12_CODE => chart_item.SelectionType12Code,
			Properties.SELECTION_TYPE_13_CODE => chart_item.SelectionType13Code,
			Properties.SELECTION_TYPE_14_CODE => chart_item.SelectionType14Code,
			Properties.SELECTION_TYPE_15_CODE => chart_item.SelectionType15Code,
			Properties.SELECTION_TYPE_16_CODE => chart_item.SelectionType16Code,
			Properties.SELECTION_TYPE_17_CODE => chart_item.SelectionType17Code,
			Properties.SELECTION_TYPE_18_CODE => chart_item.SelectionType18Code,
			Properties.SELECTION_TYPE_19_CODE => chart_item.SelectionType19Code,
			Properties.SELECTION_TYPE_20_CODE => chart_item.SelectionType20Code,
			Properties.SELECTION_TYPE_21_CODE => chart_item.SelectionType21Code,
			Properties.SELECTION_TYPE_22_CODE => chart_item.SelectionType22Code,
			Properties.SELECTION_TYPE_23_CODE => chart_item.SelectionType23Code,
			Properties.SELECTION_TYPE_24_CODE => chart_item.SelectionType24Code,
			Properties.SELECTION_TYPE_25_CODE => chart_item.SelectionType25Code,
			Properties.SELECTION_TYPE_26_CODE => chart_item.SelectionType26Code,
			Properties.SELECTION_TYPE_27_CODE => chart_item.SelectionType27Code,
			Properties.SELECTION_TYPE_28_CODE => chart_item.SelectionType28Code,
			Properties.SELECTION_TYPE_29_CODE => chart_item.SelectionType29Code,
			Properties.SELECTION_TYPE_30_CODE => chart_item.SelectionType30Code,
			Properties.SELECTION_TYPE_31_CODE => chart_item.SelectionType31Code,
			Properties.SELECTION_TYPE_32_CODE => chart_item.SelectionType32Code,
			Properties.SELECTION_TYPE_33_CODE => chart_item.SelectionType33Code,
			Properties.SELECTION_TYPE_34_CODE => chart_item.SelectionType34Code,
			Properties.SELECTION_TYPE_35_CODE => chart_item.SelectionType35Code,
			Properties.SELECTION_TYPE_36_CODE => chart_item.SelectionType36Code,
			Properties.SELECTION_TYPE_37_CODE => chart_item.SelectionType37Code,
			Properties.SELECTION_TYPE_38_CODE => chart_item.SelectionType38Code,
			Properties.SELECTION_TYPE_39_CODE => chart_item.SelectionType39Code,
			Properties.SELECTION_TYPE_40_CODE => chart_item.SelectionType40Code,
			Properties.STATEMENT_DAY => $"{chart_item.StatementDay}",
			Properties.STATUS => chart_item.Status,
			Properties.TERMS_DAYS => $"{chart_item.TermsDays}",
			Properties.USER_FIELD1 => chart_item.UserField1,
			Properties.USER_NUMBER1 => $"{chart_item.UserNumber1}",
			Properties.USER_DATETIME1 => $"{chart_item.UserDateTime1}",
			Properties.USER_FIELD2 => chart_item.UserField2,
			Properties.USER_NUMBER2 => $"{chart_item.UserNumber2}",
			Properties.USER_DATETIME2 => $"{chart_item.UserDateTime2}",
			Properties.USER_FIELD3 => chart_item.UserField3,
			Properties.USER_NUMBER3 => $"{chart_item.UserNumber3}",
			Properties.USER_DATETIME3 => $"{chart_item.UserDateTime3}",
			Properties.USER_FIELD4 => chart_item.UserField4,
			Properties.USER_NUMBER4 => $"{chart_item.UserNumber4}",
			Properties.USER_DATETIME4 => $"{chart_item.UserDateTime4}",
			Properties.USER_FIELD5 => chart_item.UserField5,
			Properties.USER_NUMBER5 => $"{chart_item.UserNumber5}",
			Properties.USER_DATETIME5 => $"{chart_item.UserDateTime5}",
			Properties.USER_FIELD6 => chart_item.UserField6,
			Properties.USER_NUMBER6 => $"{chart_item.UserNumber6}",
			Properties.USER_DATETIME6 => $"{chart_item.UserDateTime6}",
			Properties.USER_FIELD7 => chart_item.UserField7,
			Properties.USER_NUMBER7 => $"{chart_item.UserNumber7}",
			Properties.USER_DATETIME7 => $"{chart_item.UserDateTime7}",
			Properties.USER_FIELD8 => chart_item.UserField8,
			Properties.USER_NUMBER8 => $"{chart_item.UserNumber8}",
			Properties.USER_DATETIME8 => $"{chart_item.UserDateTime8}",
			Properties.USER_FIELD9 => chart_item.UserField9,
			Properties.USER_NUMBER9 => $"{chart_item.UserNumber9}",
			Properties.USER_DATETIME9 => $"{chart_item.UserDateTime9}",
			Properties.USER_FIELD10 => chart_item.UserField10,
			Properties.USER_NUMBER10 => $"{chart_item.UserNumber10}",
			Properties.USER_DATETIME10 => $"{chart_item.UserDateTime10}",
			Properties.VAT_RATE_CODE_DEF => chart_item.VatRateCodeDef,
			_ => null
		};

    /// <summary>
    /// Builds the column definitions shown for search results. With no display fields, every name
    /// in Properties.ALL is used, in the set's enumeration order. Otherwise only requested names
    /// that appear in ALL are kept, in the caller's order, and unknown names are dropped without
    /// error. Duplicate requests are kept. If this list is then passed to MakeSearchNodes, a
    /// repeated id makes its ToDictionary throw.
    /// </summary>
    public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string>? display_fields, LocalisationHelper localisation)
    {
        // Receives one NodeProperty per kept name, in fields_to_show order, with duplicates
        // included.
        var properties = new List<NodeProperty>();

        // Holds the chosen names before they become NodeProperty objects. A name produces output
        // only if it also has a case in the switch below.
        var fields_to_show = new List<string>();

        // A null sequence and an empty one are treated the same way: both mean show every column.
        if (display_fields is null || !display_fields.Any())
        {
            // ALL holds every known name, so this branch yields one column per property.
            fields_to_show.AddRange(Properties.ALL);
        }
        else
        {
            // Membership uses the set's default string comparer, which is ordinal and
            // case-sensitive. A request for "city" is dropped, while "City" is kept.
            fields_to_show.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
        }

        // Each surviving name maps to one NodeProperty with a fixed label and value type. Names
        // are handled in the order fields_to_show holds them.
        foreach (var field_to_show in fields_to_show)
        {
            // There is no default branch, so a name in ALL without a case here is skipped
            // silently. Adding a property means adding a constant, listing it in ALL, adding a
            // case here and adding an arm in GetPropertyValue.
            switch (field_to_show)
            {
                // Most columns are typed String, matching GetPropertyValue, which returns text for
                // every property.
                case Properties.ACCOUNT_NUMBER_INTERNAL:
                    properties.Add(new(Properties.ACCOUNT_NUMBER_INTERNAL, "Account Number Internal", NodePropertyTypes.String));
                    break;
                case Properties.ACCOUNT_TYPE:
                    properties.Add(new(Properties.ACCOUNT_TYPE, "Account Type", NodePropertyTypes.String));
                    break;
                case Properties.ADDRESS1:
                    properties.Add(new(Properties.ADDRESS1, "Address 1", NodePropertyTypes.String));
                    break;
                case Properties.ADDRESS2:
                    properties.Add(new(Properties.ADDRESS2, "Address 2", NodePropertyTypes.String));
                    break;
                case Properties.ADDRESS3:
                    properties.Add(new(Properties.ADDRESS3, "Address 3", NodePropertyTypes.String));
                    break;
                case Properties.ADDRESS_CONCAT:
                    properties.Add(new(Properties.ADDRESS_CONCAT, "Address Concat", NodePropertyTypes.String));
                    break;
                case Properties.BANK_ACCOUNT:
                    properties.Add(new(Properties.BANK_ACCOUNT, "Bank Account", NodePropertyTypes.String));
                    break;
                case Properties.BANK_NAME:
                    properties.Add(new(Properties.BANK_NAME, "Bank Name", NodePropertyTypes.String));
                    break;
                case Properties.BSB_CODE:
                    properties.Add(new(Properties.BSB_CODE, "Bsb Code", NodePropertyTypes.String));
                    break;
                // Both business registration columns take their labels from the localisation
                // helper. These are the same labels used for the matching search fields in
                // GetSearchFieldDefinitions.
                case Properties.BUSINESS_REGISTER_NUMBER:
                    properties.Add(new(Properties.BUSINESS_REGISTER_NUMBER, localisation.BusinessRegistrationNumberDisplayName, NodePropertyTypes.String));
                    break;
                case Properties.BUSINESS_REGISTER_NUMBER_2:
                    properties.Add(new(Properties.BUSINESS_REGISTER_NUMBER_2, localisation.BusinessRegistrationNumber2DisplayName, NodePropertyTypes.String));
                    break;
                case Properties.CERTIFICATE_NUMBER:
                    properties.Add(new(Properties.CERTIFICATE_NUMBER, "Certificate Number", NodePropertyTypes.String));
                    break;
                case Properties.CHART_NAME:
                    properties.Add(new(Properties.CHART_NAME, "Chart Name", NodePropertyTypes.String));
                    break;
                case Properties.CHART_TYPE:
                    properties.Add(new(Properties.CHART_TYPE, "Chart Type", NodePropertyTypes.String));
                    break;
                case Properties.CITY:
                    properties.Add(new(Properties.CITY, "City", NodePropertyTypes.String));
                    break;
                case Properties.COUNTRY_CODE:
                    properties.Add(new(Properties.COUNTRY_CODE, "Country Code", NodePropertyTypes.String));
                    break;
                case Properties.DEFAULT_ACCOUNT:
                    properties.Add(new(Properties.DEFAULT_ACCOUNT, "Default Account", NodePropertyTypes.String));
                    break;
                case Properties.DEFAULT_LEDGER_CODE:
                    properties.Add(new(Properties.DEFAULT_LEDGER_CODE, "Default Ledger Code", NodePropertyTypes.String));
                    break;
                case Properties.DESCRIPTION:
                    properties.Add(new(Properties.DESCRIPTION, "Description", NodePropertyTypes.String));
                    break;
                case Properties.EFT_REFERENCE_CODE:
                    properties.Add(new(Properties.EFT_REFERENCE_CODE, "EFT Reference Code", NodePropertyTypes.String));
                    break;
                case Properties.EMAIL_ADDRESS:
                    properties.Add(new(Properties.EMAIL_ADDRESS, "Email Address", NodePropertyTypes.String));
                    break;
                case Properties.ENTRY_OPTION:
                    properties.Add(new(Properties.ENTRY_OPTION, "Entry Option", NodePropertyTypes.String));
                    break;
                case Properties.ENTRY_OPTION_CODE:
                    properties.Add(new(Properties.ENTRY_OPTION_CODE, "Entry Option Code", NodePropertyTypes.String));
                    break;
				// Pay account and payment method code sit here in the switch, but last in ALL.
				// Case order has no effect, because output order follows fields_to_show.
				case Properties.PAY_ACCOUNT:
					properties.Add(new(Properties.PAY_ACCOUNT, "Pay Account", NodePropertyTypes.String));
					break;
				case Properties.PAYMENT_METHOD_CODE:
					properties.Add(new(Properties.PAYMENT_METHOD_CODE, "Payment Method Code", NodePropertyTypes.String));
					break;
				case Properties.POST_CODE:
                    properties.Add(new(Properties.POST_CODE, "Post Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_1_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_1_CODE, "Selection Type 1 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_2_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_2_CODE, "Selection Type 2 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_3_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_3_CODE, "Selection Type 3 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_4_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_4_CODE, "Selection Type 4 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_5_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_5_CODE, "Selection Type 5 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_6_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_6_CODE, "Selection Type 6 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_7_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_7_CODE, "Selection Type 7 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_8_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_8_CODE, "Selection Type 8 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_9_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_9_CODE, "Selection Type 9 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_10_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_10_CODE, "Selection Type 10 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_11_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_11_CODE, "Selection Type 11 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_12_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_12_CODE, "Selection Type 12 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_13_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_13_CODE, "Selection Type 13 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_14_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_14_CODE, "Selection Type 14 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_15_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_15_CODE, "Selection Type 15 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_16_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_16_CODE, "Selection Type 16 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_17_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_17_CODE, "Selection Type 17 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_18_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_18_CODE, "Selection Type 18 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_19_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_19_CODE, "Selection Type 19 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_20_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_20_CODE, "Selection Type 20 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_21_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_21_CODE, "Selection Type 21 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_22_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_22_CODE, "Selection Type 22 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_23_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_23_CODE, "Selection Type 23 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_24_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_24_CODE, "Selection Type 24 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_25_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_25_CODE, "Selection Type 25 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_26_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_26_CODE, "Selection Type 26 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_27_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_27_CODE, "Selection Type 27 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_28_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_28_CODE, "Selection Type 28 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_29_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_29_CODE, "Selection Type 29 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_30_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_30_CODE, "Selection Type 30 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_31_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_31_CODE, "Selection Type 31 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_32_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_32_CODE, "Selection Type 32 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_33_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_33_CODE, "Selection Type 33 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_34_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_34_CODE, "Selection Type 34 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_35_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_35_CODE, "Selection Type 35 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_36_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_36_CODE, "Selection Type 36 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_37_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_37_CODE, "Selection Type 37 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_38_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_38_CODE, "Selection Type 38 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_39_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_39_CODE, "Selection Type 39 Code", NodePropertyTypes.String));
                    break;
                case Properties.SELECTION_TYPE_40_CODE:
                    properties.Add(new(Properties.SELECTION_TYPE_40_CODE, "Selection Type 40 Code", NodePropertyTypes.String));
                    break;
                // Statement day, terms days and the user numbers are typed Int32. Their values
                // still arrive from GetPropertyValue as text, such as "30", or "" when the
                // record's value is null.
                case Properties.STATEMENT_DAY:
                    properties.Add(new(Properties.STATEMENT_DAY, "Statement Day", NodePropertyTypes.Int32));
                    break;
                case Properties.STATUS:
                    properties.Add(new(Properties.STATUS, "Status", NodePropertyTypes.String));
                    break;
                case Properties.TERMS_DAYS:
                    properties.Add(new(Properties.TERMS_DAYS, "Terms Days", NodePropertyTypes.Int32));
                    break;
                // User fields come in groups of field, number and date-time for each index from 1
                // to 10. Only the number and date-time in each group carry non-string types.
                case Properties.USER_FIELD1:
                    properties.Add(new(Properties.USER_FIELD1, "User Field 1", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER1:
                    properties.Add(new(Properties.USER_NUMBER1, "User Number 1", NodePropertyTypes.Int32));
                    break;
                // User date-times are typed DateTime. GetPropertyValue formats them with the
                // current culture, so their text form depends on the culture of the running
                // thread.
                case Properties.USER_DATETIME1:
                    properties.Add(new(Properties.USER_DATETIME1, "User DateTime 1", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD2:
                    properties.Add(new(Properties.USER_FIELD2, "User Field 2", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER2:
                    properties.Add(new(Properties.USER_NUMBER2, "User Number 2", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME2:
                    properties.Add(new(Properties.USER_DATETIME2, "User DateTime 2", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD3:
                    properties.Add(new(Properties.USER_FIELD3, "User Field 3", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER3:
                    properties.Add(new(Properties.USER_NUMBER3, "User Number 3", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME3:
                    properties.Add(new(Properties.USER_DATETIME3, "User DateTime 3", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD4:
                    properties.Add(new(Properties.USER_FIELD4, "User Field 4", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER4:
                    properties.Add(new(Properties.USER_NUMBER4, "User Number 4", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME4:
                    properties.Add(new(Properties.USER_DATETIME4, "User DateTime 4", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD5:
                    properties.Add(new(Properties.USER_FIELD5, "User Field 5", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER5:
                    properties.Add(new(Properties.USER_NUMBER5, "User Number 5", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME5:
                    properties.Add(new(Properties.USER_DATETIME5, "User DateTime 5", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD6:
                    properties.Add(new(Properties.USER_FIELD6, "User Field 6", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER6:
                    properties.Add(new(Properties.USER_NUMBER6, "User Number 6", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME6:
                    properties.Add(new(Properties.USER_DATETIME6, "User DateTime 6", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD7:
                    properties.Add(new(Properties.USER_FIELD7, "User Field 7", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER7:
                    properties.Add(new(Properties.USER_NUMBER7, "User Number 7", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME7:
                    properties.Add(new(Properties.USER_DATETIME7, "User DateTime 7", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD8:
                    properties.Add(new(Properties.USER_FIELD8, "User Field 8", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER8:
                    properties.Add(new(Properties.USER_NUMBER8, "User Number 8", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME8:
                    properties.Add(new(Properties.USER_DATETIME8, "User DateTime 8", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD9:
                    properties.Add(new(Properties.USER_FIELD9, "User Field 9", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER9:
                    properties.Add(new(Properties.USER_NUMBER9, "User Number 9", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME9:
                    properties.Add(new(Properties.USER_DATETIME9, "User DateTime 9", NodePropertyTypes.DateTime));
                    break;
                case Properties.USER_FIELD10:
                    properties.Add(new(Properties.USER_FIELD10, "User Field 10", NodePropertyTypes.String));
                    break;
                case Properties.USER_NUMBER10:
                    properties.Add(new(Properties.USER_NUMBER10, "User Number 10", NodePropertyTypes.Int32));
                    break;
                case Properties.USER_DATETIME10:
                    properties.Add(new(Properties.USER_DATETIME10, "User DateTime 10", NodePropertyTypes.DateTime));
                    break;
                // This case, like every other, runs only when its name passed the ALL filter
                // above.
                case Properties.VAT_RATE_CODE_DEF:
                    properties.Add(new(Properties.VAT_RATE_CODE_DEF, "VAT Rate Code Def", NodePropertyTypes.String));
                    break;
            }
        }

        // The result is empty when every requested name was unknown. An empty request never gives
        // an empty result, because it falls back to ALL.
        return properties;
    }

    /// <summary>
    /// Name table shared by the column builder and the value lookup. Most constants are taken with
    /// nameof from an IChartAccountDetails member, so they equal the record's property names and
    /// follow renames of those members at compile time.
    /// </summary>
    private class Properties
    {
        /// <summary>
        /// Being const strings, these names can serve as case labels both in GetPropertyValue and
        /// in MakeSearchNodeProperties.
        /// </summary>
        public const string ACCOUNT_NUMBER_INTERNAL = nameof(IChartAccountDetails.AccountNumberInternal);
        public const string ACCOUNT_TYPE = nameof(IChartAccountDetails.AccountType);
        public const string ADDRESS1 = nameof(IChartAccountDetails.Address1);
        public const string ADDRESS2 = nameof(IChartAccountDetails.Address2);
        public const string ADDRESS3 = nameof(IChartAccountDetails.Address3);
        public const string ADDRESS_CONCAT = nameof(IChartAccountDetails.AddressConcat);
        public const string BANK_ACCOUNT = nameof(IChartAccountDetails.BankAccount);
        public const string BANK_NAME = nameof(IChartAccountDetails.BankName);
        public const string BSB_CODE = nameof(IChartAccountDetails.BsbCode);
        public const string BUSINESS_REGISTER_NUMBER = nameof(IChartAccountDetails.BusinessRegisterNumber);
        public const string BUSINESS_REGISTER_NUMBER_2 = nameof(IChartAccountDetails.BusinessRegisterNumber2);
        public const string CERTIFICATE_NUMBER = nameof(IChartAccountDetails.CertificateNumber);
        public const string CHART_NAME = nameof(IChartAccountDetails.ChartName);
        public const string CHART_TYPE = nameof(IChartAccountDetails.ChartType);
        public const string CITY = nameof(IChartAccountDetails.City);
        public const string COUNTRY_CODE = nameof(IChartAccountDetails.CountryCode);
        public const string DEFAULT_ACCOUNT = nameof(IChartAccountDetails.DefaultAccount);
        public const string DEFAULT_LEDGER_CODE = nameof(IChartAccountDetails.DefaultLedgerCode);
        public const string DESCRIPTION = nameof(IChartAccountDetails.Description);
        public const string EMAIL_ADDRESS = nameof(IChartAccountDetails.EmailAddress);
        public const string ENTRY_OPTION = nameof(IChartAccountDetails.EntryOption);
        public const string ENTRY_OPTION_CODE = nameof(IChartAccountDetails.EntryOptionCode);
        public const string POST_CODE = nameof(IChartAccountDetails.PostCode);
        public const string SELECTION_TYPE_1_CODE = nameof(IChartAccountDetails.SelectionType1Code);
        public const string SELECTION_TYPE_2_CODE = nameof(IChartAccountDetails.SelectionType2Code);
        public const string SELECTION_TYPE_3_CODE = nameof(IChartAccountDetails.SelectionType3Code);
        public const string SELECTION_TYPE_4_CODE = nameof(IChartAccountDetails.SelectionType4Code);
        public const string SELECTION_TYPE_5_CODE = nameof(IChartAccountDetails.SelectionType5Code);
        public const string SELECTION_TYPE_6_CODE = nameof(IChartAccountDetails.SelectionType6Code);
        public const string SELECTION_TYPE_7_CODE = nameof(IChartAccountDetails.SelectionType7Code);
        public const string SELECTION_TYPE_8_CODE = nameof(IChartAccountDetails.SelectionType8Code);
        public const string SELECTION_TYPE_9_CODE = nameof(IChartAccountDetails.SelectionType9Code);
        public const string SELECTION_TYPE_10_CODE = nameof(IChartAccountDetails.SelectionType10Code);
        public const string SELECTION_TYPE_11_CODE = nameof(IChartAccountDetails.SelectionType11Code);
        public const string SELECTION_TYPE_12_CODE = nameof(IChartAccountDetails.SelectionType12Code);
        public const string SELECTION_TYPE_13_CODE = nameof(IChartAccountDetails.SelectionType13Code);
        public const string SELECTION_TYPE_14_CODE = nameof(IChartAccountDetails.SelectionType14Code);
        public const string SELECTION_TYPE_15_CODE = nameof(IChartAccountDetails.SelectionType15Code);
        public const string SELECTION_TYPE_16_CODE = nameof(IChartAccountDetails.SelectionType16Code);
        public const string SELECTION_TYPE_17_CODE = nameof(IChartAccountDetails.SelectionType17Code);
        public const string SELECTION_TYPE_18_CODE = nameof(IChartAccountDetails.SelectionType18Code);
        public const string SELECTION_TYPE_19_CODE = nameof(IChartAccountDetails.SelectionType19Code);
        public const string SELECTION_TYPE_20_CODE = nameof(IChartAccountDetails.SelectionType20Code);
        public const string SELECTION_TYPE_21_CODE = nameof(IChartAccountDetails.SelectionType21Code);
        public const string SELECTION_TYPE_22_CODE = nameof(IChartAccountDetails.SelectionType22Code);
        public const string SELECTION_TYPE_23_CODE = nameof(IChartAccountDetails.SelectionType23Code);
        public const string SELECTION_TYPE_24_CODE = nameof(IChartAccountDetails.SelectionType24Code);
        public const string SELECTION_TYPE_25_CODE = nameof(IChartAccountDetails.SelectionType25Code);
        public const string SELECTION_TYPE_26_CODE = nameof(IChartAccountDetails.SelectionType26Code);
        public const string SELECTION_TYPE_27_CODE = nameof(IChartAccountDetails.SelectionType27Code);
        public const string SELECTION_TYPE_28_CODE = nameof(IChartAccountDetails.SelectionType28Code);
        public const string SELECTION_TYPE_29_CODE = nameof(IChartAccountDetails.SelectionType29Code);
        public const string SELECTION_TYPE_30_CODE = nameof(IChartAccountDetails.SelectionType30Code);
        public const string SELECTION_TYPE_31_CODE = nameof(IChartAccountDetails.SelectionType31Code);
        public const string SELECTION_TYPE_32_CODE = nameof(IChartAccountDetails.SelectionType32Code);
        public const string SELECTION_TYPE_33_CODE = nameof(IChartAccountDetails.SelectionType33Code);
        public const string SELECTION_TYPE_34_CODE = nameof(IChartAccountDetails.SelectionType34Code);
        public const string SELECTION_TYPE_35_CODE = nameof(IChartAccountDetails.SelectionType35Code);
        public const string SELECTION_TYPE_36_CODE = nameof(IChartAccountDetails.SelectionType36Code);
        public const string SELECTION_TYPE_37_CODE = nameof(IChartAccountDetails.SelectionType37Code);
        public const string SELECTION_TYPE_38_CODE = nameof(IChartAccountDetails.SelectionType38Code);
        public const string SELECTION_TYPE_39_CODE = nameof(IChartAccountDetails.SelectionType39Code);
        public const string SELECTION_TYPE_40_CODE = nameof(IChartAccountDetails.SelectionType40Code);
        /// <summary>
        /// StatementDay, TermsDays and the UserNumber and UserDateTime names are the ones
        /// GetPropertyValue formats through interpolation rather than returning directly.
        /// </summary>
        public const string STATEMENT_DAY = nameof(IChartAccountDetails.StatementDay);
        public const string STATUS = nameof(IChartAccountDetails.Status);
        public const string TERMS_DAYS = nameof(IChartAccountDetails.TermsDays);
        public const string USER_FIELD1 = nameof(IChartAccountDetails.UserField1);
        public const string USER_NUMBER1 = nameof(IChartAccountDetails.UserNumber1);
        public const string USER_DATETIME1 = nameof(IChartAccountDetails.UserDateTime1);
        public const string USER_FIELD2 = nameof(IChartAccountDetails.UserField2);
        public const string USER_NUMBER2 = nameof(IChartAccountDetails.UserNumber2);
        public const string USER_DATETIME2 = nameof(IChartAccountDetails.UserDateTime2);
        public const string USER_FIELD3 = nameof(IChartAccountDetails.UserField3);
        public const string USER_NUMBER3 = nameof(IChartAccountDetails.UserNumber3);
        public const string USER_DATETIME3 = nameof(IChartAccountDetails.UserDateTime3);
        public const string USER_FIELD4 = nameof(IChartAccountDetails.UserField4);
        public const string USER_NUMBER4 = nameof(IChartAccountDetails.UserNumber4);
        public const string USER_DATETIME4 = nameof(IChartAccountDetails.UserDateTime4);
        public const string USER_FIELD5 = nameof(IChartAccountDetails.UserField5);
        public const string USER_NUMBER5 = nameof(IChartAccountDetails.UserNumber5);
        public const string USER_DATETIME5 = nameof(IChartAccountDetails.UserDateTime5);
        public const string USER_FIELD6 = nameof(IChartAccountDetails.UserField6);
        public const string USER_NUMBER6 = nameof(IChartAccountDetails.UserNumber6);
        public const string USER_DATETIME6 = nameof(IChartAccountDetails.UserDateTime6);
        public const string USER_FIELD7 = nameof(IChartAccountDetails.UserField7);
        public const string USER_NUMBER7 = nameof(IChartAccountDetails.UserNumber7);
        public const string USER_DATETIME7 = nameof(IChartAccountDetails.UserDateTime7);
        public const string USER_FIELD8 = nameof(IChartAccountDetails.UserField8);
        public const string USER_NUMBER8 = nameof(IChartAccountDetails.UserNumber8);
        public const string USER_DATETIME8 = nameof(IChartAccountDetails.UserDateTime8);
        public const string USER_FIELD9 = nameof(IChartAccountDetails.UserField9);
        public const string USER_NUMBER9 = nameof(IChartAccountDetails.UserNumber9);
        public const string USER_DATETIME9 = nameof(IChartAccountDetails.UserDateTime9);
        public const string USER_FIELD10 = nameof(IChartAccountDetails.UserField10);
        public const string USER_NUMBER10 = nameof(IChartAccountDetails.UserNumber10);
        public const string USER_DATETIME10 = nameof(IChartAccountDetails.UserDateTime10);
        public const string VAT_RATE_CODE_DEF = nameof(IChartAccountDetails.VatRateCodeDef);

		/// <summary>
		/// This name and PAYMENT_METHOD_CODE are written as literals rather than with nameof. The
		/// compiler does not tie them to the record's EftReferenceCode and PaymentMethodCode
		/// members, so they must be kept equal to those member names by hand.
		/// </summary>
		public const string EFT_REFERENCE_CODE = "EftReferenceCode";
		/// <summary>
		/// Unlike the literal on each side of it, this name is taken with nameof and follows
		/// renames of PayAccount.
		/// </summary>
		public const string PAY_ACCOUNT = nameof(IChartAccountDetails.PayAccount);
		public const string PAYMENT_METHOD_CODE = "PaymentMethodCode";

		/// <summary>
		/// Holds every known property name. It gates which requested display fields are accepted
		/// and supplies the full column list when none are requested. As a HashSet, it ignores
		/// duplicate entries, and its enumeration order is not promised to follow the order written
		/// here. A name must be in this set and have a case in MakeSearchNodeProperties to appear
		/// as a column.
		/// </summary>
		public static readonly HashSet<string> ALL =
        [
            ACCOUNT_NUMBER_INTERNAL,
            ACCOUNT_TYPE,
            ADDRESS1,
            ADDRESS2,
            ADDRESS3,
            ADDRESS_CONCAT,
            BANK_ACCOUNT,
            BANK_NAME,
            BSB_CODE,
            BUSINESS_REGISTER_NUMBER,
            BUSINESS_REGISTER_NUMBER_2,
            CERTIFICATE_NUMBER,
            CHART_NAME,
            CHART_TYPE,
            CITY,
            COUNTRY_CODE,
            DEFAULT_ACCOUNT,
            DEFAULT_LEDGER_CODE,
            DESCRIPTION,
            ENTRY_OPTION,
            ENTRY_OPTION_CODE,
            EFT_REFERENCE_CODE,
            EMAIL_ADDRESS,
            POST_CODE,
            SELECTION_TYPE_1_CODE,
            SELECTION_TYPE_2_CODE,
            SELECTION_TYPE_3_CODE,
            SELECTION_TYPE_4_CODE,
            SELECTION_TYPE_5_CODE,
            SELECTION_TYPE_6_CODE,
            SELECTION_TYPE_7_CODE,
            SELECTION_TYPE_8_CODE,
            SELECTION_TYPE_9_CODE,
            SELECTION_TYPE_10_CODE,
            SELECTION_TYPE_11_CODE,
            SELECTION_TYPE_12_CODE,
            SELECTION_TYPE_13_CODE,
            SELECTION_TYPE_14_CODE,
            SELECTION_TYPE_15_CODE,
            SELECTION_TYPE_16_CODE,
            SELECTION_TYPE_17_CODE,
            SELECTION_TYPE_18_CODE,
            SELECTION_TYPE_19_CODE,
            SELECTION_TYPE_20_CODE,
            SELECTION_TYPE_21_CODE,
            SELECTION_TYPE_22_CODE,
            SELECTION_TYPE_23_CODE,
            SELECTION_TYPE_24_CODE,
            SELECTION_TYPE_25_CODE,
            SELECTION_TYPE_26_CODE,
            SELECTION_TYPE_27_CODE,
            SELECTION_TYPE_28_CODE,
            SELECTION_TYPE_29_CODE,
            SELECTION_TYPE_30_CODE,
            SELECTION_TYPE_31_CODE,
            SELECTION_TYPE_32_CODE,
            SELECTION_TYPE_33_CODE,
            SELECTION_TYPE_34_CODE,
            SELECTION_TYPE_35_CODE,
            SELECTION_TYPE_36_CODE,
            SELECTION_TYPE_37_CODE,
            SELECTION_TYPE_38_CODE,
            SELECTION_TYPE_39_CODE,
            SELECTION_TYPE_40_CODE,
            STATEMENT_DAY,
            STATUS,
            TERMS_DAYS,
            USER_FIELD1,
            USER_NUMBER1,
            USER_DATETIME1,
            USER_FIELD2,
            USER_NUMBER2,
            USER_DATETIME2,
            USER_FIELD3,
            USER_NUMBER3,
            USER_DATETIME3,
            USER_FIELD4,
            USER_NUMBER4,
            USER_DATETIME4,
            USER_FIELD5,
            USER_NUMBER5,
            USER_DATETIME5,
            USER_FIELD6,
            USER_NUMBER6,
            USER_DATETIME6,
            USER_FIELD7,
            USER_NUMBER7,
            USER_DATETIME7,
            USER_FIELD8,
            USER_NUMBER8,
            USER_DATETIME8,
            USER_FIELD9,
            USER_NUMBER9,
            USER_DATETIME9,
            USER_FIELD10,
            USER_NUMBER10,
            USER_DATETIME10,
            VAT_RATE_CODE_DEF,
            PAY_ACCOUNT,
            PAYMENT_METHOD_CODE
        ];
    }
}
