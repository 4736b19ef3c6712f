/*
 * Saves and loads the four edge coordinates of a DiscoveryCustomSearchArea through an
 * IJsonModelReaderWriter. Each edge is keyed by its name and paired with the matching value from a
 * default-constructed area.
 */
using PriraTor.Configuration.Models;
using PriraTor.Settings.Serialisers.Json;

namespace PriraTor.Discovery.Settings.Serialisers.Json
{
    public class DiscoveryCustomSearchAreaSerialiser : 
        IJsonModelSerialiser<DiscoveryCustomSearchArea>
    {
        /// <summary>
        /// Supplies the baseline for every edge: passed with the current value on save and as the
        /// fallback on load.
        /// </summary>
        private readonly DiscoveryCustomSearchArea _defaultCustomSearchArea = new DiscoveryCustomSearchArea();

        public void Serialise(IJsonModelReaderWriter config, DiscoveryCustomSearchArea custom_search_area)
        {
            config.SaveChangedSetting("Left", _defaultCustomSearchArea.Left, custom_search_area.Left);
            config.SaveChangedSetting("Top", _defaultCustomSearchArea.Top, custom_search_area.Top);
            config.SaveChangedSetting("Right", _defaultCustomSearchArea.Right, custom_search_area.Right);
            config.SaveChangedSetting("Bottom", _defaultCustomSearchArea.Bottom, custom_search_area.Bottom);
        }

        public void Deserialise(IJsonModelReaderWriter config, DiscoveryCustomSearchArea custom_search_area)
        {
            // Edges are read one at a time, so nothing here checks that Left is below Right or Top
            // below Bottom.
            custom_search_area.Left = config.GetSetting("Left", _defaultCustomSearchArea.Left);
            custom_search_area.Top = config.GetSetting("Top", _defaultCustomSearchArea.Top);
            custom_search_area.Right = config.GetSetting("Right", _defaultCustomSearchArea.Right);
            custom_search_area.Bottom = config.GetSetting("Bottom", _defaultCustomSearchArea.Bottom);
        }

        public void UpgradeSettings(int build_version, IJsonModelReaderWriter config, DiscoveryCustomSearchArea custom_search_area)
        {
        }
    }
}
