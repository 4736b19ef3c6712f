/*
 * Implements the purchase invoice search. GetSearchTypesAsync publishes a "PurchaseInvoices"
 * search type from seven equality-only field definitions, LoadSearchParams converts the incoming
 * query against the same definitions, and ExecuteSearchAsync passes the resulting expression to
 * the financials client. No settings are registered, and LoadRequestOptions returns options with
 * nothing set. Results become nodes keyed by each invoice's unique number. Which properties a node
 * carries depends on the NodeProperty list given to MakeSearchNodes, with values from
 * ConvertPropertyValue; MakeSearchNodeProperties builds such a list, so a new key must go into
 * ALL, its switch and ConvertPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Core;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using FilterOperators = PriraTor.Connectors.Sdk.Service.Actions.Search.FilterOperators;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    /// <summary>
    /// Holds no mutable state; the field definitions are fixed when an instance is created.
    /// </summary>
    internal class SearchPurchaseInvoices : ISearchHandler<PurchaseInvoiceSearchFields, IPurchaseInvoiceDetails>
    {
        /// <summary>
        /// Adds no setting, in line with LoadRequestOptions, which reads none.
        /// </summary>
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(
            IContext context,
            LocalisationHelper localisation,
            CancellationToken cancellation_token)
        {
            // Create the search type
            var search_field = new SearchType("PurchaseInvoices", "Purchase Invoices");

            // Add search fields
            foreach (var field_definition in _searchFieldDefinitions)
            {
                // Form fields follow the order of _searchFieldDefinitions, including the preset
                // defaults for the register and the ledger name.
                search_field.Fields.Add(new SearchField(field_definition.Id, field_definition.DisplayName,
                    field_definition.Operators, field_definition.DefaultValue));
            }

            // Returns an already completed task holding one search type with a Success status;
            // nothing is awaited.
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success,
                new[] { search_field }));
        }

        /// <summary>
        /// Uses the same definitions as GetSearchTypesAsync, so the fields used for conversion
        /// match those shown on the form.
        /// </summary>
        public ISearchElement<PurchaseInvoiceSearchFields> LoadSearchParams(
            ISettings settings,
            LocalisationHelper localisation,
            SearchQuery search_query
        ) => SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);

        public RequestOptions LoadRequestOptions(ISettings setting)
        {
            // No endpoint suffix or other option is set, unlike the goods receipt search, which
            // reads a suffix from settings.
            var request_options = new RequestOptions
            {
            };

            return request_options;
        }

        public IApiCollection<IPurchaseInvoiceDetails> ExecuteSearchAsync(IContext context,
            IFinancialsClient client,
            ISearchElement<PurchaseInvoiceSearchFields> search_expression,
            RequestOptions request_options)
        {
            context.Logger.LogInformation("Searching purchase invoices list");

            // The client's collection is returned as is, without being awaited or enumerated here.
            return client.SearchPurchaseInvoiceListAsync(search_expression, request_options);
        }

        public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IPurchaseInvoiceDetails> selected_items,
            IEnumerable<NodeProperty> properties)
        {
            // One node per invoice, in the order the items arrive.
            var search_node_list = new SearchNodeList();

            foreach (var item in selected_items)
            {
                // Unique number 42 gives Id "42" and Name "Purchase Invoice 42". Properties gets
                // one entry per supplied NodeProperty, valued by ConvertPropertyValue, so an Id it
                // does not know maps to null. A null properties list leaves Properties null, and
                // two NodeProperty entries with the same Id make ToDictionary throw
                // ArgumentException.
                var search_node = new SearchNode
                {
                    Id = $"{item.UniqueNumber}",
                    Name = $"Purchase Invoice {item.UniqueNumber}",
                    Properties = properties?.ToDictionary(x => x.Id, x => ConvertPropertyValue(item, x.Id))
                };

                search_node_list.Add(search_node);
            }

            return search_node_list;
        }

        /// <summary>
        /// Keys shared by MakeSearchNodeProperties and ConvertPropertyValue. They are plain
        /// literals, not nameof the search field enum, so node property keys and search field Ids
        /// are separate name sets.
        /// </summary>
        private static class Properties
        {
            public const string AMOUNT = "Amount";
            public const string CANCEL = "Cancel";
            public const string COMMENT = "Comment";
            public const string CURRENCY_CODE = "CurrencyCode";
            public const string DOCUMENT_DATE = "DocumentDate";
            public const string DOCUMENT_REFERENCE = "DocumentReference";
            public const string DOCUMENT_REFERENCE_NUMBER = "DocumentReferenceNumber";
            public const string DOCUMENT_REGISTER_NAME = "DocumentRegisterName";
            public const string DOCUMENT_STATUS = "DocumentStatus";
            public const string FOREIGN_AMOUNT = "ForeignAmount";
            public const string POSTING_DATE = "PostingDate";
            public const string POSTING_TIME = "PostingTime";
            public const string UNIQUE_NUMBER = "UniqueNumber";
            public const string UNITS = "Units";

            /// <summary>
            /// Whitelist that MakeSearchNodeProperties uses to filter requested display fields.
            /// </summary>
            public static readonly HashSet<string> ALL = new HashSet<string>
            {
                AMOUNT,
                CANCEL,
                COMMENT,
                CURRENCY_CODE,
                DOCUMENT_DATE,
                DOCUMENT_REFERENCE,
                DOCUMENT_REFERENCE_NUMBER,
                DOCUMENT_REGISTER_NAME,
                DOCUMENT_STATUS,
                FOREIGN_AMOUNT,
                POSTING_DATE,
                POSTING_TIME,
                UNIQUE_NUMBER,
                UNITS,
            };
        }

        public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields,
            LocalisationHelper localisation)
        {
            var node_properties = new List<NodeProperty>();
            var display_properties_list = new List<string>();

            // A null or empty list means every property. Otherwise unknown names are dropped
            // case-sensitively and the caller's order is kept. A repeated name stays repeated, and
            // such a list passed to MakeSearchNodes makes its ToDictionary throw.
            if (display_fields == null || !display_fields.Any())
            {
                display_properties_list.AddRange(Properties.ALL);
            }
            else
            {
                display_properties_list.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
            }

            foreach (var item in display_properties_list)
            {
                // Each name in ALL has a case, so each kept name yields one NodeProperty; all of
                // them are typed String, including amounts, units and posting time, because
                // ConvertPropertyValue always returns text.
                switch (item)
                {
                    case Properties.AMOUNT:
                        node_properties.Add(new NodeProperty(Properties.AMOUNT, "Amount",
                            NodePropertyTypes.String));
                        break;
                    case Properties.CANCEL:
                        node_properties.Add(new NodeProperty(Properties.CANCEL, "Cancel",
                            NodePropertyTypes.String));
                        break;
                    case Properties.COMMENT:
                        node_properties.Add(new NodeProperty(Properties.COMMENT, "Comment",
                            NodePropertyTypes.String));
                        break;
                    case Properties.CURRENCY_CODE:
                        node_properties.Add(new NodeProperty(Properties.CURRENCY_CODE, "Currency Code",
                            NodePropertyTypes.String));
                        break;
                    case Properties.DOCUMENT_DATE:
                        node_properties.Add(new NodeProperty(Properties.DOCUMENT_DATE, "Document Date",
                            NodePropertyTypes.String));
                        break;
                    case Properties.DOCUMENT_REFERENCE:
                        node_properties.Add(new NodeProperty(Properties.DOCUMENT_REFERENCE, "Document Reference",
                            NodePropertyTypes.String));
                        break;
                    case Properties.DOCUMENT_REFERENCE_NUMBER:
                        node_properties.Add(new NodeProperty(Properties.DOCUMENT_REFERENCE_NUMBER,
                            "Document ReferenceNumber", NodePropertyTypes.String));
                        break;
                    case Properties.DOCUMENT_REGISTER_NAME:
                        node_properties.Add(new NodeProperty(Properties.DOCUMENT_REGISTER_NAME,
                            "Document RegisterName", NodePropertyTypes.String));
                        break;
                    case Properties.DOCUMENT_STATUS:
                        node_properties.Add(new NodeProperty(Properties.DOCUMENT_STATUS, "Document Status",
                            NodePropertyTypes.String));
                        break;
                    case Properties.FOREIGN_AMOUNT:
                        node_properties.Add(new NodeProperty(Properties.FOREIGN_AMOUNT, "Foreign Amount",
                            NodePropertyTypes.String));
                        break;
                    case Properties.POSTING_DATE:
                        node_properties.Add(new NodeProperty(Properties.POSTING_DATE, "Posting Date",
                            NodePropertyTypes.String));
                        break;
                    case Properties.POSTING_TIME:
                        node_properties.Add(new NodeProperty(Properties.POSTING_TIME, "Posting Time",
                            NodePropertyTypes.String));
                        break;
                    case Properties.UNIQUE_NUMBER:
                        node_properties.Add(new NodeProperty(Properties.UNIQUE_NUMBER, "Unique Number",
                            NodePropertyTypes.String));
                        break;
                    case Properties.UNITS:
                        node_properties.Add(new NodeProperty(Properties.UNITS, "Units", NodePropertyTypes.String));
                        break;
                }
            }

            return node_properties;
        }
        
        /// <summary>
        /// Maps one property key to its text for a single invoice. Members returned directly may be
        /// null. Members wrapped in interpolation use the current culture when numeric, so an
        /// amount of 12.5 can read "12,5" under a comma-decimal culture. Any key outside the list
        /// yields null instead of throwing.
        /// </summary>
        internal static string? ConvertPropertyValue(IPurchaseInvoiceDetails chart_item, string property_name) =>
            property_name switch
            {
                Properties.AMOUNT => $"{chart_item.Amount}",
                Properties.CANCEL => chart_item.Cancel,
                Properties.COMMENT => chart_item.Comment,
                Properties.CURRENCY_CODE => chart_item.CurrencyCode,
                Properties.DOCUMENT_DATE => chart_item.DocumentDate,
                Properties.DOCUMENT_REFERENCE => chart_item.DocumentReference,
                Properties.DOCUMENT_REFERENCE_NUMBER => chart_item.DocumentReferenceNumber,
                Properties.DOCUMENT_REGISTER_NAME => chart_item.DocumentRegisterName,
                Properties.DOCUMENT_STATUS => chart_item.DocumentStatus,
                Properties.FOREIGN_AMOUNT => $"{chart_item.ForeignAmount}",
                Properties.POSTING_DATE => chart_item.PostingDate,
                Properties.POSTING_TIME => $"{chart_item.PostingTime}",
                Properties.UNIQUE_NUMBER => $"{chart_item.UniqueNumber}",
                Properties.UNITS => $"{chart_item.Units}",
                _ => null
            };


        /// <summary>
        /// Seven equality-only fields, of which DocumentRegister and SupplierLedgerName start with
        /// fixed preset values and the rest are empty. Only DocumentReference, DocumentStatus and
        /// DocumentDate share a name with a node property key; the supplier fields and
        /// InvoiceAmount can be searched on but have no matching node property.
        /// </summary>
        private readonly IReadOnlyList<SearchFieldDefinition<PurchaseInvoiceSearchFields>> _searchFieldDefinitions = new SearchFieldDefinition<PurchaseInvoiceSearchFields>[]
        {
            new(nameof(PurchaseInvoiceSearchFields.DocumentReference), "Document Reference", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.DocumentReference, string.Empty),
            new(nameof(PurchaseInvoiceSearchFields.DocumentRegister), "Document Register", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.DocumentRegister, "APINV"),
            new(nameof(PurchaseInvoiceSearchFields.SupplierAccountNumber), "Supplier Account Number", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.SupplierAccountNumber, string.Empty),
            new(nameof(PurchaseInvoiceSearchFields.SupplierLedgerName), "Supplier Ledger Name", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.SupplierLedgerName, "CAUAP"),
            new(nameof(PurchaseInvoiceSearchFields.InvoiceAmount), "Invoice Amount", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.InvoiceAmount, string.Empty),
            new(nameof(PurchaseInvoiceSearchFields.DocumentStatus), "Document Status", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.DocumentStatus, string.Empty),
            new(nameof(PurchaseInvoiceSearchFields.DocumentDate), "Document Date", SearchFieldOperators.EqualsOnly, PurchaseInvoiceSearchFields.DocumentDate, string.Empty)
        };
    }
}
