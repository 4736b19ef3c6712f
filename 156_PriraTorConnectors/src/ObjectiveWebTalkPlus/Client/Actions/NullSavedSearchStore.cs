/*
 * A saved-search store that keeps nothing: Get always returns null and Set ignores its argument;
 * callers share the single Instance.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal sealed class NullSavedSearchStore : ISavedSearchStore
    {
        public static NullSavedSearchStore Instance { get; } = new();
        private NullSavedSearchStore() { }

        public SavedSearch? Get() => null;
        public void Set(SavedSearch saved_search) { }
    }
}
