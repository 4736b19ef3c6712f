/*
 * Holds the state of one criteria row for WPF binding: whether it is enabled, the conjunction, the
 * available fields and operators with the chosen one of each, and the entered value. Setters go
 * through the ObservableObject helpers, whose change events the presenter listens to, and
 * ToExpression turns the row into a search condition.
 */
#nullable enable
using System.Collections.Generic;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

internal sealed class SearchCriteriaRowViewModel : ObservableObject
{
    private bool _enabled;
    private string? _selectedConjunction;
    private IReadOnlyList<FieldViewModel>? _fields;
    private FieldViewModel? _selectedField;
    private IReadOnlyList<OperatorViewModel>? _operators;
    private OperatorViewModel? _selectedOperator;
    private string? _value;

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    public string? SelectedConjunction
    {
        get => _selectedConjunction;
        set => SetProperty(ref _selectedConjunction, value);
    }

    public IReadOnlyList<FieldViewModel>? Fields
    {
        get => _fields;
        set => SetProperty(ref _fields, value);
    }

    public FieldViewModel? SelectedField
    {
        get => _selectedField;
        set => SetProperty(ref _selectedField, value);
    }

    public IReadOnlyList<OperatorViewModel>? Operators
    {
        get => _operators;
        set => SetProperty(ref _operators, value);
    }

    public OperatorViewModel? SelectedOperator
    {
        get => _selectedOperator;
        set => SetProperty(ref _selectedOperator, value);
    }

    public string? Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }

    /// <summary>
    /// A fixed list; SelectConjunction in the presenter matches saved values against it and
    /// defaults to its first entry, "and".
    /// </summary>
    public IReadOnlyList<string> Conjunctions { get; } = new[]
    {
        "and", "or"
    };

    /// <summary>
    /// Builds the condition from the selected definitions. Any missing field, operator or value
    /// becomes an empty string rather than null, so an incomplete row still yields a complete
    /// object.
    /// </summary>
    public ExpressionCondition ToExpression()
    {
        var field    = SelectedField?.Definition;
        var ooperator    = SelectedOperator?.Definition;

        return new ExpressionCondition
        {
            Field = new ExpressionField
            {
                Id     = field?.Id ?? string.Empty,
                Name   = field?.Name ?? string.Empty
            },
            Operator = new Operator
            {
                Id     = ooperator?.Id ?? string.Empty,
                Label  = ooperator?.Label ?? string.Empty,
            },
            Value = new ExpressionValue
            {
                Value  = Value ?? string.Empty
            }
        };
    }
}
