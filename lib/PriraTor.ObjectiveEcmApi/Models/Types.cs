// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Models;

public partial class ExpressionCondition : IExpression
{
    [JsonProperty("type")] public string Type => "condition";
    public ExpressionField Field { get; set; }
    public Operator Operator { get; set; }
    public ExpressionValue Value { get; set; }
}

public class ExpressionField
{
    public string Id { get; set; }
    public string Name { get; set; }
}

public class ExpressionValue
{
    public string Value { get; set; }
}

public partial class ExpressionConjunction : IExpression
{
    [JsonProperty("type")] public string Type => "conjunction";
    /// <summary>"and" or "or".</summary>
    public string Conjunction { get; set; }
    public IList<IExpression> Expressions { get; set; }
}

/// <summary>An expression in brackets, so that its and/or binds as one term.</summary>
public partial class ExpressionGroup : IExpression
{
    [JsonProperty("type")] public string Type => "group";
    public IExpression Expression { get; set; }
}

public partial class Operator
{
    public string Id { get; set; }
    public string Label { get; set; }
    /// <summary>The field type definition the operator applies to.</summary>
    public ObjectDefinition FieldType { get; set; }
}

public partial class SearchOptions
{
    public IReadOnlyList<ObjectDefinition> Definitions { get; set; }
    public string[] Expand { get; set; }
    public IExpression Filter { get; set; }
    public bool IncludeUnpublished { get; set; }
    public string Search { get; set; }
    public bool SearchContent { get; set; }
    public bool SearchMetadata { get; set; }
    public int? MaxResults { get; set; }
    public int? Start { get; set; }
    public int? Size { get; set; }

    /// <summary>A copy asking for one page of the hits.</summary>
    internal SearchOptions WithRange(int start, int size)
    {
        var copy = (SearchOptions) MemberwiseClone();
        copy.Start = start;
        copy.Size = MaxResults is > 0 and var max ? Math.Min(size, Math.Max(0, max - start)) : size;
        return copy;
    }
}

public partial class PageRange
{
    public long StartIndex { get; set; }
    public long EndIndex { get; set; }
    public long Count => EndIndex - StartIndex + 1;

    /// <summary>The range of count items from start_index (EndIndex is inclusive).</summary>
    public static PageRange FromCount(long start_index, long count) => new() { StartIndex = start_index, EndIndex = start_index + count - 1 };
}

public partial class ObjectDefinition
{
    public string Id { get; set; }
}

