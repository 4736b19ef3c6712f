// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Common;

/// <summary>A value for a catalogue's field, the field named.</summary>
public partial class CatalogueFieldValue
{
    public string CatalogueId { get; set; }
    public string FieldName { get; set; }
    public string FieldValue { get; set; }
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

    /// <summary>The conditions as a metadata query: field operator "value", joined by and.</summary>
    public string GetQueryString()
        => string.Join(" and ", _conditions.Select(c => $"{c.Field} {c.Operator} \"{c.Value?.Replace("\"", "\\\"")}\""));
}

