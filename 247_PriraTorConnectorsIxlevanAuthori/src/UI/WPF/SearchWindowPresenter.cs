/*
 * Runs a generic WPF search dialog. The constructors wire the view-model's Search, Cancel, OK and
 * Refresh commands to the handlers here, then attach a SearchWindow view. A search turns the
 * selected sort column, field, operator and term into an ODataQuery. That query goes to the
 * caller-supplied SearchFunction together with the view-model's refresh flag, and the returned
 * rows replace Items. Changing the selected field rebuilds the operator list, and changing the
 * selection re-evaluates whether OK is enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels;
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF
{
    /// <summary>
    /// TDataModel is the result row type; TViewModel needs a parameterless constructor so the
    /// shorter constructors can create one.
    /// </summary>
    internal class
        SearchWindowPresenter<TDataModel, TViewModel> : PresenterWindowBaseDeprecated<TViewModel>
        where TDataModel : class
        where TViewModel : SearchWindowViewModel<TDataModel>, new()
    {
        /// <summary>
        /// Receives search failures; it is NullLogger when the parameterless constructor is used.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchWindowPresenter{TDataModel,TViewModel}"/> class.
        /// </summary>
        protected SearchWindowPresenter() : this(NullLogger.Instance, new TViewModel())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchWindowPresenter{TDataModel,TViewModel}"/> class.
        /// </summary>
        /// <param name="logger">The logger used to write diagnostic information.</param>
        public SearchWindowPresenter(ILogger logger) : this(logger, new TViewModel())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchWindowPresenter{TDataModel,TViewModel}"/> class.
        /// </summary>
        /// <param name="logger">The logger used to write diagnostic information.</param>
        /// <param name="view_model">The view-model for the presenter.</param>
        public SearchWindowPresenter(ILogger logger, TViewModel view_model)
        {
            _logger = logger;
            ViewModel = view_model;

            ViewModel.SearchCommand = new AsyncDelegateCommand(SearchCommandDelegate);
            ViewModel.CancelCommand = new DelegateCommand(CancelCommandDelegate);
            // OK's can-execute test is OkPermittedDelegate, so OK stays disabled while
            // SelectedItem is null. Other members cast this command back to DelegateCommand to
            // re-raise that test, so it must stay a DelegateCommand.
            ViewModel.OkCommand = new DelegateCommand(OkCommandDelegate, OkPermittedDelegate);
            ViewModel.RefreshCommand = new DelegateCommand(RefreshCommandDelegate);
            AttachViewModelEvents();
            // Seeds the operators from any field that is already selected; with no field selected,
            // SearchOperators and SelectedSearchOperator both become null.
            UpdateSearchOperators(ViewModel.SelectedSearchField);

            AttachView(new SearchWindow());
        }

        /// <summary>
        /// Receives the built query and whether cached data should be bypassed, and returns the
        /// rows to show; a null result is treated as empty.
        /// </summary>
        public delegate Task<IEnumerable<TDataModel>> SearchDelegate(ODataQuery odata_query, bool force_refresh);

        /// <summary>
        /// Gets or sets an action that returns the available items.
        /// </summary>
        public SearchDelegate SearchFunction { get; set; }

        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.SelectedItem):
                    ((DelegateCommand) ViewModel.OkCommand).RaiseCanExecuteChanged();
                    return;

                case nameof(ViewModel.SelectedSearchField):
                    UpdateSearchOperators(ViewModel.SelectedSearchField);
                    return;

                case nameof(ViewModel.Items):
                    // Keeps the count in step with the collection; a null Items gives a null count
                    // rather than zero.
                    ViewModel.ItemsCount = ViewModel.Items?.Count;
                    return;
            }
        }

        private void UpdateSearchOperators(SearchField search_field)
        {
            // Maps the field's data type to its operators: three text matches for String, equality
            // only for Integer, and null for a null field or any other type.
            IList<SearchOperator> GetSearchOperators()
            {
                switch (search_field?.DataType)
                {
                    case FieldDataTypes.String:
                        return new List<SearchOperator>
                        {
                            new("Contains", "Contains", SearchOperatorTypes.Contains),
                            new("StartsWith", "Starts With", SearchOperatorTypes.StartsWith),
                            new("EndsWith", "Ends With", SearchOperatorTypes.EndsWith)
                        };

                    case FieldDataTypes.Integer:
                        return new List<SearchOperator>
                            {new("Equals", "Equals", SearchOperatorTypes.Equals)};

                    default:
                        return null;
                }
            }

            ViewModel.SearchOperators = GetSearchOperators();
            // The first operator becomes the default, so a String field preselects Contains and an
            // Integer field preselects Equals.
            ViewModel.SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault();
        }

        /// <summary>
        /// Handles the Search command.
        /// </summary>
        public async Task SearchCommandDelegate()
        {
            try
            {
                // Set before any work and cleared in finally, so it returns to false whether the
                // search succeeds or throws.
                ViewModel.IsBusy = true;
                // Caps the rows requested at MaxResults, which is 200 unless changed.
                var odata_query = new ODataQuery
                {
                    Top = ViewModel.MaxResults
                };
                // Ordering is added only when the sort column has a non-null SortOrder; otherwise
                // OrderBy stays unset.
                if (ViewModel.SortingDisplayMember?.SortOrder is not null)
                {
                    // Dotted property paths become slash-separated OData paths, for example
                    // Site.Number gives Site/Number.
                    string sort_expression = ViewModel.SortingDisplayMember.Name.Replace(".", "/");
                    var sort_writer = new OrderbyExpressionWriter();
                    sort_writer.WritePropertyAndOrder(sort_expression, ViewModel.SortingDisplayMember.SortOrder.Value);
                    odata_query.OrderBy = sort_writer.Text;
                }
                // A filter is written only when both a term and a named field are present; an
                // empty term sends just Top and any OrderBy.
                if (!string.IsNullOrEmpty(ViewModel.SearchTerm) && !string.IsNullOrEmpty(ViewModel.SelectedSearchField?.Name))
                {
                    string filter_expression = ViewModel.SelectedSearchField.Name.Replace(".", "/");
                    var filter_writer = new FilterExpressionWriter();
                    switch (ViewModel.SelectedSearchField.DataType)
                    {
                        case FieldDataTypes.String:
                            // Handle null values: ensure that a "NonNull && " clause is always included.
                            filter_writer.WritePropertyComparison(filter_expression, LogicalOperators.NotEqual, null);
                            filter_writer.WriteLogicalOperator(LogicalOperators.And);
                            switch (ViewModel.SelectedSearchOperator.Type)
                            {
                                case SearchOperatorTypes.Contains:
                                    filter_writer.WriteContains(filter_expression, ViewModel.SearchTerm);
                                    break;
                                default:
                                // Any operator type other than Contains or EndsWith, Equals
                                // included, falls through to a starts-with match.
                                case SearchOperatorTypes.StartsWith:
                                    filter_writer.WriteStartsWith(filter_expression, ViewModel.SearchTerm);
                                    break;
                                case SearchOperatorTypes.EndsWith:
                                    filter_writer.WriteEndsWith(filter_expression, ViewModel.SearchTerm);
                                    break;
                            }
                            break;
                        case FieldDataTypes.Integer:
                            switch (ViewModel.SelectedSearchOperator.Type)
                            {
                                // Every operator type on an Integer field yields an equality test.
                                default:
                                case SearchOperatorTypes.Equals:
                                    // A non-numeric term such as 12a makes int.Parse throw, so the
                                    // catch reports Search Failed and the current Items stay
                                    // unchanged.
                                    filter_writer.WritePropertyComparison(filter_expression, LogicalOperators.Equal, int.Parse(ViewModel.SearchTerm));
                                    break;
                            }
                            break;
                    }
                    odata_query.Filter = filter_writer.Text;
                }

                // The refresh flag is passed as force_refresh and cleared only after results
                // arrive, so a search that throws keeps the refresh request for the next attempt.
                IEnumerable<TDataModel> search_result = await SearchFunction?.Invoke(odata_query, ViewModel.RefreshOnNextSearch);
                // A null result becomes an empty list, so after a successful search Items is never
                // null and ItemsCount is 0.
                List<TDataModel> items_list = search_result?.ToList() ?? Array.Empty<TDataModel>().ToList();
                var observable_collection = new ObservableCollection<TDataModel>(items_list);
                ViewModel.Items = observable_collection;
                ViewModel.RefreshOnNextSearch = false;

            }
            catch (Exception e)
            {
                // Any failure, including parse errors and exceptions from SearchFunction, is
                // logged as a warning with its full text and shown in an error message box.
                _logger.LogWarning(e, e.ToString());
                MessageBox.Show("Search Failed - " + e.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Handles the Refresh Command.
        /// </summary>
        public void RefreshCommandDelegate()
        {
            // Only marks the next search to bypass cached data; nothing is fetched until Search
            // runs.
            ViewModel.RefreshOnNextSearch = true;
        }

        /// <summary>
        /// Handles the Ok command.
        /// </summary>
        public void OkCommandDelegate()
        {
            // Accepts the dialog; through the command this is reachable only while an item is
            // selected.
            View.DialogResult = true;
        }

        /// <summary>
        /// Determines if the Ok command is valid.
        /// </summary>
        /// <returns>True if the command is valid, otherwise false.</returns>
        public bool OkPermittedDelegate()
        {
            return (ViewModel.SelectedItem != null);
        }

        /// <summary>
        /// Handles the Cancel command.
        /// </summary>
        public void CancelCommandDelegate()
        {
            // Declines the dialog by setting DialogResult to false.
            View.DialogResult = false;
        }
    }
}
