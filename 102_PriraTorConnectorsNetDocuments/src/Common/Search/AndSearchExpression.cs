/*
 * Combines search objects so that a candidate matches only when every nested And, Or or statement
 * item evaluates true.
 */
namespace PriraTor.Connectors.NetDocuments.Common.Search;

public class AndSearchExpression : SearchExpression
{
	public AndSearchExpression(params SearchObject[] objects)
	{
		_internal = objects;
		// Evaluator is set here so that an enclosing expression can call a nested one the same way
		// as a statement.
		Evaluator = (x => Evaluate(this, x));
	}

	public static bool Evaluate(AndSearchExpression expression, object evaluation_item)
	{
		var evaluation = true;

		foreach (var item in expression)
		{
			switch (item)
			{
				case AndSearchExpression expression1: evaluation = evaluation && expression1.Evaluator(evaluation_item); break;

				case OrSearchExpression searchExpression1: evaluation = evaluation && searchExpression1.Evaluator(evaluation_item); break;

				case SearchStatement searchStatement: evaluation = evaluation && searchStatement.Evaluator(evaluation_item); break;
			}

			// Evaluation stops at the first false item; an empty expression, or one holding only
			// other item types, evaluates true.
			if (!evaluation)
				return false;
		}

		return evaluation;
	}
}
