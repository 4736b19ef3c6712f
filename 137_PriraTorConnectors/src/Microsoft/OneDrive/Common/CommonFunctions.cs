/*
 * Lists a type's member names through reflection and sorts them with the default string comparer.
 * Classes and interfaces give their public property names, enums give their enum names, and any
 * other type, such as a struct, gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common
{
    public static class CommonFunctions
    {
        public static List<string> GetClassProperties(Type type, bool include_children=true)
        {
            var results = new List<string>();

            // for class objects
            if (type.IsClass || type.IsInterface)
            {
                // retrieve the names of all properties
                foreach (var name in type.GetProperties().ToList())
                {
                    results.Add(name.Name.ToString());
                }
            }
            // for enum objects
            else if (type.IsEnum)
            {
                // GetEnumNames gives the declared names, not their values.
                results.AddRange(type.GetEnumNames());
            }

            // sort results
            var sorted_results = results.OrderBy(x => x).ToList();

            return sorted_results;
        }
    }
}
