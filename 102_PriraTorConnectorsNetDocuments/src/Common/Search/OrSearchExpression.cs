/*
 * Combines child search objects with a logical OR. The expression matches an item as soon as any
 * recognised child's Evaluator returns true, and children of other types are skipped.
 */
namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public class OrSearchExpression : SearchExpression
    {
        public OrSearchExpression(params SearchObject[] objects)
        {
            _internal = objects;
            Evaluator = x => Evaluate(this, x);
        }

        public static bool Evaluate(OrSearchExpression expression, object evaluation_item)
        {
            // Starts false, so an expression with no children matches no item.
            var final_result = false;
            foreach (var search_object in expression)
            {
                switch (search_object)
                {
                    case AndSearchExpression search_expression:
                        final_result = final_result || search_expression.Evaluator(evaluation_item);
                        break;
                    case OrSearchExpression search_expression:
                        final_result = final_result || search_expression.Evaluator(evaluation_item);
                        break;
                    case SearchStatement search_statement:
                        final_result = final_result || search_statement.Evaluator(evaluation_item);
                        break;
                }

                // Returns at the first child that matches, so later children's evaluators never
                // run for this item.
                if (final_result) return final_result;
            }

            return final_result;
        }
    }
}
