/*
 * Drives one criteria row. It fills its view model's field and operator lists from
 * SearchDefinitionsCache, and re-selects the conjunction, field and operator by name whenever
 * those lists change. PopulateFields runs when the object type changes, ApplyDefaults restores a
 * saved row, and SaveSettings captures the row again. A user's field choice reloads the operators,
 * but _ignoreEventsCounter mutes that reload while the presenter sets values itself.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.UI.Wpf;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

#region PRESENTER

internal sealed class SearchCriteriaRowPresenter : PresenterBase<SearchCriteriaRowViewModel, System.Windows.FrameworkElement>
{
    private readonly SearchDefinitionsCache _searchDefinitionsCache;
    private readonly ILogger _logger;
    /// <summary>
    /// Stays above zero while PopulateFields or ApplyDefaults runs, so their own field changes do
    /// not start a second operator reload. Because it is a counter, overlapping calls stay muted
    /// until the last one ends.
    /// </summary>
    private int _ignoreEventsCounter;

    public SearchCriteriaRowPresenter(SearchDefinitionsCache search_definitions_cache, ILogger logger)
    {
        _searchDefinitionsCache = search_definitions_cache;
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        ViewModel = new SearchCriteriaRowViewModel
        {
            Enabled  = true,
            SelectedConjunction = "and"
        };
    }

    protected override void OnAttachViewEvents()
    {
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    public SearchCriteriaRowViewModel GetViewModel()
    {
        return ViewModel;
    }

    /// <summary>
    /// PopulateSearchOperators logs its own errors, so none escape this async void handler; the
    /// reload runs without cancellation.
    /// </summary>
    protected override async void OnViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);

        if(_ignoreEventsCounter > 0)
            return;

        switch(e.PropertyName)
        {
            case nameof(SearchCriteriaRowViewModel.SelectedField):
                await PopulateSearchOperators(CancellationToken.None);
                break;
        }
    }

    /// <summary>
    /// Example: with Title selected, a new type that also has Title keeps it; otherwise the first
    /// field is taken. A null type empties both lists. Errors are logged, not rethrown.
    /// </summary>
    public async Task PopulateFields(ResponseObjectType? type_definition, CancellationToken cancellation_token)
    {
        _ignoreEventsCounter++;

        try
        {
            if(type_definition == null)
            {
                ClearFields();
                ClearOperators();
                return;
            }

            // Read before Fields is replaced, while the old selection still exists.
            var field_name   = ViewModel.SelectedField?.Definition?.Name;
            var operator_name = ViewModel.SelectedOperator?.Definition?.Label;

            var search_fields = await _searchDefinitionsCache.GetSearchFields(type_definition, cancellation_token);

            ViewModel.Fields = search_fields
                .Select(FieldViewModel.FromDefinition)
                .ToArray();

            // Must come before operator loading, which reads SelectedField.
            SelectField(field_name);

            await PopulateSearchOperators(cancellation_token);
            SelectOperator(operator_name);
        }
        catch(Exception ex)
        {
            _logger.LogError("Populate fields failed. Ex={ex}", ex);
        }
        finally
        {
            // In finally so an error or early return cannot leave events muted.
            _ignoreEventsCounter--;
        }
    }

    /// <summary>
    /// Sets the field, then loads operators, then picks the operator, since each step needs the one
    /// before it. There is no catch here, and Fields must already be loaded or the saved field
    /// cannot be matched.
    /// </summary>
    public async Task ApplyDefaults(SavedSearchCriteriaRow defaults, CancellationToken cancellation_token)
    {
        _ignoreEventsCounter++;

        try
        {
            ViewModel.Enabled   = defaults.Enabled;
            SelectConjunction(defaults.Conjunction);
            SelectField(defaults.Field);
            await PopulateSearchOperators(cancellation_token);
            SelectOperator(defaults.Operator);
            ViewModel.Value     = defaults.Value ?? string.Empty;
        }
        finally
        {
            _ignoreEventsCounter--;
        }
    }

    /// <summary>
    /// Case-insensitive match with a fallback: "OR" selects "or", while "xor" matches nothing, so
    /// the fallback picks "and". A null or empty input keeps the current choice if one is set.
    /// </summary>
    private void SelectConjunction(string? conjunction)
    {
        if(!string.IsNullOrEmpty(ViewModel.SelectedConjunction) && string.Equals(ViewModel.SelectedConjunction, conjunction, StringComparison.CurrentCultureIgnoreCase))
            return;

        if(!string.IsNullOrEmpty(conjunction))
        {
            ViewModel.SelectedConjunction = ViewModel.Conjunctions?.FirstOrDefault(x => string.Equals(x, conjunction, StringComparison.CurrentCultureIgnoreCase));
        }

        ViewModel.SelectedConjunction ??= ViewModel.Conjunctions?.FirstOrDefault();
    }

    /// <summary>
    /// Keeps a current field whose name matches, else looks one up by name, else falls back to the
    /// first field in Fields.
    /// </summary>
    private void SelectField(string? field_name)
    {
        if(ViewModel.SelectedField != null && string.Equals(ViewModel.SelectedField.Name, field_name, StringComparison.CurrentCultureIgnoreCase))
            return;

        if(!string.IsNullOrEmpty(field_name))
        {
            ViewModel.SelectedField = ViewModel.Fields?.FirstOrDefault(x => string.Equals(x.Name, field_name, StringComparison.CurrentCultureIgnoreCase));
        }

        ViewModel.SelectedField ??= ViewModel.Fields?.FirstOrDefault();
    }

    /// <summary>
    /// Re-selects the previous operator by name where it still exists. Without a field, operators
    /// are cleared. On failure the error is logged and the old operator list stays.
    /// </summary>
    private async Task PopulateSearchOperators(CancellationToken cancellation_token)
    {
        try
        {
            var field_definition = ViewModel.SelectedField?.Definition;

            if(field_definition == null)
            {
                ClearOperators();
                return;
            }

            var selected_operator = ViewModel.SelectedOperator?.Name;

            var search_operators = await _searchDefinitionsCache.GetSeachOperators(field_definition, cancellation_token);

            ViewModel.Operators = search_operators
                .Select(OperatorViewModel.FromDefinition)
                .ToArray();

            SelectOperator(selected_operator);
        }
        catch(Exception ex)
        {
            _logger.LogError("Populate operators failed. Ex={ex}", ex);
        }
    }

    private void SelectOperator(string? operator_name)
    {
        if(ViewModel.SelectedOperator != null && string.Equals(ViewModel.SelectedOperator.Name, operator_name, StringComparison.CurrentCultureIgnoreCase))
            return;

        if(!string.IsNullOrEmpty(operator_name))
        {
            ViewModel.SelectedOperator = ViewModel.Operators?.FirstOrDefault(x => string.Equals(x.Name, operator_name, StringComparison.CurrentCultureIgnoreCase));
        }

        ViewModel.SelectedOperator ??= ViewModel.Operators?.FirstOrDefault();
    }

    public void ClearFields()
    {
        ViewModel.SelectedField = null;
        ViewModel.Fields        = null;
    }

    public void ClearOperators()
    {
        ViewModel.SelectedOperator = null;
        ViewModel.Operators        = null;
    }

    /// <summary>
    /// A missing field, operator or value becomes an empty string; Conjunction can stay null.
    /// </summary>
    public SavedSearchCriteriaRow SaveSettings()
    {
        return new SavedSearchCriteriaRow
        {
            Enabled      = ViewModel.Enabled,
            Conjunction  = ViewModel.SelectedConjunction,
            Field        = ViewModel.SelectedField?.Name ?? string.Empty,
            Operator     = ViewModel.SelectedOperator?.Name ?? string.Empty,
            Value        = ViewModel.Value ?? string.Empty
        };
    }
}

#endregion
