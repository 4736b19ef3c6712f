/*
 * Compares values as equal when both are null, or when they share a runtime type and match by deep
 * JSON content (for JObject and JArray) or by default equality (for anything else).
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    internal class AdditionalPropertyValueComparer : IEqualityComparer<object?>
    {
        private readonly IEqualityComparer<object?> _defaultComparer;

        public AdditionalPropertyValueComparer()
        {
            _defaultComparer = EqualityComparer<object>.Default;
        }

        /// <summary>
        /// This is an explicit interface implementation, so it is reached only through
        /// IEqualityComparer&lt;object?&gt;, while GetHashCode below is public.
        /// </summary>
        bool IEqualityComparer<object?>.Equals(object? x, object? y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // The type check runs first, so a JObject and a JArray holding similar data are
            // unequal before their content is examined.
            if (x.GetType() != y.GetType())
            {
                return false;
            }

            // DeepEquals compares structure and values, so two separately parsed objects with the
            // same properties count as equal even though default equality would compare
            // references.
            if (x is JObject xObj && y is JObject yObj)
            {
                return JToken.DeepEquals(xObj, yObj);
            }

            if (x is JArray xArray && y is JArray yArray)
            {
                return JToken.DeepEquals(xArray, yArray);
            }

            return _defaultComparer.Equals(x, y);
        }

        public int GetHashCode(object? obj)
        {
            if (obj == null)
            {
                return 0;
            }

            return obj.GetHashCode();
        }
    }
}
