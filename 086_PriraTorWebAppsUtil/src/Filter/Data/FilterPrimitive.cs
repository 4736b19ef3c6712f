using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Filter.Data
{
    /// <summary>
    /// Immutable named value. The name is required and the value may be null.
    /// </summary>
    public class FilterPrimitive<T> : IFilterPrimitive<T>, IFilterStringable, IHasFilterAttributes
    {
        public FilterPrimitive(string name, T value, string displayName = null, Dictionary<string, string> attributes = null)
        {
            Value = value;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            DisplayName = displayName;

            Attributes = attributes;
        }

        /// <summary>
        /// The form that also names the value's type (the populate-default pre-processing stage
        /// (056) passes none for its password values); the value's type is T.
        /// </summary>
        public FilterPrimitive(string name, T value, Type type) : this(name, value)
        {
        }

        public T Value { get; }

        public Dictionary<string, string> Attributes { get; }

        public IFilterAttribute GetAttribute(string name)
        {
            // Throws if Attributes is null or lacks the name.
            var value = Attributes[name];
            return new FilterAttribute(name, value);
        }

        public override string ToString()
        {
            // A null value renders as the empty string.
            return Value?.ToString() ?? string.Empty;
        }

        public string Name { get; }

        public string DisplayName { get; }
    }
}
