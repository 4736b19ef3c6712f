/*
 * Holds the navigation menu as a list of menu items and supplies a built-in default of ten
 * entries. The default has one entry for pages allocated into groups, then one entry for each page
 * type's un-grouped pages. Default builds that list on its first read and keeps it in a static
 * field. Later reads return the cached object, so edits made through it are seen by every later
 * reader.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models;

public class NavMenuSettings
{
    /// <summary>
    /// Null until Default is first read; after that it holds the cached default.
    /// </summary>
    private static NavMenuSettings _default;

    public List<NavMenuItem> NavMenuItems { get; set; }
    /// <summary>
    /// ??= calls CreateDefault only while _default is null, then returns the stored object. Callers
    /// that add to or reorder Default.NavMenuItems change the shared default, not a copy.
    /// </summary>
    public static NavMenuSettings Default => _default ??= CreateDefault();

    /// <summary>
    /// Builds a new object each time it is called, but only Default calls it, so in practice it
    /// runs once.
    /// </summary>
    private static NavMenuSettings CreateDefault()
    {
        // DisplaySingleItems is false on every entry except the DPD (Dashboard) one.
        return new NavMenuSettings
        {
            NavMenuItems = new List<NavMenuItem>
            {
                new()
                {
                    // The Groups entry stands apart from the others: it gathers grouped pages of
                    // any type, while each later entry takes only un-grouped pages of one type.
                    Type = NavMenuItemType.Groups,
                    DisplayName = "Groups",
                    Name = "Grouped Pages",
                    Description = "Pages that have been allocated into Groups will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.QLA,
                    DisplayName = "Links",
                    Name = "Quick Link Assistant (QLA)",
                    Description = "Any un-grouped QLA pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.RIA,
                    DisplayName = "Indexing",
                    Name = "Remote Indexing Assistant (RIA)",
                    Description = "Any un-grouped RIA pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.DFA,
                    DisplayName = "Forms",
                    Name = "Digital Forms Assistant (DFA)",
                    Description = "Any un-grouped DFA pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.FUA,
                    DisplayName = "Upload",
                    Name = "File Upload Assistant (FUA)",
                    Description = "Any un-grouped FUA pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.MTF,
                    DisplayName = "Monitor",
                    Name = "Monitor These Folders (MTF)",
                    Description = "Any un-grouped MTF pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.BCG,
                    DisplayName = "Coversheet",
                    Name = "Barcode Coversheet Generator (BCG)",
                    Description = "Any un-grouped BCG pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.CBG,
                    DisplayName = "Barcode",
                    Name = "Custom Barcode Generator (CBG)",
                    Description = "Any un-grouped CBG pages will appear under this navigation",
                    DisplaySingleItems = false
                },
                new()
                {
                    Type = NavMenuItemType.DPD,
                    DisplayName = "Dashboard",
                    Name = "Data Panel Dashboard (DPD)",
                    Description = "Any un-grouped DPD pages will appear under this navigation",
                    DisplaySingleItems = true
                },
                new()
                {
                    Type = NavMenuItemType.DCA,
                    DisplayName = "Classification",
                    Name = "Document Classification Assistant (DCA)",
                    Description = "Any un-grouped DCA pages will appear under this navigation",
                    DisplaySingleItems = false
                },
            }
        };
    }
}
