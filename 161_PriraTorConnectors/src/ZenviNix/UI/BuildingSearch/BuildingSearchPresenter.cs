/*
 * Drives a modal building search dialog. It fills the view model with the searchable fields, the
 * operators and one starting condition, and wires up the Search, Select and Cancel commands.
 * Search turns the division id and every condition that has a value into one OData filter, queries
 * the API client, and shows the results with the first one preselected. Select or Cancel stores
 * the outcome in SelectedItem and sets the view's DialogResult, which closes the window so the
 * static ShowDialog helper can read the choice.
 */
using PriraTor.ZenviNix.WebApi;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
    public class BuildingSearchPresenter : PresenterBaseDeprecated<BuildingSearchViewModel, BuildingSearchView>
    {
        private readonly ILogger _logger;
        private readonly ZenviNixApiClient _apiClient;
        private readonly string _divisionId;
        /// <summary>
        /// Stays null until Select runs, and Cancel resets it to null.
        /// </summary>
        public BuildingSummary SelectedItem { get; private set; }

        public BuildingSearchPresenter()
            : this(null, null, null)
        {

        }

        public BuildingSearchPresenter(ILogger logger, ZenviNixApiClient api_client, string division_id)
        {
            _logger = logger;
            _apiClient = api_client;
            _divisionId = division_id;

            ViewModel = new BuildingSearchViewModel();

            ViewModel.SearchFields = new List<SearchFieldViewModel>()
            {
                new SearchFieldViewModel()
                {
                    // Value is the field name placed into the filter text; DisplayName is what the
                    // view shows.
                    Value = "name",
                    DisplayName = "Building Name"
                },
                new SearchFieldViewModel()
                {
                    Value = "number",
                    DisplayName = "Building Number"
                }
            };

            ViewModel.SearchOperators = new List<SearchOperatorViewModel>()
            {
                new SearchOperatorViewModel()
                {
                    Value = SearchOperator.Contains,
                    DisplayName = "contains"
                },
                new SearchOperatorViewModel()
                {
                    Value = SearchOperator.Equals,
                    DisplayName = "is equal to"
                },
                new SearchOperatorViewModel()
                {
                    Value = SearchOperator.NotEquals,
                    DisplayName = "not equal to"
                },
                new SearchOperatorViewModel()
                {
                    Value = SearchOperator.StartsWith,
                    DisplayName = "startswith"
                }                
            };

            ViewModel.SearchConditions = new ObservableCollection<SearchConditionViewModel>();

            // Starts with one empty condition on the first field, using StartsWith.
            ViewModel.SearchConditions.Add(CreateSearchConditionViewModel());

            // Each command is registered with the view-model properties its can-execute check
            // reads. No command can run while a search is busy, and Select also needs a selected
            // result.
            ViewModel.SearchCommand = Register(new AsyncDelegateCommand(Search, () => !ViewModel.IsBusy), nameof(BuildingSearchViewModel.IsBusy));

            ViewModel.SelectCommand = Register(new DelegateCommand(Select, () => !ViewModel.IsBusy && ViewModel.SelectedSearchResult != null),
                nameof(BuildingSearchViewModel.IsBusy), nameof(BuildingSearchViewModel.SelectedSearchResult));

            ViewModel.CancelCommand = Register(new DelegateCommand(Cancel, () => !ViewModel.IsBusy), nameof(BuildingSearchViewModel.IsBusy));

            AttachViewModelEvents();
        }

        private SearchConditionViewModel CreateSearchConditionViewModel()
        {
            return new SearchConditionViewModel()
            {
                SearchField = ViewModel.SearchFields[0].Value,
                Operator = SearchOperator.StartsWith
            };
        }

        /// <summary>
        /// Single quotes are doubled for OData, so Contains on name with St John's gives name
        /// contains 'St John''s'. An operator outside the four listed throws NotSupportedException.
        /// </summary>
        private static string BuildOdataFilterFromSearchCondition(SearchConditionViewModel view_model)
        {
            string escaped_search_value = view_model.SearchValue?.Replace("'", "''"); // escape OData

            return view_model.Operator switch
            {
                SearchOperator.Contains => view_model.SearchField + " contains '" + escaped_search_value + "'",
                SearchOperator.Equals => view_model.SearchField + " eq '" + escaped_search_value + "'",
                SearchOperator.NotEquals => view_model.SearchField + " ne '" + escaped_search_value + "'",
                SearchOperator.StartsWith => view_model.SearchField + " startswith '" + escaped_search_value + "'",
                _ => throw new NotSupportedException($"Selected operator {view_model.Operator} is not supported")
            };
        }

        private async Task Search()
        {
            // Clearing the results and the selection first means a failed search leaves an empty
            // list and Select disabled.
            ViewModel.IsBusy = true;

            ViewModel.SearchResults = null;
            ViewModel.SelectedSearchResult = null;

            try
            {
                // Results are sorted by name and capped at 200 rows.
                QueryBuildingsParams query_params = new QueryBuildingsParams { OrderBy = "name", Top = 200 };

                if (string.IsNullOrEmpty(_divisionId) == false)
                {
                    // The division id is inserted unquoted, and conditions are then joined with
                    // "and", skipping any with no value. For division 7 and Building Number equal
                    // to 12, the filter is divisionId eq 7 and number eq '12'.
                    query_params.Filter = "divisionId eq " + _divisionId;
                }

                foreach (SearchConditionViewModel search_condition in ViewModel.SearchConditions)
                {
                    if (string.IsNullOrEmpty(search_condition.SearchValue) == false)
                    {
                        if (string.IsNullOrEmpty(query_params.Filter) == false)
                        {
                            query_params.Filter += " and ";
                        }

                        query_params.Filter += BuildOdataFilterFromSearchCondition(search_condition);
                    }
                }

                var array_response = await _apiClient.QueryBuildings(query_params);

                _logger.LogInformation($"{array_response.Count} results found");

                ViewModel.SearchResults = array_response.Data;
                // Preselects the first result, or null when the response has no data, so Select
                // can be pressed at once.
                ViewModel.SelectedSearchResult = array_response.Data?.FirstOrDefault();
            }
            catch (Exception e)
            {
                // Errors are logged and shown in a message box rather than rethrown, and the
                // finally block clears IsBusy so the busy checks allow the commands again.
                _logger.LogWarning(e, e.ToString());
                MessageBox.Show(e.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        private void Select()
        {
            SelectedItem = ViewModel.SelectedSearchResult;
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return this value.
            View.DialogResult = true;
        }

        private void Cancel()
        {
            SelectedItem = null;
            View.DialogResult = false;
        }
    }
}
