namespace PriraTor.Desktop.Settings.UI.ConfigManager;

class DefaultValueComparer : IDefaultValueComparer
{
    /// <summary>
    /// A shared stateless instance; the comparer keeps no state between calls.
    /// </summary>
    public static IDefaultValueComparer Instance = new DefaultValueComparer();
    
    public bool MatchesDefaultValue(Type type, object? value, object? default_value)
    {
        // Handle null values
        if (value == null && default_value == null)
            return true;
        
        // Handle string type specifically 
        if (type == typeof(string))
        {
            var str_value = value as string;
            var default_str_value = default_value as string;
            return str_value == default_str_value
                || (string.IsNullOrEmpty(str_value) && string.IsNullOrEmpty(default_str_value));
        }
        
        // Handle other null cases
        if (value == null || default_value == null)
            return false;

        // Compare types to see if IComparable()
        if (value is IComparable comparable_value)
            return comparable_value.CompareTo(default_value) == 0;

        // Fallback to standard equality comparison
        return Equals(value, default_value);
    }

    /// <summary>
    /// Arrays are compared by position; the same elements in another order count as different.
    /// </summary>
    public bool MatchesDefaultValues(object[] collection, object[] default_collection)
    {
        // Different lengths means collections don't match
        if (collection.Length != default_collection.Length)
            return false;

        // Empty collections match
        if (collection.Length == 0)
            return true;

        // Get the type from the first element in the actual collection
        var type = collection[0].GetType();

        return Enumerable.Range(0, collection.Length)
            .All(i => MatchesDefaultValue(type, collection[i], default_collection[i]));
    }
}
