/*
 * Keeps one shared pair of lists holding Kfi field and discovery profile configurations, and Clear
 * empties both lists together.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Kfis.UI;

internal class KfiClipboardData {
    private static KfiClipboardData _instance;

    /// <summary>
    /// Created on first access and returned unchanged afterwards.
    /// </summary>
    public static KfiClipboardData Instance =>
        _instance ??= new KfiClipboardData();

    public List<KfiFieldConfiguration> KfiFields { get; } = [];
    public List<DiscoveryProfileConfiguration> DiscoveryProfiles { get; } = [];

    public void Clear() {
        KfiFields.Clear();
        DiscoveryProfiles.Clear();
    }
}
