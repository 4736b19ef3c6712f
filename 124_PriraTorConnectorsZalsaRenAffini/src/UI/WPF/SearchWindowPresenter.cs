/*
 * Drives a WPF search dialog. The presenter attaches a new SearchWindow, wires the view model's
 * Search, Cancel, Ok and Refresh commands through an exception-catching wrapper, and reacts to
 * view model property changes. The full constructor can prefill field, operator and term from a
 * preset query's first statement and keeps the other statements in _initial_search_expression. A
 * search turns field, operator and term into one statement, merges it with those kept statements
 * and passes the result to the caller-supplied SearchFunction, whose items replace the list. Ok
 * and Cancel set the window's DialogResult.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF;

/// <summary>
/// TViewModel needs a parameterless constructor because the two shorter constructors create the
/// view model themselves; the full constructor takes one from the caller instead.
/// </summary>
internal class SearchWindowPresenter<TViewModel> : PresenterWindowBaseDeprecated<TViewModel>
				where TViewModel : SearchWindowViewModel, new()
{
	public Func<SearchExpression, bool, int, IEnumerable<object>> SearchFunction { get; set; }

	public ILogger Logger { get; }

	protected SearchWindowPresenter() : this(new SearchWindow(), null)
	{
		// Each delegate is wrapped by PresenterCall so an exception goes to ExceptionHandler
		// instead of escaping the command; Ok can execute only while OkPermittedDelegate returns
		// true.
		var vm = new TViewModel
		{
			// Populate View Model Commands
			SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate)),
			CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
			OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
			RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate))
		};

		// Populate View Model Properties
		ViewModel = vm;

		// Attach Events
		AttachViewModelEvents();

		// Set Required State
		UpdateSearchOperators(ViewModel.SelectedSearchField);
	}

	public SearchWindowPresenter(ILogger logger) : this(new SearchWindow(), logger)
	{
		// Same setup as the protected constructor, but with a logger that ExceptionHandler and the
		// search use for warnings.
		var vm = new TViewModel
		{
			// Populate View Model Commands
			SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate)),
			CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
			OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
			RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate))
		};

		// Populate View Model Properties
		ViewModel = vm;

		// Attach Events
		AttachViewModelEvents();

		// Set Required State
		UpdateSearchOperators(ViewModel.SelectedSearchField);
	}

	public SearchWindowPresenter(ILogger logger,
				       TViewModel view_model,
				       SearchFormOptions form_options = null,
				       SearchExpression query = null)
		: this(new SearchWindow(), logger)
	{
		// The caller's view model is used with its own fields, operators and display members; only
		// its commands are replaced here.
		ViewModel = view_model;

		// Populate View Model Commands
		ViewModel.SearchCommand = new DelegateCommand(PresenterCall(SearchCommandDelegate));
		ViewModel.CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate));
		ViewModel.OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate);
		ViewModel.RefreshCommand = new DelegateCommand(PresenterCall(RefreshCommandDelegate));

		// Declared outside the query branch because the operator is matched again at the end,
		// after the chosen field's operator list is rebuilt.
		SearchStatement first_statement = null;
		if (query != null)
		{
			// Only top-level items that are SearchStatements are considered; the first of them
			// prefills the form, and nested expressions are never used for that.
			first_statement = query.Where(x => x is SearchStatement).Cast<SearchStatement>().FirstOrDefault();

			if (first_statement != null)
			{
				// Field names are matched case-sensitively, with their dots as the query stores
				// them (slashes); no match leaves the field null, and the first field is used.
				ViewModel.SelectedSearchField = view_model.SearchFields?.FirstOrDefault(x =>
					string.Equals(x.Name?.Replace(".", "/"), first_statement.Field));

				// This matches against the operators already on the view model, which may not be
				// the ones for the chosen field; the operator is matched again once the list for
				// the chosen field is built below.
				ViewModel.SelectedSearchOperator =
					view_model.SearchOperators?.FirstOrDefault(x => x.Type == first_statement.Comparison);

				ViewModel.SearchTerm = first_statement.Value;
			}

			// The remaining statements need to be the base for the return search expression
			var remaining_statements = query.Where(x => x != first_statement).ToArray();

			// Any query that is not an OrSearchExpression keeps its remaining statements in an
			// AndSearchExpression. Example: Or(a, b, c) with a as first statement keeps Or(b, c),
			// and a later search on the form's a' sends Or(b, c, a'). With no statement found,
			// nothing is removed.
			if (!(query is AndSearchExpression))
				_initial_search_expression = query is OrSearchExpression ? new OrSearchExpression(remaining_statements) : new AndSearchExpression(remaining_statements);
			else
				_initial_search_expression = new AndSearchExpression(remaining_statements);
		}
		else
		{
			// Without a query, form options pick the field and the sort column by exact name, with
			// no dot-to-slash conversion.
			if (form_options != null)
			{
				ViewModel.SelectedSearchField = ViewModel.SearchFields?.FirstOrDefault(x =>
					string.Equals(x.Name, form_options.SearchField));
				ViewModel.SortingDisplayMember = ViewModel.DisplayMembers?.FirstOrDefault(x =>
					string.Equals(x.Name, form_options.SortField));
			}
		}

		// The sort order is applied before the fallback below, so it reaches only a column that
		// was matched or already selected on the view model, never one picked as fallback.
		if (form_options != null)
		{
			if (ViewModel.SortingDisplayMember != null)
				ViewModel.SortingDisplayMember.SortOrder = form_options.SortOrder;
		}

		// Fallbacks select the first field and column; a list that is set but empty makes First
		// throw.
		ViewModel.SelectedSearchField = ViewModel.SelectedSearchField ?? ViewModel.SearchFields?.First();
		ViewModel.SortingDisplayMember = ViewModel.SortingDisplayMember ?? ViewModel.DisplayMembers?.First();

		AttachViewModelEvents();

		// Rebuilding the operators for the final field resets the selected operator to the list's
		// first entry, which is why the query's comparison is matched again next.
		UpdateSearchOperators(ViewModel.SelectedSearchField);

		// The query's comparison is kept when the field's list offers it; otherwise the first
		// operator stays selected.
		if (first_statement != null)
			ViewModel.SelectedSearchOperator =
				ViewModel.SearchOperators?.FirstOrDefault(x => x.Type == first_statement.Comparison) ?? ViewModel.SelectedSearchOperator;
	}

	public SearchExpression _initial_search_expression;

	private SearchWindowPresenter(Window parent, ILogger logger)
	{
		// Runs before the body of every public constructor, so the view exists before the view
		// model is set.
		AttachView(parent);
		Logger = logger;
	}

	protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// A new SelectedItem re-evaluates whether Ok can execute, a new field rebuilds its
		// operators, and a new item list refreshes ItemsCount, which is null when Items is null.
		switch (e.PropertyName)
		{
			case nameof(ViewModel.SelectedItem):
				((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
				break;

			case nameof(ViewModel.SelectedSearchField):
				UpdateSearchOperators(ViewModel.SelectedSearchField);
				break;

			case nameof(ViewModel.Items):
				ViewModel.ItemsCount = ViewModel.Items?.Count;
				break;
		}
	}

	private void UpdateSearchOperators(SearchField search_field)
	{
		// The field's data type chooses the operators: six comparisons for Number, Equals and Not
		// Equals for Boolean, three text matches for String; a null field or any other type leaves
		// the list null.
		ViewModel.SearchOperators = search_field?.DataType switch
		{
			FieldDataTypes.Number => new List<SearchOperator>
			{
				new("Equals", "Equals", SearchOperatorTypes.Equals),
				new("Not Equals", "Not Equals", SearchOperatorTypes.NotEquals),
				new("Less Than", "Less Than", SearchOperatorTypes.LessThan),
				new("Less Than Or Equals", "Less Than Or Equals", SearchOperatorTypes.LessThanOrEquals),
				new("Greater Than", "Greater Than", SearchOperatorTypes.GreatherThan),
				new("Greater Than Or Equals", "Greater Than Or Equals", SearchOperatorTypes.GreatherThanOrEquals)
			},
			FieldDataTypes.Boolean => new List<SearchOperator>
			{
				new("Equals", "Equals", SearchOperatorTypes.Equals),
				new("Not Equals", "Not Equals", SearchOperatorTypes.NotEquals)
			},
			FieldDataTypes.String => new List<SearchOperator>
			{
				new("Contains", "Contains", SearchOperatorTypes.Contains),
				new("StartsWith", "Starts With", SearchOperatorTypes.StartsWith),
				new("EndsWith", "Ends With", SearchOperatorTypes.EndsWith)
			},
			_ => null
		};

		// The first operator becomes selected, e.g. Equals for a Number field; with a null list
		// the selection is null too.
		ViewModel.SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault();
	}

	private Action PresenterCall(Action func)
	{
		// The returned action catches everything; an AggregateException is reduced to the first
		// inner exception of its flattened form before ExceptionHandler sees it.
		return () =>
			{
				try
				{
					func.Invoke();
				}
				catch (AggregateException e)
				{
					ExceptionHandler(e.Flatten().InnerException);
				}
				catch (Exception exception)
				{
					// Pass the Exception to the Handler so it can deal with it appropriately
					ExceptionHandler(exception);
				}
			};
	}

	[SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
	public void ExceptionHandler(Exception ex)
	{
		// We want to une-nest Task unit of Work so we wrap it as We run Async methods...
		if (ex is AggregateException aex)
			ex = aex.Flatten().InnerException;

		// Log
		Logger.LogWarning(ex, ex.ToString());
		// After logging, the user sees only the exception message in a modal error box with an
		// empty title.
		MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
	}

	public void SearchCommandDelegate()
	{
		try
		{
			// IsBusy is cleared in finally, so it goes back to false even when the search fails or
			// is cancelled.
			ViewModel.IsBusy = true;

			if (ViewModel.SortingDisplayMember != null)
			{
				ViewModel.SortingDisplayMember.Name.Replace(".", "/");
			}

			// The clause stays null unless there is a term, a named field and an operator that
			// fits the field's data type; an operator that does not fit yields no clause.
			var search_clause = (SearchStatement) null;
			if (!string.IsNullOrEmpty(ViewModel.SearchTerm))
			{
				if (!string.IsNullOrEmpty(ViewModel.SelectedSearchField?.Name))
				{
					// Dots in field names become slashes in the query, the same form the
					// constructor converts to when matching a preset statement.
					var field = ViewModel.SelectedSearchField.Name.Replace(".", "/");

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
									search_clause = new SearchStatement(field, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
									break;
							}

							break;
						case FieldDataTypes.Boolean:
							switch (ViewModel.SelectedSearchOperator.Type)
							{
								case SearchOperatorTypes.Equals:
								case SearchOperatorTypes.NotEquals:
									search_clause = new SearchStatement(field, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
									break;
							}

							break;
						case FieldDataTypes.String:
							{
								switch (ViewModel.SelectedSearchOperator.Type)
								{
									case SearchOperatorTypes.Contains:
									case SearchOperatorTypes.StartsWith:
									case SearchOperatorTypes.EndsWith:
										search_clause = new SearchStatement(field, ViewModel.SelectedSearchOperator.Type, ViewModel.SearchTerm);
										break;
								}
								break;
							}
					}
				}
			}

			// With no valid clause the search runs with the preset query's remaining statements
			// (null when no query was preset).
			SearchExpression search_expression = _initial_search_expression;

			// A valid clause is appended to the preset statements, keeping their And or Or type;
			// with no preset expression it becomes the only statement of an AndSearchExpression.
			if (search_clause != null)
			{
				switch (_initial_search_expression)
				{
					case AndSearchExpression:
						search_expression = new AndSearchExpression(_initial_search_expression?.Append(search_clause).ToArray());
						break;
					case OrSearchExpression:
						search_expression = new OrSearchExpression(_initial_search_expression?.Append(search_clause).ToArray());
						break;
					default:
						search_expression = new AndSearchExpression(search_clause);
						break;
				}
			}

			// The search function receives the expression, the refresh flag and the page size;
			// with no function set, the result is an empty list.
			var items = SearchFunction?.Invoke(search_expression, ViewModel.RefreshOnNextSearch, ViewModel.PagingSize) ?? Array.Empty<object>();

			var observableCollection = new ObservableCollection<object>(items?.ToList() ?? new List<object>());
			ViewModel.Items = observableCollection;

			// The refresh request is consumed only by a search that completes; after an exception
			// it stays set for the next try.
			ViewModel.RefreshOnNextSearch = false;
		}
		catch (AggregateException aggregateException)
		{
			// A cancellation among the inner exceptions is logged as information and ends the
			// handling, so inner exceptions after it are not reported; each other one gets a
			// warning and a message box.
			foreach (var exception in aggregateException.Flatten().InnerExceptions)
			{
				switch (exception)
				{
					case OperationCanceledException e:
						Logger.LogInformation(e.Message);
						return;
					default:
						Logger.LogWarning(exception, exception.ToString());
						MessageBox.Show("Search Failed - " + exception.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
						break;
				}
			}
		}
		catch (Exception exception)
		{
			Logger.LogWarning(exception, exception.ToString());
			MessageBox.Show("Search Failed - " + exception.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
		}
		finally
		{
			((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();

			// Runs after success, failure and cancellation alike; Ok's CanExecute is re-raised
			// just before because the items may have changed.
			ViewModel.IsBusy = false;
		}
	}

	public void RefreshCommandDelegate() => ViewModel.RefreshOnNextSearch = true;

	public void OkCommandDelegate() => View.DialogResult = true;

	public bool OkPermittedDelegate()
	{
		// Ok is enabled only while a result row is selected; OnViewModelPropertyChanged re-raises
		// this check when SelectedItem changes.
		return ViewModel.SelectedItem != null;
	}

	public void CancelCommandDelegate() => View.DialogResult = false;
}
