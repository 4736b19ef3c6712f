/*
 * Drives a modal search dialog: each public constructor attaches a new SearchWindow, wires the
 * view model's commands through PresenterCall, hooks view model events and builds the operator
 * list for the selected field. The fullest constructor can preset the field, term, operator and
 * sort column from a query or saved settings. Selecting a field rebuilds the operator list, and
 * selecting an item re-evaluates whether Ok is allowed. Search turns the field, operator and term
 * into at most one statement, passes it with the refresh flag to SearchFunction, and shows the
 * results. Ok and Cancel close the dialog by setting its DialogResult.
 */
namespace PriraTor.Connectors.NetDocuments.UI.WPF
{
using ViewModels;
using Microsoft.Extensions.Logging;
using Common.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PriraTor.UI.Wpf.Framework;
using System.Collections.ObjectModel;

    /// <summary>
    /// Application logic for the search window.
    /// </summary>
    internal class SearchWindowPresenter<TViewModel> : PresenterWindowBaseDeprecated<TViewModel> where TViewModel : SearchWindowViewModel, new()
    {
        /// <summary>
        /// Gets or sets the search function.
        /// </summary>
        /// <value>
        /// The search function.
        /// </value>
        public Func<SearchExpression, bool, IEnumerable<object>> SearchFunction { get; set; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        public ILogger Logger { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchWindowPresenter"/> class.
        /// </summary>
        protected SearchWindowPresenter() : this(new SearchWindow(), null)
        {
            // Each command is wrapped by PresenterCall, so an exception escaping a delegate ends
            // in ExceptionHandler instead of propagating; Ok also gets OkPermittedDelegate as its
            // can-execute check.
            ViewModel = new TViewModel
            {
                SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate)),
                CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
                OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
                RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate)),
            };

