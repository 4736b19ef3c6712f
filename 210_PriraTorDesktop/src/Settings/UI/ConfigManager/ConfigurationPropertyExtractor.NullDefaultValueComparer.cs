/*
 * A comparer that never reports a match, so every value compared through it counts as changed and
 * is listed, even null against null.
 */
namespace PriraTor.Desktop.Settings.UI.ConfigManager;

class NullDefaultValueComparer : IDefaultValueComparer
{
    public static IDefaultValueComparer Instance = new NullDefaultValueComparer();

    public bool MatchesDefaultValue(Type type, object? value, object? default_value) => false;
    public bool MatchesDefaultValues(object[] collection, object[] default_collection) => false;
}
