/*
 * Drives a work task search window with three editable fields, Work System, Task Status and Task
 * Number, each matched with Equals and pre-filled from the default WorkTaskSearchOptions. The
 * constructor enables the filter expression only when one is set and the defaults ask for it, and
 * configures the base view model before adding the fields. OnSearchAsync copies the defaults with
 * the three typed values swapped in, maps them with WorkTaskSearchMapper and asks the client for
 * the task list at the requested page size.
 */
using System.Collections.Generic;
using VelviNix.FinancialsApis;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters
{
    internal sealed class WorkTaskSearchPresenter : SearchPresenterBase<IWorkTaskDetails>
    {
        /// <summary>
        /// Must be non-null, because AddSearchFields and OnSearchAsync read it directly.
        /// </summary>
        private readonly WorkTaskSearchOptions _defaultSearchParams;
        private SearchFieldViewModel _workSystemField;
        private SearchFieldViewModel _taskStatusField;
        private SearchFieldViewModel _taskNumberField;

        private readonly WorkTaskSearchMapper _searchMapper = new WorkTaskSearchMapper();

        public WorkTaskSearchPresenter(ILogger logger,
            IFinancialsClient client,
            IEnumerable<string> display_fields,
            WorkTaskSearchOptions default_search_params, 
            IEnumerable<IWorkTaskDetails> initial_search_results) : base(logger, client)
        {
            _defaultSearchParams = default_search_params;
            
            // True only for a non-empty FilterExpression with UseFilterExpressionInSearchWindow
            // set; a null defaults object gives false here.
            var use_filter_expression = !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression) && _defaultSearchParams.UseFilterExpressionInSearchWindow;
            ConfigureViewModel(display_fields, initial_search_results, use_filter_expression);

            // Comes after ConfigureViewModel because it adds into ViewModel.SearchFields.
            AddSearchFields();
        }

        protected override void AddSearchFields()
        {
            ViewModel.SearchFields.Add(_workSystemField = new SearchFieldViewModel
            {
                Name = "Work System",
                Operator = "Equals",
                Value = _defaultSearchParams.WorkSystem
            });

            ViewModel.SearchFields.Add(_taskStatusField = new SearchFieldViewModel
            {
                Name = "Task Status",
                Operator = "Equals",
                Value = _defaultSearchParams.TaskStatus
            });

            ViewModel.SearchFields.Add(_taskNumberField = new SearchFieldViewModel
            {
                Name = "Task Number",
                Operator = "Equals",
                Value = _defaultSearchParams.TaskNumber
            });
        }

        protected override IApiCollection<IWorkTaskDetails> OnSearchAsync(int page_size)
        {
            // The with expression copies every other property of the defaults, such as
            // FilterExpression, and replaces only these three. _defaultSearchParams itself stays
            // unchanged, so each search starts from the same base.
            var search_params = _defaultSearchParams with
            {
                WorkSystem = _workSystemField.Value,
                TaskNumber = _taskNumberField.Value,
                TaskStatus = _taskStatusField.Value
            };

            var filter = _searchMapper.Map(search_params, _defaultSearchParams.UseFilterExpressionInSearchWindow);

            RequestOptions request_options = new RequestOptions(page_size);

            // No cancellation token is passed here, unlike the supplier and user calls.
            return Client.SearchTaskListAsync(filter, request_options);
        }
    }
}
