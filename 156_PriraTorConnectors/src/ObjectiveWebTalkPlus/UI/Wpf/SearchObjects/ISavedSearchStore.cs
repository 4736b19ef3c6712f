/*
 * Reads and writes a single SavedSearch through a Get and Set pair.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

internal interface ISavedSearchStore
{
    SavedSearch Get();
    void Set (SavedSearch saved_search);
}
