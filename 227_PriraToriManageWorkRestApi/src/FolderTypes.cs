/*
 * Holds the fixed string values for each folder or workspace type, so callers compare against and
 * send one agreed spelling instead of repeating literals.
 */
namespace PriraTor.iManageWork.RestApi;

/// <summary>
/// MyFavourites has a British spelling in its name, but its value is my_favorites, and that value
/// is what gets compared or sent.
/// </summary>
public static class FolderTypes
{
    /// <summary>Default Workspace Type.</summary>
    public const string Regular = "regular";

    /// <summary>Saved Search Workspace Type.</summary>
    public const string Search = "search";

    /// <summary>Tab Type.</summary>
    public const string Tab = "tab";

    /// <summary>Category Type.</summary>
    public const string Category = "category";

    /// <summary>My Matters Type.</summary>
    public const string MyMatters = "my_matters";

    /// <summary>My Favourites Type.</summary>
    public const string MyFavourites = "my_favorites";
}
