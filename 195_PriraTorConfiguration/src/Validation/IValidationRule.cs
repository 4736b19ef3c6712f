/*
 * One validation check over TModel; Execute yields the failure results found.
 */
using System.Collections.Generic;

namespace PriraTor.Configuration.Validation
{
    public interface IValidationRule<TModel>
    {
        IEnumerable<ValidationFailureResult> Execute(TModel model);
    }
}
