/*
 * Maps each punch-hole removal mode to its display label and back through one two-way mapper. All
 * gives the labels in the order Enum.GetValues returns the modes.
 */
using System.Linq;
using PriraTor.Collections;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Scanning;

internal static class PunchHoleRemovalModeNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<PunchHoleRemovalModes>()).ToArray();

    public static PunchHoleRemovalModes ToEnum(string input) => _map[input];

    public static string FromEnum(PunchHoleRemovalModes input) => _map[input];

    /// <summary>
    /// These labels are the exact strings ToEnum accepts, so renaming a label changes which text
    /// parses.
    /// </summary>
    private static readonly ValueMapper<PunchHoleRemovalModes, string> _map = new()
    {
        [PunchHoleRemovalModes.Disabled] = "Disabled",
        [PunchHoleRemovalModes.WhiteFill] = "White Fill",
        [PunchHoleRemovalModes.BackgroundFill] = "Background Fill",
    };
}
