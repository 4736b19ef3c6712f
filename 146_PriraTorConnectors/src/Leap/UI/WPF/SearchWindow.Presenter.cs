/*
 * Drives a search dialog that turns the user's field, operator and term into a single-condition
 * AND grouping and passes it to a caller-supplied search function. The results become the view
 * model's Items, and the dialog ends with a true or false DialogResult. Every constructor chains
 * to the private one, which attaches a new SearchWindow and stores the logger, and then wires four
 * commands. Each command is wrapped by PresenterCall, so exceptions are logged and shown instead
 * of escaping. Changing the selected field rebuilds the operator list through
 * UpdateSearchOperators. The restoring constructor can preselect field, operator, term and sort
 * column from an earlier query or from form options.
 */
using PriraTor.Connectors.Leap.Common.Search;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Shared.Search.Parsing;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace PriraTor.Connectors.Leap.UI.WPF
{
    internal class SearchWindowPresenter<TViewModel> : PresenterWindowBaseDeprecated<TViewModel>
        where TViewModel : SearchWindowViewModel, new()
    {
        /// <summary>
        /// Receives the grouping (null when no term or field is set) and the refresh flag. A null
        /// result, or no function at all, yields an empty Items list.
        /// </summary>
        public Func<ISearchElement, bool, IEnumerable<object>> SearchFunction { get; set; }
        /// <summary>
        /// Null when the presenter is built through the protected parameterless constructor.
        /// </summary>
        public ILogger Logger { get; }

        protected SearchWindowPresenter()
            : this(new SearchWindow(), null)
        {
            // Ok is gated by OkPermittedDelegate, so it stays disabled until an item is selected.
            TViewModel view_model = new()
            {
                SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate)),
                CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
                OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
                RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate))
            };

            ViewModel = view_model;
            AttachViewModelEvents();
            // A freshly built view model may have no selected field, in which case SearchOperators
            // and the selected operator both become null.
            UpdateSearchOperators(ViewModel.SelectedSearchField);
        }

        public SearchWindowPresenter(ILogger logger)
            : this(new SearchWindow(), logger)
        {
            TViewModel view_model = new()
            {
                SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate)),
                CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
                OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
                RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate))
            };

            ViewModel = view_model;
            AttachViewModelEvents();
            UpdateSearchOperators(ViewModel.SelectedSearchField);
        }

        /// <summary>
        /// The caller's view model is kept, and its four commands are overwritten. A non-null query
        /// takes precedence over form_options for choosing the field; form_options then only
        /// supplies the sort order.
        /// </summary>
        public SearchWindowPresenter(ILogger logger, TViewModel view_model, SearchFormOptions form_options = null,
            ISearchElement query = null)
            : this(new SearchWindow(), logger)
        {
            ViewModel = view_model;
            ViewModel.SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate));
            ViewModel.CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate));
            ViewModel.OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate);
            ViewModel.RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate));

            // Kept because UpdateSearchOperators below replaces the operator list and resets the
            // selection to its first entry, so the restored operator must be chosen again
            // afterwards.
            SearchCondition restored_statement = null;

            if (query != null)
            {
                // Only the first direct SearchCondition is used. For example, a grouping of
                // "Fullname Contains smith" and "Email Contains x" restores just the Fullname
                // condition.
                SearchCondition first_statement = query is SearchGrouping grouping
                    ? grouping.Where(x => x is SearchCondition).Cast<SearchCondition>().FirstOrDefault()
                    : query as SearchCondition;

                // Field names are compared after turning dots into slashes, matching how
                // SearchCommandDelegate writes Field. A field named "A.B" matches a condition
                // field "A/B".
                if (first_statement != null)
                {
                    ((SearchWindowViewModel)ViewModel).SelectedSearchField =
                        view_model.SearchFields?.FirstOrDefault(x => string.Equals(x.Name?.Replace(".", "/"), first_statement.Field));

                    ((SearchWindowViewModel)ViewModel).SelectedSearchOperator =
                        view_model.SearchOperators?.FirstOrDefault(x => x.Type == first_statement.Operator);

                    // The operator chosen just above comes from the list the view model held
                    // before UpdateSearchOperators runs, and is chosen again at the end.
                    ViewModel.SearchTerm = first_statement.Value;
                    restored_statement = first_statement;
                }
            }
            else if (form_options != null)
            {
                ((SearchWindowViewModel)ViewModel).SelectedSearchField =
                    ViewModel.SearchFields?.FirstOrDefault(x => string.Equals(x.Name, form_options.SearchField));

                ((SearchWindowViewModel)ViewModel).SortingDisplayMember =
                    ViewModel.DisplayMembers?.FirstOrDefault(x => string.Equals(x.Name, form_options.SortField));
            }

            // Applies even when a query was given. In that case SortingDisplayMember is whatever
            // the view model already held.
            if (form_options != null && ViewModel.SortingDisplayMember != null)
            {
                ViewModel.SortingDisplayMember.SortOrder = form_options.SortOrder;
            }

            ((SearchWindowViewModel)ViewModel).SelectedSearchField ??= ViewModel.SearchFields?.First();
            ((SearchWindowViewModel)ViewModel).SortingDisplayMember ??= ViewModel.DisplayMembers?.First();

            AttachViewModelEvents();
            // Rebuilds operators for the field chosen above and selects the first one.
            UpdateSearchOperators(ViewModel.SelectedSearchField);

            // Reselects the restored operator in the new list. If that operator is not offered for
            // the field's type, for instance Equals on a String field, the default Contains stays
            // selected.
            if (restored_statement != null)
            {
                ((SearchWindowViewModel)ViewModel).SelectedSearchOperator =
                    ViewModel.SearchOperators?.FirstOrDefault(x => x.Type == restored_statement.Operator)
                    ?? ViewModel.SelectedSearchOperator;
            }
        }

        /// <summary>
        /// Creates no view model; the chaining constructors set ViewModel and its commands
        /// afterwards.
        /// </summary>
        private SearchWindowPresenter(Window parent, ILogger logger)
        {
            this.AttachView(parent);

            Logger = logger;
        }

        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Items or selection changes alter whether Ok may run, so WPF is told to re-query
                // OkPermittedDelegate.
                case "SelectedItem":
                    ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
                    return;
                case "SelectedSearchField":
                    UpdateSearchOperators(ViewModel.SelectedSearchField);
                    return;
                case "Items":
                    // ItemsCount becomes null when Items is null.
                    ViewModel.ItemsCount = ViewModel.Items?.Count;
                    return;
                default:
                    return;
            }
        }

        private void UpdateSearchOperators(SearchField search_field)
        {
            // A null field, or any data type other than the three listed, leaves SearchOperators
            // null. The first operator is then selected: Contains for String, and Equals for
            // Boolean and Number.
            ViewModel.SearchOperators = search_field?.DataType switch
            {
                FieldDataTypes.String => new List<SearchOperator>
                {
                    new("Contains", "Contains", SearchConditionOperator.Contains),
                    new("StartsWith", "Starts With", SearchConditionOperator.StartsWith),
                    new("EndsWith", "Ends With", SearchConditionOperator.EndsWith)
                },
                FieldDataTypes.Boolean => new List<SearchOperator>
                {
                    new("Equals", "Equals", SearchConditionOperator.Equals),
                    new("Not Equals", "Not Equals", SearchConditionOperator.NotEquals)
                },
                FieldDataTypes.Number => new List<SearchOperator>
                {
                    new("Equals", "Equals", SearchConditionOperator.Equals),
                    new("Not Equals", "Not Equals", SearchConditionOperator.NotEquals),
                    new("Less Than", "Less Than", SearchConditionOperator.LessThan),
                    new("Less Than Or Equals", "Less Than Or Equals", SearchConditionOperator.LessThanOrEquals),
                    new("Greater Than", "Greater Than", SearchConditionOperator.GreaterThan),
                    new("Greater Than Or Equals", "Greater Than Or Equals", SearchConditionOperator.GreaterThanOrEquals)
                },
                _ => null
            };

            ((SearchWindowViewModel)ViewModel).SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault();
        }

        /// <summary>
        /// Exceptions never leave the returned action. An AggregateException is reduced to the
        /// first inner exception of its flattened form before reaching ExceptionHandler.
        /// </summary>
        private Action PresenterCall(Action func)
        {
            return () =>
            {
                try
                {
                    func.Invoke();
                }
                catch (AggregateException ae)
                {
                    ExceptionHandler(ae.Flatten().InnerException);
                }
                catch (Exception e)
                {
                    ExceptionHandler(e);
                }
            };
        }

        public void ExceptionHandler(Exception ex)
        {
            // Unwraps again because this method is public and can be called directly with an
            // AggregateException.
            if (ex is AggregateException)
                ex = ((AggregateException)ex).Flatten().InnerException;

            Logger.LogWarning(ex, "{0}", ex.ToString());

            // Shows only the message with an empty title, while the full text including the stack
            // trace goes to the log.
            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void SearchCommandDelegate()
        {
            try
            {
                ViewModel.IsBusy = true;
                SearchCondition search_condition = null;
                SearchGrouping search_grouping = null;

                // Both term and field name must be non-empty. Otherwise the search runs with a
                // null grouping instead of a condition.
                if (!string.IsNullOrEmpty(ViewModel.SearchTerm) && !string.IsNullOrEmpty(ViewModel.SelectedSearchField?.Name))
                {
                    // For example, a field named "Address.City" is sent as "Address/City".
                    var field = ViewModel.SelectedSearchField.Name.Replace(".", "/");
                    search_condition = new SearchCondition
                    {
                        Field = field,
                        Operator = ViewModel.SelectedSearchOperator.Type,
                        Value = ViewModel.SearchTerm
                    };
                }

                if (search_condition != null)
                {
                    search_grouping = new AndSearchGrouping(search_condition);
                }

                // Blocks the calling thread until the search function returns.
                var results = SearchFunction?.Invoke(search_grouping, ViewModel.RefreshOnNextSearch);

                ViewModel.Items = new ObservableCollection<object>(results ?? new List<object>());

                // Cleared only after results were stored, so a failed search keeps the refresh
                // pending for the next attempt.
                ViewModel.RefreshOnNextSearch = false;
            }
            catch (AggregateException ae)
            {
                // Each non-cancellation exception shows its own message box in order. The first
                // OperationCanceledException logs at information level and stops the loop, so with
                // inner exceptions [IOException, OperationCanceledException] one box appears and
                // then the method returns.
                foreach (var ex in ae.Flatten().InnerExceptions)
                {
                    if (ex is OperationCanceledException)
                    {
                        Logger.LogInformation(ex.Message);
                        return;
                    }

                    Logger.LogWarning(ex, "{0}", ex.ToString());
                    MessageBox.Show("Search Failed - " + ex.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, "{0}", e.ToString());
                MessageBox.Show("Search Failed - " + e.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();

                // Runs on every path, including the early return after cancellation, so the window
                // never stays busy.
                ViewModel.IsBusy = false;
            }
        }

        public void RefreshCommandDelegate()
        {
            // Only marks the flag; no search runs until the search command is invoked again.
            ViewModel.RefreshOnNextSearch = true;
        }

        public void OkCommandDelegate()
        {
            // Setting DialogResult closes a window that was shown with ShowDialog.
            View.DialogResult = true;
        }

        public bool OkPermittedDelegate()
        {
            // Re-queried whenever SelectedItem changes and after each search.
            return ViewModel.SelectedItem != null;
        }

        public void CancelCommandDelegate()
        {
            View.DialogResult = false;
        }
    }
}
