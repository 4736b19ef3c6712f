/*
 * Drives a supplier search window. The constructor decides whether the filter expression is used,
 * configures the base view model with the display columns and any initial results, then adds seven
 * editable search fields pre-filled from the default SupplierSearchOptions. Each field view model
 * is also kept in a private field so OnSearchAsync can read what the user typed. On search, the
 * typed values are combined with the fixed chart and filter settings from the defaults, turned
 * into a filter by SupplierSearchMapper and sent to the client's supplier list search with the
 * requested page size.
 */
using System.Collections.Generic;
using VelviNix.FinancialsApis;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using System.Threading;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters
{
    public class SupplierSearchPresenter : SearchPresenterBase<IChartAccountDetails>
    {
        private readonly LocalisationHelper _localisation;
        /// <summary>
        /// Supplies the starting field values, plus the chart type, chart name and filter
        /// expression that the user cannot edit. It must be non-null, because AddSearchFields and
        /// OnSearchAsync read its properties without a null check.
        /// </summary>
        private readonly SupplierSearchOptions _defaultSearchParams;
        /// <summary>
        /// Set only in AddSearchFields. Each holds the view model shown in the window, so its Value
        /// is whatever the user last entered.
        /// </summary>
        private SearchFieldViewModel _businessRegistrationNumberField;
        private SearchFieldViewModel _businessRegistrationNumber2Field;
        private SearchFieldViewModel _bankAccountNumberField;
        private SearchFieldViewModel _postCodeField;
        private SearchFieldViewModel _statusField;
        private SearchFieldViewModel _supplierNameField;
        private SearchFieldViewModel _supplierAccountNumberField;

        private readonly SupplierSearchMapper _supplierSearchMapper = new SupplierSearchMapper();

        public SupplierSearchPresenter(ILogger logger,
            IFinancialsClient client,
            LocalisationHelper localisation,
            IEnumerable<string> display_fields,
            SupplierSearchOptions default_search_params, 
            IEnumerable<IChartAccountDetails> initial_search_results) : base(logger, client)
        {
            _localisation = localisation;
            _defaultSearchParams = default_search_params;

            // True only when FilterExpression is non-empty and the defaults ask for it in the
            // window. For example, UseFilterExpressionInSearchWindow set with an empty expression
            // gives false.
            var use_filter_expression = !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression) && _defaultSearchParams.UseFilterExpressionInSearchWindow;
            ConfigureViewModel(display_fields, initial_search_results, use_filter_expression);

            // Runs after ConfigureViewModel because it adds to ViewModel.SearchFields; the fields
            // appear in the order they are added.
            AddSearchFields();
        }

        protected override void AddSearchFields()
        {
            // Supplier Name is the only field here matched with Contains; the rest use Equals.
            ViewModel.SearchFields.Add(_supplierNameField = new SearchFieldViewModel
            {
                Name = "Supplier Name",
                Operator = "Contains",
                Value = _defaultSearchParams.SupplierName
            });

            ViewModel.SearchFields.Add(_businessRegistrationNumberField = new SearchFieldViewModel
            {
                Name = _localisation.BusinessRegistrationNumberDisplayName,
                Operator = "Equals",
                Value = _defaultSearchParams.BusinessRegistrationNumber
            });

            ViewModel.SearchFields.Add(_businessRegistrationNumber2Field = new SearchFieldViewModel
            {
                Name = _localisation.BusinessRegistrationNumber2DisplayName,
                Operator = "Equals",
                Value = _defaultSearchParams.BusinessRegistrationNumber2
            });

            ViewModel.SearchFields.Add(_bankAccountNumberField = new SearchFieldViewModel
            {
                Name = "Bank Account Number",
                Operator = "Equals",
                Value = _defaultSearchParams.BankAccountNumber
            });

            // The selected item is passed on unchanged as the Status text; a blank entry sits
            // alongside Active and Inactive.
            ViewModel.SearchFields.Add(_statusField = new SearchFieldViewModel
            {
                Name = "Status",
                Operator = "Equals",
                Value = _defaultSearchParams.Status,
                InputType = SearchFieldInputTypes.ComboBox,
                ListItems = ["", "Active", "Inactive"]
            });

            ViewModel.SearchFields.Add(_supplierAccountNumberField = new SearchFieldViewModel
            {
                Name = "Supplier Account Number",
                Operator = "Equals",
                Value = _defaultSearchParams.SupplierAccountNumber
            });

            ViewModel.SearchFields.Add(_postCodeField = new SearchFieldViewModel
            {
                Name = "Post Code",
                Operator = "Equals",
                Value = _defaultSearchParams.PostCode,
                InputType = SearchFieldInputTypes.TextBox
            });
        }

        /// <summary>
        /// Relabels result columns: the two registration-number columns take the same localised
        /// names as the matching search fields, and any other name, such as PostCode, is shown as
        /// given.
        /// </summary>
        protected override string GetSearchResultColumnDisplayName(string field_name)
        {
            switch (field_name)
            {
                case "BusinessRegisterNumber":
                    return _localisation.BusinessRegistrationNumberDisplayName;

                case "BusinessRegisterNumber2":
                    return _localisation.BusinessRegistrationNumber2DisplayName;

                default:
                    return field_name;
            }
        }

        protected override IApiCollection<IChartAccountDetails> OnSearchAsync(int page_size)
        {
            // A new options object is built rather than editing the defaults, so the defaults keep
            // their starting values for the next search. ChartType, ChartName and FilterExpression
            // are copied unchanged, and no other default property is carried over.
            var search_params = new SupplierSearchOptions
            {
                FilterExpression = _defaultSearchParams.FilterExpression,
                ChartType = _defaultSearchParams.ChartType,
                ChartName = _defaultSearchParams.ChartName,
                BusinessRegistrationNumber = _businessRegistrationNumberField.Value,
                BusinessRegistrationNumber2 = _businessRegistrationNumber2Field?.Value,
                BankAccountNumber = _bankAccountNumberField.Value,
                PostCode = _postCodeField.Value,
                Status = _statusField.Value,
                SupplierName = _supplierNameField.Value,
                SupplierAccountNumber = _supplierAccountNumberField.Value
            };

            // UseFilterExpressionInSearchWindow goes straight to the mapper instead of through
            // search_params, which does not set it.
            var filter = _supplierSearchMapper.Map(search_params, _defaultSearchParams.UseFilterExpressionInSearchWindow);

            RequestOptions request_options = new RequestOptions(page_size);

            // The collection is returned as the client gives it, and default(CancellationToken)
            // means the request is never cancelled from this side.
            return Client.SearchSupplierListAsync(filter, request_options, default(CancellationToken));
        }
    }
}
