/*
 * Compares two settings values recursively and returns the path to the first difference found, or
 * null when none is found. A factory picks a comparer from the declared type: string, value type,
 * read-only dictionary, read-only list, or otherwise public readable properties found by
 * reflection. Each container or object comparer asks the factory again for its element or property
 * type. On the way back up it prefixes the child's path with its own index, key or property name.
 * Options decide whether null strings and collections equal empty ones, and which properties of
 * given types to skip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PriraTor.Core.Settings;

public static class SettingsModelComparer
{
    /// <summary>
    /// The result ends in "@" for a changed value, "Count" for a size change, or a not-found marker
    /// for a missing dictionary key.
    /// </summary>
    public static ModifiedMemberPath CompareModels<TModel>(
        SettingsModelComparerOptions options,
        TModel left,
        TModel right)
    {
        // The root is compared as its type is, so a string or a collection root is compared by
        // value or by its items.
        var comparer = ValueComparerFactory.CreateComparerForType(typeof(TModel));
        return comparer.Compare(options, left, right);
    }

    private interface IValueComparer
    {
        ModifiedMemberPath Compare(SettingsModelComparerOptions options, object left, object right);
    }

    private class ValueComparerFactory
    {
        public static IValueComparer CreateComparerForType(Type type)
        {
            // Strings are matched before the reflective fallback, which would otherwise compare
            // only their readable non-indexed properties.
            if (type == typeof(string))
                return CreateStringComparer();
            // Structs and nullable types also land here and are compared whole with Equals, not
            // member by member.
            if (type.IsPrimitive || type.IsValueType || type.IsEnum)
                return CreatePrimitiveComparer(type);

            // Prepend adds the type itself, because GetInterfaces does not list an interface type
            // as its own interface. A property declared as IReadOnlyDictionary is therefore
            // matched too. Dictionaries are tested before lists.
            var readonly_dictionary_type = type.GetInterfaces()?.Prepend(type).FirstOrDefault(@interface =>
                @interface.IsGenericType &&
                @interface.GetGenericTypeDefinition() == typeof(IReadOnlyDictionary<,>));
            if (readonly_dictionary_type != null)
                return CreateDictionaryComparer(readonly_dictionary_type.GenericTypeArguments[0],
                    readonly_dictionary_type.GenericTypeArguments[1]);

            // Arrays and List<T> implement IReadOnlyList<T> and are compared element by element.
            var readonly_list_type = type.GetInterfaces()?.Prepend(type).FirstOrDefault(@interface =>
                @interface.IsGenericType &&
                @interface.GetGenericTypeDefinition() == typeof(IReadOnlyList<>));
            if (readonly_list_type != null)
                return CreateListComparer(readonly_list_type.GenericTypeArguments[0]);

            // Any other type, class or interface, is compared through its public instance
            // properties.
            return CreateMemberComparer(type);
        }

        public static IValueComparer CreatePrimitiveComparer(Type value_type)
        {
            // Comparers are built afresh by reflection on every call, including once per property
            // and per collection compared.
            return (IValueComparer)Activator.CreateInstance(typeof(PrimitiveValueComparer<>).MakeGenericType(value_type));
        }

        public static IValueComparer CreateStringComparer()
        {
            return new StringValueComparer();
        }

        public static IValueComparer CreateListComparer(Type value_type)
        {
            return (IValueComparer)Activator.CreateInstance(typeof(ListComparer<>).MakeGenericType(value_type));
        }

        public static IValueComparer CreateDictionaryComparer(Type key_type, Type value_type)
        {
            return (IValueComparer)Activator.CreateInstance(typeof(DictionaryComparer<,>).MakeGenericType(key_type, value_type));
        }

        public static IValueComparer CreateMemberComparer(Type object_type)
        {
            return (IValueComparer)Activator.CreateInstance(typeof(MemberComparer<>).MakeGenericType(object_type));
        }
    }

    private class PrimitiveValueComparer<TValue> : IValueComparer
    {
        public ModifiedMemberPath Compare(SettingsModelComparerOptions options, object left, object right)
        {
            return CompareCore(options, (TValue)left, (TValue)right);
        }

        private ModifiedMemberPath CompareCore(SettingsModelComparerOptions options, TValue left, TValue right)
        {
            if (!EqualityComparer<TValue>.Default.Equals(left, right))
                return ModifiedMemberPath.Self();

            // Null means "no difference"; every caller tests for it before prefixing a path.
            return null;
        }
    }

    private class StringValueComparer : IValueComparer
    {
        public ModifiedMemberPath Compare(SettingsModelComparerOptions options, object left, object right)
        {
            return CompareCore(options, (string)left, (string)right);
        }

        private ModifiedMemberPath CompareCore(SettingsModelComparerOptions options, string left, string right)
        {
            // Without this option, null and "" differ; with it, both become "" and match.
            if (options.TreatNullsAsEmpty)
            {
                left = left ?? string.Empty;
                right = right ?? string.Empty;
            }

            // The current culture is used with case sensitivity, so "abc" and "ABC" differ.
            if (!StringComparer.CurrentCulture.Equals(left, right))
                return ModifiedMemberPath.Self();

            return null;
        }
    }

    private class ListComparer<TValue> : IValueComparer
    {
        public ModifiedMemberPath Compare(SettingsModelComparerOptions options, object left, object right)
        {
            return CompareCore(options, (IReadOnlyList<TValue>)left, (IReadOnlyList<TValue>)right);
        }

        private ModifiedMemberPath CompareCore(SettingsModelComparerOptions options, IReadOnlyList<TValue> left, IReadOnlyList<TValue> right)
        {
            // Exactly one null reports "@". When both are null, or the option is set, nulls count
            // as zero items, so null versus an empty list matches.
            if (!options.TreatNullsAsEmpty && (left == null) ^ (right == null))
                return ModifiedMemberPath.Self();

            var left_count = left?.Count ?? 0;
            var right_count = right?.Count ?? 0;

            // "Count" is returned unprefixed at this level; a containing object adds its property
            // name, as in "Items.Count".
            if (left_count != right_count)
                return new ModifiedMemberPath("Count");

            if (left_count == 0 && right_count == 0)
                return null;

            var comparer = ValueComparerFactory.CreateComparerForType(typeof(TValue));

            // Only the first differing index is reported. For example, if element 2 differs in its
            // Name string, the path is "Name.@" from the element, then "[2].Name.@" here.
            for (int i = 0; i < left_count; i++)
            {
                // Equal non-zero counts guarantee both lists are non-null here.
                var left_value = left![i];
                var right_value = right![i];
                var modified_path = comparer.Compare(options, left_value, right_value);
                if (modified_path != null)
                    return modified_path.PrefixWith($"[{i}].");
            }

            return null;
        }
    }

    private class DictionaryComparer<TKey, TValue> : IValueComparer
    {
        public ModifiedMemberPath Compare(SettingsModelComparerOptions options, object left, object right)
        {
            return CompareCore(options, (IReadOnlyDictionary<TKey, TValue>)left, (IReadOnlyDictionary<TKey, TValue>)right);
        }

        private ModifiedMemberPath CompareCore(SettingsModelComparerOptions options, IReadOnlyDictionary<TKey, TValue> left, IReadOnlyDictionary<TKey, TValue> right)
        {
            if (!options.TreatNullsAsEmpty && (left == null) ^ (right == null))
                return ModifiedMemberPath.Self();

            var left_count = left?.Count ?? 0;
            var right_count = right?.Count ?? 0;

            if (left_count != right_count)
                return new ModifiedMemberPath("Count");

            if (left_count == 0 && right_count == 0)
                return null;

            var comparer = ValueComparerFactory.CreateComparerForType(typeof(TValue));

            // Only the left keys are looked up. With equal counts, a key missing from right is
            // still caught, and the first difference follows left's enumeration order.
            foreach (var kvp in left!)
            {
                if (!right!.ContainsKey(kvp.Key))
                    return new ModifiedMemberPath($"[{kvp.Key}] <-- Not found");

                var left_value = kvp.Value;
                var right_value = right[kvp.Key];
                var modified_path = comparer.Compare(options, left_value, right_value);
                if (modified_path != null)
                    return modified_path.PrefixWith($"[{kvp.Key}].");
            }

            return null;
        }
    }

    private class MemberComparer<TObject> : IValueComparer
    {
        public ModifiedMemberPath Compare(SettingsModelComparerOptions options, object left, object right)
        {
            return CompareCore(options, (TObject)left, (TObject)right);
        }

        private ModifiedMemberPath CompareCore(SettingsModelComparerOptions options, TObject left, TObject right)
        {
            // TreatNullsAsEmpty does not apply to objects; both null match, and exactly one null
            // reports "@".
            if (left == null && right == null)
                return null;
            if ((left == null) ^ (right == null))
                return ModifiedMemberPath.Self();

            // The declared type is used, not the runtime type, so properties found only on a
            // derived instance are not compared.
            var type = typeof(TObject);

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Ignored names are looked up by exact declared type, so an entry for a base type
                // does not apply when the declared type is derived.
                if (options.IgnoreTypeMembers != null && options.IgnoreTypeMembers.TryGetValue(type, out var ignored_members) && ignored_members.Contains(property.Name))
                    continue;

                // Write-only properties are skipped, and so are indexed properties, because no
                // index is supplied.
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    var left_value = property.GetValue(left);
                    var right_value = property.GetValue(right);
                    // The comparer is chosen from the property's declared type, which sends nested
                    // objects, lists and dictionaries back through the factory.
                    var comparer = ValueComparerFactory.CreateComparerForType(property.PropertyType);
                    var modifiedMemberPath = comparer.Compare(options, left_value, right_value);
                    if (modifiedMemberPath != null)
                        return modifiedMemberPath.PrefixWith(property.Name + ".");
                }
            }

            return null;
        }
    }
}

public class SettingsModelComparerOptions
{
    /// <summary>
    /// This option applies to strings, lists and dictionaries, not to nested objects.
    /// </summary>
    public bool TreatNullsAsEmpty { get; init; }

    /// <summary>
    /// Keys are the declared types whose properties are walked; the values list property names to
    /// skip for that type.
    /// </summary>
    public Dictionary<Type, HashSet<string>>? IgnoreTypeMembers { get; init; }
}
