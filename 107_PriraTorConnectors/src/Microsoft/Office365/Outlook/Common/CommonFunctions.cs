/*
 * Uses reflection to list a type's simple member names, sorted by the default string comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common
{
    public static class CommonFunctions
    {
        /// <summary>
        /// For a class, these are public properties typed as a value type or string. For example,
        /// {int Id, string Name, List&lt;int&gt; Items} gives ["Id", "Name"]. For an enum, they are
        /// its names sorted alphabetically rather than by value. Any other type returns an empty
        /// list.
        /// </summary>
        public static List<string> GetClassProperties(Type type, bool include_children = true)
        {
            var properties_lst = new List<string>();

            if(type.IsClass) {

                var properties = type.GetProperties()
                                        .Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string)).ToList();

                foreach(var temp_prop in properties)
                    properties_lst.Add(temp_prop.Name.ToString());
            }
            else if(type.IsEnum) {
                properties_lst.AddRange(type.GetEnumNames());
            }

            return properties_lst.OrderBy(x => x).ToList();
        }
    }
}