            // With a fresh view model the starting field may be null, in which case
            // UpdateSearchOperators leaves both the operator list and the selected operator null.
            AttachViewModelEvents();
            UpdateSearchOperators(ViewModel.SelectedSearchField);
        }

        /// <summary>
        /// Same wiring as the protected constructor, but with a logger that ExceptionHandler and
        /// the search error paths write to.
        /// </summary>
        public SearchWindowPresenter(ILogger logger) : this(new SearchWindow(), logger)
        {
            ViewModel = new TViewModel
            {
                SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate)),
                CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
                OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
                RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate)),
            };

            AttachViewModelEvents();
            UpdateSearchOperators(ViewModel.SelectedSearchField);
        }

        /// <summary>
        /// The caller's view model is kept, and its four commands are overwritten with ones bound
        /// to this presenter.
        /// </summary>
        public SearchWindowPresenter(ILogger logger, TViewModel view_model, SearchFormSettings form_settings = null, SearchExpression query = null) : this(new SearchWindow(), logger)
        {
            ViewModel = view_model;
            ViewModel.SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate));
            ViewModel.CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate));
            ViewModel.OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate);
            ViewModel.RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate));

            SearchStatement preset_statement = null;

            if (query != null)
            {
                // Only the first SearchStatement in the query is used; any further statements are
                // ignored.
                var first_statement = query.Where(x => x is SearchStatement).Cast<SearchStatement>().FirstOrDefault();

                if (first_statement != null)
                {
                    ((SearchWindowViewModel)ViewModel).SelectedSearchField = view_model.SearchFields?.FirstOrDefault(x => string.Equals(x.Name, first_statement.Field));
                    // The operator is chosen once the operators for the field are rebuilt below.
                    ViewModel.SearchTerm = first_statement.Value;
                    // Kept so that the operator can be matched after UpdateSearchOperators has
                    // rebuilt the list and reset the selection.
                    preset_statement = first_statement;
                }
            }
            else if (form_settings != null)
            {
                ((SearchWindowViewModel)ViewModel).SelectedSearchField = ViewModel.SearchFields?.FirstOrDefault(x => string.Equals(x.Name, form_settings.SearchField));
                ((SearchWindowViewModel)ViewModel).SortingDisplayMember = ViewModel.DisplayMembers?.FirstOrDefault(x => string.Equals(x.Name, form_settings.SortField));
            }

            // Runs before the defaults below, so when no sort column was selected beforehand, the
            // first display member picked as the default keeps its own sort order.
            if (form_settings != null && ViewModel.SortingDisplayMember != null)
                ViewModel.SortingDisplayMember.SortOrder = form_settings.SortOrder;

            ((SearchWindowViewModel)ViewModel).SelectedSearchField = ViewModel.SelectedSearchField ?? ViewModel.SearchFields?.First();
            ((SearchWindowViewModel)ViewModel).SortingDisplayMember = ViewModel.SortingDisplayMember ?? ViewModel.DisplayMembers?.First();

            // The field and sort selections are made before this point, and the operator list is
            // then built by the explicit call on the next line.
            AttachViewModelEvents();
            UpdateSearchOperators(ViewModel.SelectedSearchField);

            // This must come after UpdateSearchOperators, which resets the selection to the first
            // operator. If the preset comparison is not offered for the field, that first operator
            // stays selected; for example, Equals on a String field leaves Contains chosen.
            if (preset_statement != null)
                ((SearchWindowViewModel)ViewModel).SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault(x => x.Type == preset_statement.Comparison) ?? ViewModel.SelectedSearchOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchWindowPresenter"/> class.
        /// </summary>
        /// <param name="parent">The window to attach as the view.</param>
        /// <param name="logger">The logger.</param>
        private SearchWindowPresenter(Window parent, ILogger logger)
        {
            // A chained constructor runs before the body of the calling constructor, so View and
            // Logger are set before any view model is assigned.
            AttachView(parent);

            Logger = logger;
        }

        /// <summary>
        /// Executes when a property value on the view model has changed.
        /// </summary>
        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Ok's availability depends only on SelectedItem, so the command is told to
                // re-query OkPermittedDelegate whenever the selection changes.
                case nameof(ViewModel.SelectedItem):
                    ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
                    break;
                // Rebuilding the operators also resets the selected operator to the first one for
                // the new field's type.
                case nameof(ViewModels.SearchWindowViewModel.SelectedSearchField):
                    UpdateSearchOperators(ViewModel.SelectedSearchField);
                    break;
                case nameof(ViewModel.Items):
                    // ItemsCount mirrors the collection's size, and becomes null when Items is
                    // null.
                    ViewModel.ItemsCount = ViewModel.Items?.Count;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the search operators for the given search field.
        /// </summary>
        /// <param name="search_field">The search field.</param>
        private void UpdateSearchOperators(SearchField search_field)
        {
            // Number fields get six comparison operators, Boolean fields get two equality
            // operators, and String fields get three text operators. A null field, or any other
            // data type, gives a null list, so the selected operator below becomes null too.
            ViewModel.SearchOperators = search_field?.DataType switch
            {
                FieldDataTypes.Number => new List<SearchOperator>
                {
                    new SearchOperator("Equals", "Equals", SearchOperatorTypes.Equals),
                    new SearchOperator("Not Equals", "Not Equals", SearchOperatorTypes.NotEquals),
                    new SearchOperator("Less Than", "Less Than", SearchOperatorTypes.LessThan),
                    new SearchOperator("Less Than Or Equals", "Less Than Or Equals", SearchOperatorTypes.LessThanOrEquals),
                    new SearchOperator("Greater Than", "Greater Than", SearchOperatorTypes.GreatherThan),
                    new SearchOperator("Greater Than Or Equals", "Greater Than Or Equals", SearchOperatorTypes.GreatherThanOrEquals),
                },
                FieldDataTypes.Boolean => new List<SearchOperator>
                {
                    new SearchOperator("Equals", "Equals", SearchOperatorTypes.Equals),
                    new SearchOperator("Not Equals", "Not Equals", SearchOperatorTypes.NotEquals),
                },
                FieldDataTypes.String => new List<SearchOperator>
                {
                    new SearchOperator("Contains", "Contains", SearchOperatorTypes.Contains),
                    new SearchOperator("StartsWith", "Starts With", SearchOperatorTypes.StartsWith),
                    new SearchOperator("EndsWith", "Ends With", SearchOperatorTypes.EndsWith),
                },
                _ => null,
            };

            ((SearchWindowViewModel)ViewModel).SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault();
        }

        /// <summary>
        /// Creates a delegate to handle any exceptions thrown when calling the presenter.
        /// </summary>
        private Action PresenterCall(Action func)
        {
            // Returns a closure for DelegateCommand, so the exception handling runs on each
            // execution of the command rather than once here.
            return new Action(() =>
            {
                try
                {
                    func();
                }
                catch (AggregateException aex)
                {
                    // Only the first inner exception of the flattened aggregate is reported.
                    ExceptionHandler(aex.Flatten().InnerException);
                }
                catch (Exception ex)
                {
                    ExceptionHandler(ex);
                }
            });
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public void ExceptionHandler(Exception ex)
        {
            {
                // Unwraps an aggregate here as well, so that direct callers also get the first
                // inner exception reported.
                if (ex is AggregateException aex)
                {
                    ex = aex.Flatten().InnerException;
                }
            }

            // Logging is skipped when no logger was supplied; the message box is shown either way.
            Logger?.LogWarning(ex, ex.Message);

            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Builds a filter from the current selections, runs SearchFunction and replaces Items with
        /// the results, handling its own errors instead of relying on PresenterCall.
        /// </summary>
        public void SearchCommandDelegate()
        {
            try
            {
                // The busy flag is cleared in the finally block, so it is reset even when the
                // search fails or is cancelled.
                ViewModel.IsBusy = true;

                SearchStatement search_statement = null;

                // An empty term or an unnamed field produces no statement, and SearchFunction then
                // receives a null expression.
                if (!string.IsNullOrEmpty(ViewModel.SearchTerm) && !string.IsNullOrEmpty(ViewModel.SelectedSearchField?.Name))
                {
                    var field_name = ViewModel.SelectedSearchField.Name;

                    // A statement is built only when the operator is valid for the field's data
                    // type. For example, a Number field with Contains produces no statement and
                    // therefore a null expression.
                    switch (ViewModel.SelectedSearchField.DataType)
                    {
                        case FieldDataTypes.Number:
                            switch (ViewModel.SelectedSearchOperator.Type)
                            {
                                case SearchOperatorTypes.Equals:
                                case SearchOperatorTypes.NotEquals:
                                case SearchOperatorTypes.GreatherThan:
                                case SearchOperatorTypes.GreatherThanOrEquals:
                                case SearchOperatorTypes.LessThan:
                                case SearchOperatorTypes.LessThanOrEquals:
                                    // The term is passed as the raw string for every data type; no
                                    // number or boolean parsing happens here.
                                    search_statement = new SearchStatement(field_name, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
                                    break;
                            }
                            break;
                        case FieldDataTypes.Boolean:
                            switch (ViewModel.SelectedSearchOperator.Type)
                            {
                                case SearchOperatorTypes.Equals:
                                case SearchOperatorTypes.NotEquals:
                                    search_statement = new SearchStatement(field_name, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
                                    break;
                            }
                            break;
                        case FieldDataTypes.String:
                            switch (ViewModel.SelectedSearchOperator.Type)
                            {
                                case SearchOperatorTypes.Contains:
                                case SearchOperatorTypes.StartsWith:
                                case SearchOperatorTypes.EndsWith:
                                    search_statement = new SearchStatement(field_name, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
                                    break;
                            }
                            break;
                    }
                }

                SearchExpression search_expression = null;

                // The single statement is wrapped in an AndSearchExpression, the only expression
                // shape this method produces.
                if (search_statement != null)
                    search_expression = new AndSearchExpression(search_statement);

                // ToList forces any deferred enumeration to run inside the try block, so its
                // errors are caught below. An unset SearchFunction or a null result gives an empty
                // collection.
                ViewModel.Items = new ObservableCollection<object>(SearchFunction?.Invoke(search_expression, ViewModel.RefreshOnNextSearch)?.ToList() ?? []);
                // The flag is cleared only after a successful search; if the search throws, it
                // stays true and the next search still requests a refresh.
                ViewModel.RefreshOnNextSearch = false;

            }
            catch (AggregateException aex)
            {
                // Inner exceptions are handled in order, and each non-cancellation one gets its
                // own message box. At the first OperationCanceledException the method logs and
                // returns, and the finally block still runs.
                foreach (Exception ex in aex.Flatten().InnerExceptions)
                {
                    if (ex is OperationCanceledException)
                    {
                        Logger.LogInformation(ex.Message);
                        return;
                    }

                    Logger.LogWarning(ex, ex.Message);
                    MessageBox.Show("Search Failed - " + ex.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.Message);
                MessageBox.Show("Search Failed - " + ex.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();

                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Only sets a flag; no search runs until the Search command is executed, which passes the
        /// flag to SearchFunction and then clears it.
        /// </summary>
        public void RefreshCommandDelegate()
        {
            ViewModel.RefreshOnNextSearch = true;
        }

        /// <summary>
        /// Fires when the ok command is executed.
        /// </summary>
        public void OkCommandDelegate()
        {
            // Setting DialogResult to true closes a window shown with ShowDialog and reports
            // acceptance to the caller.
            View.DialogResult = true;
        }

        /// <summary>
        /// Fires when the ok command execution is evaluated.
        /// </summary>
        public bool OkPermittedDelegate()
        {
            // Ok is enabled only while a result row is selected.
            return ViewModel.SelectedItem != null;
        }

        /// <summary>
        /// Fires when the cancel command is executed.
        /// </summary>
        public void CancelCommandDelegate()
        {
            // Setting DialogResult to false closes the dialog and reports it as cancelled.
            View.DialogResult = false;
        }

    }
}
