/*
 * Chooses and builds the match strategy for one discovery profile from its configured search type.
 * The constructor only stores the collaborators. Each Create call builds a new strategy and passes
 * it only the collaborators that kind of search needs. Unsupported search types throw
 * NotSupportedException rather than falling back to a default strategy.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Discovery.Abstractions;
using PriraTor.Discovery.SearchProviders;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery
{
    public sealed class MatchStrategyFactory
    {
        private readonly KfiFieldConfiguration _fieldConfiguration;
        private readonly DiscoveryProfileConfiguration _profileConfiguration;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly DiscoveryValidationUtil _validationUtil;
        private readonly RegexUtil _regexUtil;
        /// <summary>
        /// Used only for invoice-item searches, where Create asks it for a new retriever on each
        /// such call.
        /// </summary>
        private readonly IAssociatedInvoiceTotalValueRetrieverFactory _associatedInvoiceTotalValueRetrieverFactory;
        private readonly ISearchTermsDataSourceLookup _searchTermsDataSourceLookup;
        /// <summary>
        /// Passed only to the simple and regex search-term strategies.
        /// </summary>
        private readonly int _wordInstance;
        private readonly ILogger _logger;

        public MatchStrategyFactory(
            KfiFieldConfiguration field_configuration,
            DiscoveryProfileConfiguration profile_configuration,
            PlaceholderReplacer placeholder_replacer,
            DiscoveryValidationUtil validation_util,
            RegexUtil regex_util,
            IAssociatedInvoiceTotalValueRetrieverFactory associated_invoice_total_value_retriever_factory,
            ISearchTermsDataSourceLookup search_terms_data_source_lookup,
            int word_instance,
            ILogger logger)
        {
            _fieldConfiguration = field_configuration;
            _profileConfiguration = profile_configuration;
            _placeholderReplacer = placeholder_replacer;
            _validationUtil = validation_util;
            _regexUtil = regex_util;
            _associatedInvoiceTotalValueRetrieverFactory = associated_invoice_total_value_retriever_factory;
            _searchTermsDataSourceLookup = search_terms_data_source_lookup;
            _wordInstance = word_instance;
            _logger = logger;
        }

        public IMatchStrategy Create()
        {
            switch (_profileConfiguration.SearchType)
            {
                case DiscoverySearchTypes.InvoiceItem:
                    // The retriever is created on each call, so every invoice-item strategy gets
                    // its own, and other search types never create one.
                    var invoiceItemSearchTermValueStrategy = _associatedInvoiceTotalValueRetrieverFactory.Create();
                    return new DiscoverByInvoiceItem(
                        _logger,
                        invoiceItemSearchTermValueStrategy,
                        _placeholderReplacer,
                        _validationUtil,
                        _regexUtil);
                case DiscoverySearchTypes.SimpleSearchTerms:
                    // This is the only strategy that receives the search-terms data source lookup.
                    // It also gets RegexUtil and the word instance.
                    return new DiscoverByContentSimple(
                        _logger,
                        _placeholderReplacer,
                        _validationUtil,
                        _regexUtil,
                        _searchTermsDataSourceLookup,
                        _wordInstance);
                case DiscoverySearchTypes.RegexSearchTerms:
                    // Gets the word instance but neither RegexUtil nor the data source lookup.
                    return new DiscoverByContentRegex(
                        _logger,
                        _placeholderReplacer,
                        _validationUtil,
                        _wordInstance);
                case DiscoverySearchTypes.DiscoveryByODBCSearch:
                    // This strategy and the position strategy below get only the logger,
                    // placeholder replacer and validation utility.
                    return new DiscoveryBySearchTerms(
                        _logger,
                        _placeholderReplacer,
                        _validationUtil);
                case DiscoverySearchTypes.ByPosition:
                    return new DiscoverByPosition(
                        _logger,
                        _placeholderReplacer,
                        _validationUtil);
                // Any other SearchType value fails here, and the message names the value.
                default:
                    throw new NotSupportedException(
                        $"Discovery search type {_profileConfiguration.SearchType} is not supported");
            }
        }
    }
}
