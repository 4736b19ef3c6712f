using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Comparers
{
    /// <summary>
    /// Provides an abstract base implementation of a model comparer. This comparer returns <see cref="ComparisonResult" /> objects representing the differences between the properties of a pair of objects of type <typeparamref name="TModel"/>. The constructor has visibility so inheriting classes can scan a pair of objects of type <typeparamref name="TModel"/> for any differences in the including properties.
    /// </summary>
    /// <typeparam name="TModel">Type of the models being compared.</typeparam>
    public class ModelComparer<TModel>
    {
        /// <summary>
        /// Comparers for the included properties, run in the order they were added.
        /// </summary>
        private readonly List<IMemberComparer> _members;
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelComparer{TModel}" /> class.
        /// </summary>
        public ModelComparer(ILogger logger)
        {
            _logger = logger;
            _members = new List<IMemberComparer>();
        }

        /// <summary>
        /// Adds the specified property to the list of properties to be compared.
        /// </summary>
        /// <typeparam name="TValue">Type of the return value.</typeparam>
        /// <param name="property_expression">Property expression, e.g. "p => p.Surname".</param>
        protected void IncludeProperty<TValue>(Expression<Func<TModel, TValue>> property_expression)
        {
            // Falls back to EqualityComparer default equality; for reference types without their
            // own Equals override that means reference identity.
            IncludeProperty(property_expression, EqualityComparer<TValue>.Default.Equals);
        }

        /// <summary>
        /// Adds the specified property to the list of properties to be compared, using the specified value comparer.
        /// </summary>
        /// <typeparam name="TValue">Type of the return value.</typeparam>
        /// <param name="property_expression">Property expression, e.g. "p => p.Surname".</param>
        /// <param name="value_comparer">Value comparer, e.g. (x,y) =&gt; StringComparer.InvariantCulture.Equals(x,y).</param>
        protected void IncludeProperty<TValue>(Expression<Func<TModel, TValue>> property_expression, Func<TValue, TValue, bool> value_comparer)
        {
            // Throws at registration if the expression is not a plain property access, so a bad
            // mapping fails while the comparer is built, not while comparing.
            _members.Add(new PropertyComparer<TValue>(property_expression, value_comparer, _logger));
        }

        /// <summary>
        /// Compares the properties of two objects of type <typeparamref name="TModel">TModel</typeparamref>.
        /// </summary>
        /// <param name="current">Current <typeparamref name="TModel">TModel</typeparamref> object.</param>
        /// <param name="original">Original <typeparamref name="TModel">TModel</typeparamref> object.</param>
        public IEnumerable<ComparisonResult> CompareProperties(TModel original, TModel current)
        {
            // Runs lazily: nothing is compared or logged until the caller enumerates, and every
            // enumeration compares and logs again. Unlike AreEqual there is no null check, so a
            // null model reaches the property getter.
            foreach (var comparer in _members)
            {
                var result = comparer.Compare(original, current);

                // Only changed properties are returned; equal models give an empty sequence.
                if (result.IsModified)
                    yield return result;
            }
        }

        /// <summary>
        /// Determines whether two <typeparamref name="TModel">TModel</typeparamref> objects are equal.
        /// </summary>
        /// <param name="current">Current <typeparamref name="TModel">TModel</typeparamref> object.</param>
        /// <param name="original">Original <typeparamref name="TModel">TModel</typeparamref> object.</param>
        /// <returns>A value indicating whether <paramref name="original"/> and <paramref name="current"/> are equal.</returns>
        public bool AreEqual(TModel original, TModel current)
        {
            // Two null models count as equal.
            if (original == null && current == null)
                return true;

            // Exactly one null counts as unequal, because ^ is true only when the two null checks
            // differ.
            if (original == null ^ current == null)
                return false;

            // Stops at the first difference, so only properties up to and including it are logged.
            foreach (var comparer in _members)
            {
                var result = comparer.Compare(original, current);

                if (result.IsModified)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Provides an implementation of <see cref="IMemberComparer"/> for a property or field of type <typeparamref name="TValue"/>.
        /// </summary>
        /// <typeparam name="TValue">Type of the return value</typeparam>
        public class PropertyComparer<TValue> : IMemberComparer
        {
            private readonly ILogger _logger;

            private PropertyInfo Property { get; }
            private Func<TModel, TValue> PropertyGetter { get; }
            private Func<TValue, TValue, bool> ValueComparer { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="PropertyComparer{TValue}" /> class.
            /// </summary>
            /// <param name="property_expression">Property expression, e.g. "p => p.Surname".</param>
            /// <param name="value_comparer">Value comparer, e.g. (x,y) =&gt; StringComparer.InvariantCulture.Equals(x,y).</param>
            public PropertyComparer(Expression<Func<TModel, TValue>> property_expression, Func<TValue, TValue, bool> value_comparer, ILogger logger)
            {
                // Accepts only bodies that read a property directly. For example, p => p.Name is
                // accepted, but p => p.Name.Length is a member access on a string rather than on
                // TModel and is also accepted, while p => p.Name + "" and a field access are
                // rejected.
                Property = (property_expression.Body as MemberExpression)?.Member as PropertyInfo ?? throw new ArgumentNullException("property_expression.Body.Member", "property_expression.Body.Member is null or not of type PropertyInfo");

                // Compiled once here so that each comparison calls a delegate instead of walking
                // the expression tree.
                PropertyGetter = property_expression.Compile();
                ValueComparer = value_comparer ?? throw new ArgumentNullException("value_comparer");
                _logger = logger;
            }

            /// <summary>
            /// Compares the value of the <see cref="PropertyInfo"/> associated with this instance of the <see cref="PropertyComparer{TValue}"/> class between an <paramref name="original"/> and <paramref name="current"/> object of type <typeparamref name="TModel"/>.
            /// </summary>
            /// <returns><see cref="ComparisonResult"/> containing the comparison results.</returns>
            public ComparisonResult Compare(TModel original, TModel current)
            {
                var original_val = PropertyGetter(original);
                var current_val = PropertyGetter(current);
                // Modified is the inverse of the value comparer, so a comparer that reports equal
                // means not modified.
                var modified = !ValueComparer(original_val, current_val);

                // Each change is logged at Information level with both values formatted through
                // their ToString, so lists and nested objects print their type name unless they
                // override it.
                if (modified)
                    _logger.LogInformation($"{typeof(TModel).Name} property '{Property.Name}' has changed: OriginalValue='{original_val}' CurrentValue='{current_val}'");

                return new ComparisonResult
                {
                    Property = Property,
                    OriginalValue = original_val,
                    CurrentValue = current_val,
                    IsModified = modified
                };
            }
        }

        /// <summary>
        /// Provides an IMemberComparer implementation used by the ModelComparer to wrap a MemberInfo.
        /// </summary>
        public interface IMemberComparer
        {
            /// <summary>
            /// Compares the value of the <see cref="MemberInfo" /> associated with this instance of the <see cref="IMemberComparer" /> between an <paramref name="original" /> and <paramref name="current" /> object of type <typeparamref name="TModel" />.
            /// </summary>
            /// <returns><see cref="ComparisonResult" /> containing the comparison results.</returns>
            ComparisonResult Compare(TModel original, TModel current);
        }
    }
}
