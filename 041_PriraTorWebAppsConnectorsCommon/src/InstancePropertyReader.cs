/*
 * Reads a value from an object by following a path of public property names, such as
 * "Order.Lines[2].Product", through reflection. The constructor splits the path on its delimiters
 * and parses each segment once into a name plus an optional zero-based index, so a malformed path
 * fails at construction rather than on read. ReadValue walks the segments from the given object,
 * applies any index after reading the property, and returns null as soon as a step yields null.
 * DeterminePropertyType follows the same names over declared types instead of values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PriraTor.WebApps.Connectors.Common
{
    public class InstancePropertyReader
    {
        /// <summary>
        /// One path segment. Index is set only when the segment ends in a bracketed non-negative
        /// integer.
        /// </summary>
        private record PropertyReference(string Name, int? Index);
        private readonly PropertyReference[] _propertyTree;
        /// <summary>
        /// Only the lookups in ReadValue use this; DeterminePropertyType always matches names
        /// case-sensitively.
        /// </summary>
        private readonly bool _caseInsensitive;

        public InstancePropertyReader(string propertyPath) : this(propertyPath, new[] { '.' }, false) { }

        public InstancePropertyReader(string propertyPath, char[] delimiters) : this(propertyPath, delimiters, false) { }

        public InstancePropertyReader(string propertyPath, char[] delimiters, bool caseInsensitive)
        {
            if (string.IsNullOrEmpty(propertyPath))
            {
                throw new ArgumentNullException(nameof(propertyPath));
            }
            if (delimiters == null || !delimiters.Any())
            {
                throw new ArgumentException("No delimiters defined", nameof(delimiters));
            }
            // A doubled or trailing delimiter, as in "a..b", produces an empty segment, which
            // ParsePropertyReference rejects, so the whole constructor throws.
            _propertyTree = propertyPath.Split(delimiters).Select(ParsePropertyReference).ToArray();
            _caseInsensitive = caseInsensitive;
        }

        private static PropertyReference ParsePropertyReference(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException($"Error parsing reference {nameof(propertyName)} is empty", nameof(propertyName));
            }

            // check for indexed property and split the indexer off the propertyName
            if (propertyName.EndsWith("]"))
            {
                // LastIndexOf gives -1 when there is no '[', so the start becomes 0 and the check
                // below rejects it. For "Items[3]", '[' is at 5 and the start is 6.
                int indexerStartPos = propertyName.LastIndexOf('[') + 1;
                if (indexerStartPos <= 0)
                {
                    throw new ArgumentException($"Error parsing reference {nameof(propertyName)} invalid indexer notation '{propertyName}'", nameof(propertyName));
                }

                // Takes everything between '[' and the closing ']'. For "Items[3]" that is a
                // length of 8 - (6 + 1) = 1, giving "3".
                string indexValueString = propertyName.Substring(indexerStartPos, propertyName.Length - (indexerStartPos + 1));
                // "Items[]" fails because its index string is empty, and "Items[-1]" fails the
                // negative check.
                if (!int.TryParse(indexValueString, out int index) || index < 0)
                {
                    throw new ArgumentException($"Error parsing reference {nameof(propertyName)} invalid index '{indexValueString}'", nameof(propertyName));
                }

                // The name is everything before '[', which is "Items" in the example above.
                return new PropertyReference(propertyName.Substring(0, indexerStartPos - 1), index);
            }
            else
            {
                return new PropertyReference(propertyName, null);
            }
        }

        private BindingFlags GetBindingFlags()
        {
            if (_caseInsensitive)
            {
                // Static properties are included, so they can be reached through an instance path
                // as well.
                return BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            }
            else
            {
                return BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            }
        }

        public object ReadValue(object entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            object parentObject = entity;
            foreach (PropertyReference item in _propertyTree)
            {
                BindingFlags bindingFlags = GetBindingFlags();
                // The runtime type is used, so properties of a derived type are reachable. A name
                // that matches no public property makes GetProperty return null and GetValue then
                // throws; only a null value ends the walk quietly.
                object value = parentObject.GetType().GetProperty(item.Name, bindingFlags).GetValue(parentObject);
                if (value == null)
                {
                    return null;
                }
                else
                {
                    if (item.Index.HasValue)
                    {
                        // An index past the end also yields null, which ends the walk the same way
                        // a null property does.
                        value = ReadIndexedPropertyValue(value, item.Index.Value);
                        if (value == null)
                        {
                            return null;
                        }
                    }

                    parentObject = value;
                }
            }
            return parentObject;
        }

        /// <summary>
        /// Reads the value of the indexer object idenfitied by the provided index.
        /// </summary>
        /// <param name="indexerValue"></param>
        /// <param name="index"></param>
        /// <returns>The indexed value or null if index is out of range</returns>
        private static object ReadIndexedPropertyValue(object indexerValue, int index)
        {
            // two types of indexer types supported IReadOnlyList and other IEnumerables

            if (indexerValue is IReadOnlyList<object> indexerList)
            {
                // IReadOnlyList<object> matches lists of reference types through covariance, such
                // as List<string>. A List<int> does not match and takes the enumerable path below.
                if (index >= indexerList.Count)
                {
                    return null; // index out of range
                }
                return indexerList[index];
            }
            // Enumerates up to the index and returns null when the sequence is shorter. A value
            // that is not IEnumerable makes the cast throw InvalidCastException.
            return ((System.Collections.IEnumerable)indexerValue).Cast<object>().ElementAtOrDefault(index);
        }

        public Type DeterminePropertyType(Type rootParentType)
        {
            if (!_propertyTree.Any())
            {
                return null;
            }

            Type parentType = rootParentType;
            foreach (PropertyReference item in _propertyTree)
            {
                // GetProperty(name) with no flags finds public instance or static properties,
                // case-sensitively. Indexes are ignored, so "Items[0]" yields the collection's
                // type rather than its element type.
                var prop = parentType.GetProperty(item.Name);
                if (prop != null)
                {
                    parentType = prop.PropertyType;
                }
                else
                {
                    return null;
                }
            }
            return parentType;
        }
    }
}
