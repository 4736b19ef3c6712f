/*
 * Serves as a base for per-model comparers. A subclass constructor registers each property with an
 * equality function. A comparison reads those properties from both models by reflection, runs each
 * function and wraps the outcome in a ComparisonResult. AreEqual stops at the first modified
 * property.
 */
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Comparers;

public abstract class ModelComparer<TModel>
{
    /// <summary>
    /// Keyed by property, so registering the same property twice replaces its earlier equality
    /// function.
    /// </summary>
    private readonly Dictionary<PropertyInfo, Func<object, object, bool>> _included_properties = [];
    private readonly ILogger _logger;

    protected ModelComparer(ILogger logger)
    {
        _logger = logger;
    }

    public bool AreEqual(TModel original_model, TModel current_model)
    {
        var compare_results = EnumerateComparisonResults(original_model, current_model);

        return !compare_results.Any(c => c.IsModified);
    }

    public IEnumerable<ComparisonResult> EnumerateComparisonResults(TModel original_model, TModel current_model)
    {
        // The sequence is lazy: nothing is read or logged until it is enumerated, each enumeration
        // repeats the work, and the equality function runs twice per property.
        return _included_properties.Select(pair =>
        {
            var prop = pair.Key;

            var original_value = prop.GetValue(original_model);
            var current_value = prop.GetValue(current_model);

            if (!pair.Value(original_value, current_value))
            {
                _logger.DebugSource<ModelComparer<TModel>>($"Comparison failed. Property '{prop.Name}' has original value '{original_value}' and current value '{current_value}'");
            }

            return new ComparisonResult
            {
                Property = prop,
                OriginalValue = original_value,
                CurrentValue = current_value,
                IsModified = !pair.Value(original_value, current_value)
            };
        });
    }

    protected void IncludeProperty<TPropertyType>(Expression<Func<TModel, TPropertyType>> selector)
        where TPropertyType : IEquatable<TPropertyType>
    {
        // Equals is called on the original value, so for a reference-typed property that value
        // must not be null.
        _included_properties[ValueComparers.GetProperty(selector)] = (x, y) => ((TPropertyType)x).Equals((TPropertyType)y);
    }

    protected void IncludeProperty<TPropertyType>(Expression<Func<TModel, TPropertyType>> selector, Func<TPropertyType, TPropertyType, bool> comparer_function)
    {
        _included_properties[ValueComparers.GetProperty(selector)] = (x, y) => comparer_function((TPropertyType)x, (TPropertyType)y);
    }
}
