/*
 * Combines child search objects with a logical AND. Evaluate walks the children, and the
 * expression matches an item only when each recognised child's Evaluator returns true.
 */
namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public class AndSearchExpression : SearchExpression
    {
        public AndSearchExpression(params SearchObject[] objects)
        {
            _internal = objects;
            Evaluator = x => Evaluate(this, x);
        }

        public static bool Evaluate(AndSearchExpression expression, object evaluation_item)
        {
            // Starts true, so an expression with no children matches any item.
            var final_result = true;
            foreach (var search_object in expression)
                switch (search_object)
                {
                    case AndSearchExpression search_expression:
                        // Once the result is false, && skips calling later evaluators, though the
                        // loop still runs to the end.
                        final_result = final_result && search_expression.Evaluator(evaluation_item);
                        break;
                    case OrSearchExpression search_expression:
                        final_result = final_result && search_expression.Evaluator(evaluation_item);
                        break;
                    case SearchStatement search_statement:
                        final_result = final_result && search_statement.Evaluator(evaluation_item);
                        break;
                }

            return final_result;
        }
    }
}
