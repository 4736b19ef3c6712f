// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Common;

public partial class CatalogueFieldValue
{
}

public partial class SearchCondition
{
    public SearchCondition(string field, string @operator, string value)
    {
        Field = field;
        Operator = @operator;
        Value = value;
    }

    /// <summary>A field name or id.</summary>
    public string Field { get; }
    /// <summary>An operator label.</summary>
    public string Operator { get; }
    public string Value { get; }
}

/// <summary>Search conditions that all must hold.</summary>
public partial class SearchConditions
{
    private readonly List<SearchCondition> _conditions = new();

    public IReadOnlyList<SearchCondition> Conditions => _conditions;

    public SearchConditions And(SearchCondition condition)
    {
        _conditions.Add(condition);
        return this;
    }
}

