using System;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

/// <summary>
/// Represents part of a property path, e.g
///
/// path = Properties.MyProperties[100]
///
/// has PropertySelector
///
///   {
///      Name = "Properties",
///      Key = null
///      Next = {
///          Name = "MyProperties",
///          Key = "100"
///          Next = null
///      }
/// </summary>
internal sealed class PropertySelector
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">The name of the property</param>
    /// <param name="key">The key, if this is an indexer style property, e.g. custom[100]</param>
    public PropertySelector(string name, string? key = null)
    {
        Name = name;
        Key = key;
    }

    /// <summary>
    /// The property name
    /// </summary>
    public string Name { get; }
        
    /// <summary>
    /// The optional key, if this is an indexer style property, e.g. custom[100] 
    /// </summary>
    public string? Key { get; }

    /// <summary>
    /// The key, if this is an indexer style property, converted to an integer.
    /// </summary>
    /// <returns>An integer containing the key</returns>
    /// <exception cref="Exception">Thrown when the key is not able to be converted to an integer</exception>
    public int KeyAsIndex()
    {
        if (Key is null)
        {
            throw new Exception("Key is null");
        }

        // int.TryParse accepts a sign and surrounding whitespace, so "-5" and " 3 " both parse. No
        // range check happens here.
        if (!int.TryParse(Key, out var index))
        {
            throw new Exception("Key is not a valid integer");
        }

        return index;
    }
        
    /// <summary>
    /// The next property in the chain
    /// </summary>
    public PropertySelector? Next { get; set; }

    /// <summary>
    /// If a next property is declared, returns that otherwise it returns a
    /// PropertySelector with the default property
    /// </summary>
    /// <param name="default_property">The property name to use when no next property is declared</param>
    /// <returns>The next property, or a PropertySelector for the default property</returns>
    public PropertySelector? NextOrDefault(string default_property)
    {
        // A path that ends at this segment is treated as if default_property followed it. The
        // returned value is never null.
        return Next ?? new PropertySelector(default_property);
    }

    /// <summary>
    /// Parses the property path and returns the beginning of the chain of PropertySelectors
    /// </summary>
    /// <param name="property_path">The property path, e.g. Custom[100]</param>
    /// <returns>The first PropertySelector</returns>
    /// <exception cref="Exception">Thrown when the path has no segments</exception>
    public static PropertySelector FromPath(
        string property_path)
    {
        // Split always returns at least one segment, so an empty path gives a single selector with
        // an empty name. A dot inside brackets also splits: "A[1.5]" becomes "A[1" and "5]".
        var properties = property_path.Split('.');
        PropertySelector? first_property = null;
        PropertySelector? last_property = null;

        foreach (var property in properties)
        {
            PropertySelector new_selector;
            
            // Both brackets must be present. Otherwise the whole segment, brackets included, is
            // used as the name.
            if (property.Contains('[') && property.Contains(']'))
            {
                var open_bracket_index = property.IndexOf('[');
                var close_bracket_index = property.LastIndexOf(']');

                var name = property.Substring(0, open_bracket_index);
                // The key runs from the first '[' to the last ']'. For "Custom[1023]" the open
                // index is 6 and the close index is 11, giving name "Custom" and key length
                // 11-6-1=4, so key "1023". A ']' before the '[' gives a negative length, and
                // Substring throws.
                var key = property.Substring(
                    open_bracket_index + 1,
                    close_bracket_index - open_bracket_index - 1);

                
                new_selector = new PropertySelector(name, key);
            }
            else
            {
                new_selector = new PropertySelector(property);
            }

            if (last_property is null)
            {
                first_property = new_selector;
            }
            else
            {
                last_property.Next = new_selector;
            }
            
            last_property = new_selector;
        }
        

        return first_property
               ?? throw new Exception("Path has no valid segments");
    }
}
