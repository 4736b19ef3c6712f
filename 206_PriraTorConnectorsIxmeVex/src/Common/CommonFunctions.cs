/*
 * Reflection helpers for search requests: one lists the names of a class's value-type and string
 * properties, or an enum's member names, sorted. The other sets one named property on a search
 * request from a string by parsing it into that property's type. An unknown name or an unparseable
 * value leaves the request unchanged.
 */
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.IxmeVex.Common
{
    public static class CommonFunctions
    {
        public static List<string> GetClassProperties(Type type, bool include_children = true)
        {
            var Result = new List<string>();

            if (type.IsClass)
            {
                // Only value-type and string properties are kept, so nested objects and
                // collections are not listed.
                var Types = type.GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string)).ToList();

                foreach (var T in Types)
                {
                    Result.Add(T.Name.ToString());
                };
            }
            else
            {
                if (type.IsEnum)
                {
                    Result.AddRange(type.GetEnumNames());
                };
            }


            // Sorting gives callers the same order whatever order reflection returns the members
            // in.
            return Result.OrderBy(x => x).ToList();
        }

        public static void SetQueryValue<TRequest>(this TRequest query, string property_name, string property_value) where TRequest : BaseSearchRequest
        {
            var request_type = typeof(TRequest);

            // Lookup uses the compile-time type TRequest and is case-sensitive, so a property that
            // exists only on a subclass is not found when the caller's static type is the base
            // request.
            var property_info = request_type.GetProperty(property_name);

            if (property_info == null)
            {
                return;
            }

            var type = property_info.PropertyType;

            // The first branch whose type matches wins even if parsing then fails; a Guid?
            // property also matches here because a nullable type is assignable from its underlying
            // type.
            if (type.IsAssignableFrom(typeof(Guid)))
            {
                if (Guid.TryParse(property_value, out var true_value))
                    property_info.SetValue(query, true_value);

            }
            else if (type.IsAssignableFrom(typeof(bool)))
            {
                if (bool.TryParse(property_value, out var true_value))
                    property_info.SetValue(query, true_value);

            }
            else if (type.IsAssignableFrom(typeof(int)))
            {
                if (int.TryParse(property_value, out var true_value))
                    property_info.SetValue(query, true_value);

            }
            else if (type.IsAssignableFrom(typeof(long)))
            {
                if (long.TryParse(property_value, out var true_value))
                    property_info.SetValue(query, true_value);

            }
            else if (type.IsAssignableFrom(typeof(decimal)))
            {
                // Parsing uses the current culture, so "1.5" and "1,5" can give different results
                // on different machines.
                if (decimal.TryParse(property_value, out var true_value))
                    property_info.SetValue(query, true_value);

            }
            else if (type.IsAssignableFrom(typeof(float)))
            {
                if (float.TryParse(property_value, out var true_value))
                    property_info.SetValue(query, true_value);

            }
            else if (type.IsAssignableFrom(typeof(string)))
            {
                // A null or empty value is ignored, so the property keeps whatever it already
                // held.
                if (!string.IsNullOrEmpty(property_value))
                    property_info.SetValue(query, property_value);

            }

        }


    }
}
