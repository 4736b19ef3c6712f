/*
 * Turns a parsed query tree into the ECM API's expression model, resolving each condition's field
 * name and operator label to server IDs. ConvertExpression dispatches on node type, and
 * conjunctions recurse into their children in order. Each condition makes two lookups, awaited one
 * after another: first a searchable field definition by name, then an operator valid for that
 * field's definition ID. A name that matches nothing ends the whole conversion with an exception.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Exceptions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery;

public class ExpressionConverter
{
    private readonly EcmHttpClient _apiClient;

    public ExpressionConverter(EcmHttpClient api_client)
    {
        _apiClient = api_client;
    }

    /// <summary>
    /// Only the two node types built by QueryParser are handled; any other IQueryExpression, and a
    /// null expression, falls through to the NotSupportedException.
    /// </summary>
    public async Task<IExpression> ConvertExpression(IQueryExpression expression)
    {
        switch (expression)
        {
            case ConditionExpression condition:
                return await ConvertConditionExpression(condition).ConfigureAwait(false);
            case ConjunctionExpression conjunction:
                return await ConvertConjunctionExpression(conjunction).ConfigureAwait(false);
        }

        throw new NotSupportedException();
    }

    public async Task<IExpression> ConvertConjunctionExpression(ConjunctionExpression conjunction)
    {
        // Children are converted and added in their input order, so the API receives the operands
        // left to right as they were parsed.
        var converted_conjunction = new ExpressionConjunction
        {
            Conjunction = LogicalOperatorConverter.ConvertToString(conjunction.Conjunction),
            Expressions = new List<IExpression>()
        };

        foreach (var expression in conjunction.Expressions)
        {
            var converted_expression = await ConvertExpression(expression).ConfigureAwait(false);
            converted_conjunction.Expressions.Add(converted_expression);
        }

        if (converted_conjunction.Expressions.Count > 1)
        {
            // Wrap conjunction expression in outer parentheses
            return new ExpressionGroup
            {
                Expression = converted_conjunction
            };
        }
        else
        {
            // With zero or one child no group is added, since the conjunction operator has nothing
            // to join.
            return converted_conjunction;
        }
    }

    public async Task<ExpressionCondition> ConvertConditionExpression(ConditionExpression condition)
    {
        var search_field = await GetSearchFieldByName(condition.Field).ConfigureAwait(false);
        // The operator lookup needs the field's Definition.Id, which GetSearchFieldByName requests
        // by expanding "definition".
        var search_operator = await GetSearchOperatorByName(search_field.Definition.Id, condition.Operator)
            .ConfigureAwait(false);

        // Name and Label keep the user's spelling from the query, while the IDs come from the
        // matched API records; the value is passed through unchanged.
        var converted_condition = new ExpressionCondition
        {
            Field = new ExpressionField
            {
                Name = condition.Field,
                Id = search_field.Id
            },
            Operator = new PriraTor.ObjectiveEcmApi.Models.Operator
            {
                Label = condition.Operator,
                Id = search_operator.Id
            },
            Value = new ExpressionValue
            {
                Value = condition.Value
            }
        };

        return converted_condition;
    }

    private async Task<PriraTor.ObjectiveEcmApi.Models.Responses.ResponseFieldDefinition> GetSearchFieldByName(
        string field_name)
    {
        var options = new ListFieldDefinitionsOptions
        {
            Name = field_name,
            Searchable = true,
            Expand = new string[1]
            {
                "definition"
            }
        };

        // Pages of 100 are scanned for a name equal to the requested one, ignoring case under the
        // current culture, so only an exact name is accepted from whatever the server returns for
        // the Name filter.
        await foreach (var page in _apiClient.FieldDefinitions(options, 100).ConfigureAwait(false))
        {
            var field = page.Content.FirstOrDefault(f => string.Equals(f.Name, field_name,
                StringComparison.CurrentCultureIgnoreCase));
            if (field != null)
            {
                return field;
            }
        }

        // Reached when every page has been scanned without an exact match.
        throw new SearchFieldNotFound(field_name);
    }

    private async Task<Operator> GetSearchOperatorByName(
        string field_type_id,
        string operator_name)
    {
        var options = new ListSearchOperatorsOptions
        {
            TypeId = field_type_id
        };

        // Operators are listed for the field's type ID in pages of 200, and the first label
        // matching case-insensitively is returned.
        await foreach (var page in _apiClient.ListSearchOperators(options, 200).ConfigureAwait(false))
        {
            var @operator = page.Content.FirstOrDefault(o => string.Equals(o.Label, operator_name,
                StringComparison.CurrentCultureIgnoreCase));
            if (@operator != null)
            {
                return @operator;
            }
        }

        throw new SearchOperatorNotFound(operator_name);
    }

    /// <summary>
    /// Builds a one-off converter for a single tree.
    /// </summary>
    public static Task<IExpression> Convert(EcmHttpClient api_client, IQueryExpression expression)
    {
        return new ExpressionConverter(api_client).ConvertExpression(expression);
    }
}
