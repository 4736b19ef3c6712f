/*
 * Builds a work task search tree from WorkTaskSearchOptions: its FilterExpression is parsed and
 * mapped only when the caller passes use_filter_expression, with WorkTaskSearchElementFieldMapper
 * resolving field names case-insensitively, and TaskNumber, TaskStatus and WorkSystem become
 * exact-match conditions. The expression and that condition group are joined with And, while the
 * group itself uses the options' LogicalOperator. Blank or unknown field names in the expression
 * make the field mapper throw ArgumentOutOfRangeException.
 */
using PriraTor.Connectors.Shared.Search;
using PriraTor.Connectors.Shared.Search.Execution;
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class WorkTaskSearchElementFieldMapper : ISearchElementFieldMapper<WorkTaskSearchFields>
{
    public WorkTaskSearchFields Map(string? field_name)
    {
        // An expression may name any of these twelve fields, though the predefined options cover
        // only TaskNumber, Status and WorkSystem; lower-casing lets "StageCode" and "stagecode"
        // match alike.
        return field_name?.ToLower() switch
        {
            "description" => WorkTaskSearchFields.Description,
            "editedtasknumber" => WorkTaskSearchFields.EditedTaskNumber,
            "narration" => WorkTaskSearchFields.Narration,
            "percentcomplete" => WorkTaskSearchFields.PercentComplete,
            "stagecode" => WorkTaskSearchFields.StageCode,
            "stagedescription" => WorkTaskSearchFields.StageDescription,
            "status" => WorkTaskSearchFields.Status,
            "statusdescription" => WorkTaskSearchFields.StatusDescription,
            "tasknumber" => WorkTaskSearchFields.TaskNumber,
            "typecode" => WorkTaskSearchFields.TypeCode,
            "typedescription" => WorkTaskSearchFields.TypeDescription,
            "worksystem" => WorkTaskSearchFields.WorkSystem,
            null or "" => throw new ArgumentOutOfRangeException("Task search field is blank"),
            _ => throw new ArgumentOutOfRangeException($"Task search field {field_name} is not recognised"),
        };
    }
}

internal sealed class WorkTaskSearchMapper
{
    private readonly SearchElementMapper<WorkTaskSearchFields> _searchElementMapper =
        new(new WorkTaskSearchElementFieldMapper());

    private readonly SearchParser _searchParser = new();

    /// <summary>
    /// Both the flag and a non-empty FilterExpression are needed; with the flag false, an
    /// expression on the options is ignored and only the predefined conditions remain.
    /// </summary>
    public ISearchElement<WorkTaskSearchFields> Map(WorkTaskSearchOptions search_params, bool use_filter_expression)
    {
        var searchElements = new List<ISearchElement<WorkTaskSearchFields>>();

        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            var element = _searchParser.Parse(search_params.FilterExpression);
            var mappedElement = _searchElementMapper.Map(element);

            searchElements.Add(mappedElement);
        }

        var searchParams = MapPredefinedSearchFields(search_params);

        // The predefined group is nullable by declaration, so this check keeps a null out of what
        // Reduce receives.
        if (searchParams is not null)
        {
            searchElements.Add(searchParams);
        }

        return SearchBuilder.Reduce(LogicalOperators.And, [.. searchElements]);
    }

    private static ISearchElement<WorkTaskSearchFields>? MapPredefinedSearchFields(WorkTaskSearchOptions search_params)
    {
        var searchElements = new List<ISearchElement<WorkTaskSearchFields>>();

        // Every predefined condition here uses Equals rather than Contains, so a TaskNumber of
        // "42" matches only a task numbered exactly "42".
        if (!string.IsNullOrEmpty(search_params.TaskNumber))
        {
            var condition = new SearchCondition<WorkTaskSearchFields>
            {
                Field = WorkTaskSearchFields.TaskNumber,
                Operator = SearchOperators.Equals,
                Value = search_params.TaskNumber
            };

            searchElements.Add(condition);
        }

        // TaskStatus on the options maps to the Status search field, not to StatusDescription.
        if (!string.IsNullOrEmpty(search_params.TaskStatus))
        {
            var condition = new SearchCondition<WorkTaskSearchFields>
            {
                Field = WorkTaskSearchFields.Status,
                Operator = SearchOperators.Equals,
                Value = search_params.TaskStatus
            };

            searchElements.Add(condition);
        }

        if (!string.IsNullOrEmpty(search_params.WorkSystem))
        {
            var condition = new SearchCondition<WorkTaskSearchFields>
            {
                Field = WorkTaskSearchFields.WorkSystem,
                Operator = SearchOperators.Equals,
                Value = search_params.WorkSystem
            };

            searchElements.Add(condition);
        }

        return SearchBuilder.Reduce(search_params.LogicalOperator, [.. searchElements]);
    }
}
