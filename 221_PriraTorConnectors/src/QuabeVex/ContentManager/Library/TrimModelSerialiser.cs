using System.Collections;
using System.Reflection;
using HP.HPTRIM.ServiceModel;
using ServiceStack;
using ServiceStack.Text;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library;

/// <summary>
///     Trim model serialisation/deserialisation routines.
/// </summary>
internal static class TrimModelSerialiser
{
    /// <summary>
    ///     Transform JSON to CSharp dictionary
    /// </summary>
    /// <param name="json"></param>
    /// <typeparam name="T">IDictionary of value P</typeparam>
    /// <typeparam name="P">Dictionary value</typeparam>
    /// <returns>IDictionary of value P</returns>
    public static T ToDictionary<T, P>(string json)
        where T : IDictionary, new()
    {
        // T must derive directly from a generic dictionary base, because the key type is read from
        // the base type's first generic argument.
        var dict = new T();
        var type_args = typeof(T).BaseType.GetGenericArguments();
        var json_object = JsonObject.Parse(json);

        // Keys that fail GetPropertyKey are skipped; a repeated key makes Add throw.
        foreach (var key in json_object.Keys)
        {
            var dict_key = GetPropertyKey(key, type_args[0]);
            if (dict_key == null)
            {
                continue;
            }

            var property_value = GetPropertyValue<P>(json_object, key);
            dict.Add(dict_key, property_value);
        }

        return dict;
    }

    private static object? GetPropertyKey(string json_key, Type key_type)
    {
        // Enum names are matched case-sensitively here, although the parse that follows ignores
        // case.
        if (key_type.IsEnum)
        {
            // Avoid error setting a dictionary key to something invalid if a new
            // enum has been added to the server that the client doesn't know about
            return Enum.GetNames(key_type).Contains(json_key) ? Enum.Parse(key_type, json_key, true) : null;
        }

        return json_key;
    }

    private static P GetPropertyValue<P>(JsonObject json_object, string key)
    {
        var method = GetTrimPropertyMethodInfo<P>(json_object, key);

        if (method != null)
        {
            // Calls the generic JsonObject Get as a static extension with the object, the key and
            // a default value.
            return (P)method.Invoke(json_object, [json_object, key, default]);
        }

        return json_object.Get(key, default(P));
    }

    private static MethodInfo? GetTrimPropertyMethodInfo<P>(JsonObject json_object, string key)
    {
        if (typeof(P) == typeof(ITrimProperty))
        {
            // The JSON value carries the generic argument between "[[" and "]]"; with no such
            // pair, the plain Get is used instead.
            var type_parmeters = json_object.Get<string>(key).Split(["[[", "]]"], StringSplitOptions.None);
            if (type_parmeters.Length > 1)
            {
                var property_type_name = type_parmeters[1];
                // The property type is loaded from the assembly that holds Database.
                var type = typeof(Database).Assembly.GetType(
                    $"HP.HPTRIM.ServiceModel.TrimProperty`1[[{property_type_name}]]");
                return typeof(JsonExtensions)
                    .GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .Where(x => x.Name == "Get")
                    .Where(x => x.IsGenericMethod)
                    .First()
                    .MakeGenericMethod(type!);
            }
        }

        return null;
    }
}
