/*
 * Compares additional property values for equality. Two nulls are equal and a single null is not.
 * Values of different runtime types never match. JSON objects and arrays compare by structure, and
 * everything else falls back to the default comparer.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PriraTor.Integrations.Authentication.OAuth2;

internal class AdditionalPropertyValueComparer : IEqualityComparer<object>
{
    private readonly IEqualityComparer<object> _defaultComparer;

    public AdditionalPropertyValueComparer()
    {
        _defaultComparer = EqualityComparer<object>.Default;
    }

    bool IEqualityComparer<object>.Equals(object x, object y)
    {
        if (x == null && y == null)
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        // The type check is exact, so an int 1 and a long 1 count as different.
        if (x.GetType() != y.GetType())
        {
            return false;
        }

        if (x is JObject jobj_x && y is JObject jobj_y)
        {
            return JToken.DeepEquals(jobj_x, jobj_y);
        }

        if (x is JArray jarray_x && y is JArray jarray_y)
        {
            return JToken.DeepEquals(jarray_x, jarray_y);
        }

        return _defaultComparer.Equals(x, y);
    }

    public int GetHashCode(object obj)
    {
        if (obj == null)
        {
            return 0;
        }

        return obj.GetHashCode();
    }
}
