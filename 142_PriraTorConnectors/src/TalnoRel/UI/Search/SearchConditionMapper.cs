using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search;

/// <summary>
/// Missing from the shipped part: turns the search window's conditions into the service's query text. Each
/// condition's field id (a display member path) is taken back to its field, named as the search API names it, and
/// written as field.operator("value"); conditions are joined with commas, as the services join the preset filter.
/// No condition gives an empty query.
/// </summary>
public class SearchConditionMapper<TApiFieldsMapper, TDisplayFieldsMapper, TField>
    where TApiFieldsMapper : SearchApiFieldsMapper<TField>, new()
    where TDisplayFieldsMapper : IDisplayFieldsMapper<TField>, new()
    where TField : struct, Enum
{
    private readonly TApiFieldsMapper _apiFieldsMapper = new();
    private readonly TDisplayFieldsMapper _displayFieldsMapper = new();

    public string MapSearchConditions(IReadOnlyList<FieldSearchCondition> search_conditions) =>
        string.Join(",", search_conditions.Select(MapSearchCondition));

    private string MapSearchCondition(FieldSearchCondition condition)
    {
        var field = _apiFieldsMapper.Map(_displayFieldsMapper.EnumFromId(condition.Field.Id));
        return $"{field}.{condition.Operator.Id}(\"{condition.Value.Replace("\"", "\\\"")}\")";
    }
}
