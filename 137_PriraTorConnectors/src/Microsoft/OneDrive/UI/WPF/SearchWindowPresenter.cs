/*
 * Drives SearchWindow through its view model. The constructor wires the four commands, seeds
 * field, operator, term and sort from the query or the saved options, and then builds the operator
 * list for the chosen field. OnViewModelPropertyChanged keeps dependent state in step: a new field
 * rebuilds the operators, and a new selection re-evaluates OK. SearchCommandDelegate combines the
 * user's statement with _initialSearchExpression and passes the result to SearchFunction, which
 * the caller must set before a search can return anything.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;

/// <summary>
/// Presenter for the search window (SearchUsers shows it): seeds field, operator and term from the preset query or
/// the saved form options, builds one statement from the user's choice, joins it to the rest of the preset query,
/// runs SearchFunction and lets OK through only once an item is selected.
/// </summary>
internal class SearchWindowPresenter<TViewModel> : PresenterWindowBaseDeprecated<TViewModel>
    where TViewModel : SearchWindowViewModel, new()
{
    /// <summary>
    /// Null when no query was given; each search is then the user's statement alone inside an AND.
    /// </summary>
    private readonly SearchExpression _initialSearchExpression;

    /// <summary>
    /// The bool is RefreshOnNextSearch. A null function makes every search yield an empty list.
    /// </summary>
    public Func<SearchExpression, bool, Task<IList<object>>> SearchFunction { get; set; }

    public ILogger Logger { get; }

    public SearchWindowPresenter(ILogger logger, TViewModel view_model, SearchFormOptions form_options = null, SearchExpression query = null)
    {
        AttachView(new SearchWindow());
        Logger = logger;
        ViewModel = view_model;

        ViewModel.SearchCommand = new DelegateCommand(SearchCommandDelegate);
        ViewModel.CancelCommand = new DelegateCommand(() => View.DialogResult = false);
        // OK is enabled only once an item is selected. Its state is re-evaluated when SelectedItem
        // changes and after every search.
        ViewModel.OkCommand = new DelegateCommand(() => View.DialogResult = true, () => ViewModel.SelectedItem != null);
        // Refresh only sets a flag. The next search passes it to SearchFunction and clears it once
        // that search succeeds.
        ViewModel.RefreshCommand = new DelegateCommand(() => ViewModel.RefreshOnNextSearch = true);

        SearchStatement first_statement = null;
        if (query != null)
        {
            // The first plain statement seeds the form; the others stay as the base of every search.
            first_statement = query.OfType<SearchStatement>().FirstOrDefault();
            if (first_statement != null)
            {
                ViewModel.SelectedSearchField = ViewModel.SearchFields?.FirstOrDefault(x => string.Equals(x.Name, first_statement.Field));
                ViewModel.SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault(x => x.Type == first_statement.Comparison);
                ViewModel.SearchTerm = first_statement.Value;
            }

            // The comparison is by reference, so only the seeding statement is removed. A query
            // with no plain statement is kept whole as the base.
            var remaining_statements = query.Where(x => x != first_statement).ToArray();
            // Every query that is not an OR is rebuilt as an AND.
            _initialSearchExpression = query is OrSearchExpression ? new OrSearchExpression(remaining_statements) : new AndSearchExpression(remaining_statements);
        }
        else if (form_options != null)
        {
            ViewModel.SelectedSearchField = ViewModel.SearchFields?.FirstOrDefault(x => string.Equals(x.Name, form_options.SearchField));
            ViewModel.SortingDisplayMember = ViewModel.DisplayMembers?.FirstOrDefault(x => string.Equals(x.Name, form_options.SortField));
        }

        // The saved sort order applies whether the form was seeded from a query or from the
        // options.
        if (form_options != null && ViewModel.SortingDisplayMember != null)
            ViewModel.SortingDisplayMember.SortOrder = form_options.SortOrder;

        // With nothing matched, the first field and the first display member are used.
        ViewModel.SelectedSearchField ??= ViewModel.SearchFields?.FirstOrDefault();
        ViewModel.SortingDisplayMember ??= ViewModel.DisplayMembers?.FirstOrDefault();

        AttachViewModelEvents();
        UpdateSearchOperators(ViewModel.SelectedSearchField);
        // The list for the chosen field starts at its first operator, so the query's operator is matched again.
        if (first_statement != null)
            ViewModel.SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault(x => x.Type == first_statement.Comparison) ?? ViewModel.SelectedSearchOperator;
    }

    protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ViewModel.SelectedItem):
                ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
                break;
            case nameof(ViewModel.SelectedSearchField):
                UpdateSearchOperators(ViewModel.SelectedSearchField);
                break;
            case nameof(ViewModel.Items):
                // ItemsCount follows the item list and becomes null when Items is null.
                ViewModel.ItemsCount = ViewModel.Items?.Count;
                break;
        }
    }

    /// <summary>The operators offered for a field's data type; the first becomes the selected one.</summary>
    private void UpdateSearchOperators(SearchField search_field)
    {
        // A missing field or another data type yields no operators and a null selection, which
        // keeps a statement from being built.
        ViewModel.SearchOperators = search_field?.DataType switch
        {
            FieldDataTypes.Number => new List<SearchOperator>
            {
                new("Equals", "Equals", SearchOperatorTypes.Equals),
                new("Not Equals", "Not Equals", SearchOperatorTypes.NotEquals),
                new("Less Than", "Less Than", SearchOperatorTypes.LessThan),
                new("Less Than Or Equals", "Less Than Or Equals", SearchOperatorTypes.LessThanOrEquals),
                new("Greater Than", "Greater Than", SearchOperatorTypes.GreaterThan),
                new("Greater Than Or Equals", "Greater Than Or Equals", SearchOperatorTypes.GreaterThanOrEquals),
            },
            FieldDataTypes.Boolean => new List<SearchOperator>
            {
                new("Equals", "Equals", SearchOperatorTypes.Equals),
                new("Not Equals", "Not Equals", SearchOperatorTypes.NotEquals),
            },
            FieldDataTypes.String => new List<SearchOperator>
            {
                new("Contains", "Contains", SearchOperatorTypes.Contains),
                new("StartsWith", "Starts With", SearchOperatorTypes.StartsWith),
                new("EndsWith", "Ends With", SearchOperatorTypes.EndsWith),
            },
            _ => null,
        };
        ViewModel.SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault();
    }

    private async void SearchCommandDelegate()
    {
        try
        {
            ViewModel.IsBusy = true;

            SearchExpression search_expression = null;
            // Without a term, field or operator, SearchFunction receives null, so the preset base
            // is not applied either.
            if (!string.IsNullOrEmpty(ViewModel.SearchTerm) && !string.IsNullOrEmpty(ViewModel.SelectedSearchField?.Name) && ViewModel.SelectedSearchOperator != null)
            {
                var search_clause = new SearchStatement(ViewModel.SelectedSearchField.Name, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
                // Example: base OR(A, B) plus clause C gives OR(A, B, C), base AND(A) gives AND(A,
                // C), and no base gives AND(C).
                search_expression = _initialSearchExpression switch
                {
                    OrSearchExpression => new OrSearchExpression(_initialSearchExpression.Append(search_clause).ToArray()),
                    AndSearchExpression => new AndSearchExpression(_initialSearchExpression.Append(search_clause).ToArray()),
                    _ => new AndSearchExpression(search_clause),
                };
            }

            var items = SearchFunction == null ? null : await SearchFunction(search_expression, ViewModel.RefreshOnNextSearch);
            ViewModel.Items = new ObservableCollection<object>(items ?? []);
            // The flag is cleared only after a successful search; after a failure it stays set for
            // the next try.
            ViewModel.RefreshOnNextSearch = false;
        }
        catch (OperationCanceledException e)
        {
            // A cancelled search is only logged and shows no message box.
            Logger?.LogInformation(e.Message);
        }
        catch (Exception exception)
        {
            Logger?.LogWarning(exception, exception.ToString());
            MessageBox.Show("Search Failed - " + exception.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
            // Runs in finally, so the window leaves its busy state even after a failed search.
            ViewModel.IsBusy = false;
        }
    }
}
