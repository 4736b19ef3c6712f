/*
 * Compares one value of a given type, or a whole array, with its default.
 */
using System;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
    internal interface IDefaultValueComparer
    {
        bool MatchesDefaultValue(Type type, object value, object default_value);

        bool MatchesDefaultValues(object[] collection, object[] default_collection);
    }
}
