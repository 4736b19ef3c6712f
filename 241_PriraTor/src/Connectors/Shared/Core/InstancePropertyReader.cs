/*
 * Reads a value out of an object graph by following a property path whose segments may carry a
 * non-negative index, such as "Orders[2].Name". The constructor parses the path once into
 * PropertyReference segments. ReadValue then walks those segments by reflection against the
 * runtime type of each intermediate value, and stops with null as soon as a step yields null.
 * DeterminePropertyType walks the same segments against declared property types instead.
 */
using System.Linq;
using System.Reflection;

namespace PriraTor.Connectors.Shared.Core;
using System.Collections.Generic;
using System;

internal class InstancePropertyReader
{
    private readonly PropertyReference[] _propertyTree;
    private readonly bool _caseSensitive;
    
    public InstancePropertyReader(string property_path)
        : this(property_path, ['.'])
    {
    }

    /// <summary>
    /// Splits on every delimiter character. An empty segment, such as one from "a..b" or a trailing
    /// delimiter, makes ParsePropertyReference throw, so a bad path fails at construction rather
    /// than at read time.
    /// </summary>
    public InstancePropertyReader(string property_path, char[] delimiters, bool case_sensitive = false)
    {
        if (string.IsNullOrEmpty(property_path))
        {
            throw new ArgumentNullException(nameof(property_path));
        }

        if (delimiters == null || !delimiters.Any())
        {
            throw new ArgumentException("No delimiters defined", nameof(delimiters));
        }

        _propertyTree = property_path.Split(delimiters).Select(ParsePropertyReference).ToArray();
        _caseSensitive = case_sensitive;
    }

    private static PropertyReference ParsePropertyReference(string property_name)
    {
        if (string.IsNullOrEmpty(property_name))
        {
            throw new ArgumentException("Error parsing reference property_name is empty", nameof(property_name));
        }
        
        if (property_name.EndsWith("]"))
        {
            // For "Orders[2]", LastIndexOf('[') is 6, so index_offset is 7. The substring below
            // then has length 9 - 8 = 1 and gives "2", and the name is "Orders". A segment that
            // ends in ']' but has no '[' gives index_offset 0 and is rejected.
            int index_offset = property_name.LastIndexOf('[') + 1;

            if (index_offset <= 0)
            {
                throw new ArgumentException($"Error parsing reference {nameof(property_name)} invalid indexer notation '{property_name}'", nameof(property_name));
            }

            string index_string = property_name.Substring(index_offset, property_name.Length - (index_offset + 1));

            if (!int.TryParse(index_string, out int index) || index < 0)
            {
                throw new ArgumentException($"Error parsing reference {nameof(property_name)} invalid index '{index_string}'", nameof(property_name));
            }
            
            return new PropertyReference(property_name.Substring(0, index_offset - 1), index);
        }
        
        return new PropertyReference(property_name);
    }

    /// <summary>
    /// Static is included so static properties also resolve. IgnoreCase is added unless the reader
    /// was built case-sensitive.
    /// </summary>
    private BindingFlags GetBindingFlags()
    {
        if (_caseSensitive)
        {
            return BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        }
        
        return BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase;
    }


    public object ReadValue(object entity)
    {
        if (entity == null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        object value = entity;
        
        foreach (PropertyReference property_reference in _propertyTree)
        {
            // get the property by name and read its value
            BindingFlags binding_flags = GetBindingFlags();
            // Looks the property up on the runtime type of the current value, so a property
            // declared only on a subtype is still found.
            PropertyInfo? property_info = value.GetType().GetProperty(property_reference.Name, binding_flags);
            value = property_info.GetValue(value);

            if (value == null)
            {
                return null;
            }
            
            // If they requested a specific index of the property
            if (property_reference.Index.HasValue)
            {
                value = ReadIndexedPropertyValue(value, property_reference.Index.Value);
                
                if (value == null)
                {
                    return null;
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Lists of a reference element type satisfy IReadOnlyList&lt;object&gt; through covariance and
    /// are indexed directly. Other sequences go through ElementAtOrDefault. Both paths return null
    /// for an index past the end.
    /// </summary>
    private static object? ReadIndexedPropertyValue(object indexer_value, int index)
    {
        // Optimize for collections that support direct indexing
        if (indexer_value is IReadOnlyList<object> reader_collection)
        {
            if (index >= reader_collection.Count)
            {
                return null;
            }
                    
            return reader_collection[index];
        }
        
        // Fallback to doing this the slow way
        return ((IEnumerable<object>)indexer_value).ElementAtOrDefault(index);
    }

    /// <summary>
    /// Uses the default GetProperty lookup, which is public and case-sensitive, rather than the
    /// reader's binding flags, and returns null at the first segment that does not resolve. Segment
    /// indexes are not applied, so "Orders[2]" yields the declared type of the Orders property
    /// itself.
    /// </summary>
    public Type? DeterminePropertyType(Type root_parent_type)
    {
        if (!_propertyTree.Any())
        {
            return null;
        }
        
        Type parent_type = root_parent_type;
        
        foreach (PropertyReference property_reference in _propertyTree)
        {
            PropertyInfo property_info = parent_type.GetProperty(property_reference.Name);

            if (property_info != null)
            {
                parent_type = property_info.PropertyType;
            }
            else
            {
                return null;
            }
        }

        return parent_type;
    }

    /// <summary>
    /// Index is null when the segment had no bracket suffix.
    /// </summary>
    private record PropertyReference(string Name, int? Index = null);
}
