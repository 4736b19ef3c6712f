/*
 * Maps the three search scope names offered in the scope list setting onto the DirectoryServices
 * SearchScope values that set how deep the searcher goes.
 */
using System.DirectoryServices;

namespace PriraTor.Connectors.Ldap.Library
{
    internal static class SearchScopeNames
    {
        public const string Base = "Base";
        public const string OneLevel = "OneLevel";
        public const string Subtree = "Subtree";

        public static IEnumerable<string> GetNames()
        {
            return new string[] { Base, OneLevel, Subtree };
        }

        public static SearchScope ToSearchScope(string input_value)
        {
            // Names must match exactly, including case; any other value, including a null setting,
            // throws, and the providers turn that into a connector failure result.
            switch (input_value)
            {
                case Base:
                    return SearchScope.Base;
                case OneLevel:
                    return SearchScope.OneLevel;
                case Subtree:
                    return SearchScope.Subtree;
                default:
                    throw new Exception($"Search scope name '{input_value}' is not supported");
            }
        }
    }
}
