/*
 * Rebuilds a search tree node by node. ConvertExpression makes a new node of the same And or Or
 * kind, and ConvertSearchObjects fills it by walking the old node's children, recursing into
 * nested And and Or nodes and keeping SearchStatement children as they are.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

public class SearchExpression : SearchExpression<SearchObject>
{
    public static SearchExpression? ConvertExpression(SearchExpression? expression)
    {
        // Null, or a node that is neither And nor Or, gives null.
        return expression switch
        {
            AndSearchExpression and_expression => new AndSearchExpression(ConvertSearchObjects(and_expression)),
            OrSearchExpression or_expression => new OrSearchExpression(ConvertSearchObjects(or_expression)),
            _ => null
        };
    }

    public static SearchObject[] ConvertSearchObjects(SearchExpression expression)
    {
        var search_objs = new List<SearchObject>();
        foreach (var expr in expression)
        {
            // Children of any other kind are dropped from the result.
            switch (expr)
            {
                case AndSearchExpression and_expression:
                    search_objs.Add(ConvertExpression(and_expression)!);
                    break;
                case OrSearchExpression or_expression:
                    search_objs.Add(ConvertExpression(or_expression)!);
                    break;
                case SearchStatement search_statement:
                    search_objs.Add(search_statement);
                    break;
            }
        }

        return search_objs.ToArray();
    }
}
