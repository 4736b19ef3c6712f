/*
 * Runs a list of rules against one model and gathers every rule's failures into one flat sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Validation
{    
    public class ModelValidator<TModel>
    {
        public IEnumerable<ValidationFailureResult> GetFailures(TModel item)
        {
            // This is lazy: rules run only when the result is enumerated, and they run in list
            // order.
            return Rules.SelectMany(rule => rule.Execute(item));
        }

        public ModelValidator<TModel> AddRule(IValidationRule<TModel> rule)
        {
            Rules.Add(rule);
            return this;
        }

        public List<IValidationRule<TModel>> Rules { get; } = new List<IValidationRule<TModel>>();
    }
}
