using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PriraTor.Connectors.Leap.Common;

public static class CommonFunctions
{
    /// <summary>
    ///     return class properties as a list of strings
    /// </summary>
    /// <param name="type">Class type</param>
    /// <returns>List of strings containing the property name</returns>
    public static List<string> GetClassProperties(Type type, bool include_children = true)
    {
        var properties = new List<string>();

        // include_children is never read, so nested types are never expanded.
        if (type.IsClass || type.IsInterface)
        {
            //get all the simple types
            var list = type.GetProperties()
                .Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string))
                .ToList();

            foreach (var info in list)
            {
                properties.Add(info.Name.ToString());
            }
        }
        else if (type.IsEnum)
        {
            // Enums yield their member names instead of properties; any other type yields an empty
            // list.
            properties.AddRange(type.GetEnumNames());
        }

        // Sorted by the default string comparer, so the order does not follow declaration order.
        return properties.OrderBy(x => x).ToList();
    }
}
