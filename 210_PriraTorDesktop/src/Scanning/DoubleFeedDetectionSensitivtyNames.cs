using PriraTor.Collections;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Converts the underlying enum values of <see cref="DoubleFeedDetectionSensitivities"/> to/from scan profile names.
    /// </summary>
    internal static class DoubleFeedDetectionSensitivtyNames
    {
        /// <summary>
        /// Names come back in the declaration order of DoubleFeedDetectionSensitivities. Each enum
        /// member needs a map entry, or Lookup cannot resolve it.
        /// </summary>
        public static string[] All => [.. _map.Lookup(Enum.GetValues<DoubleFeedDetectionSensitivities>())];

        /// <summary>
        /// Test the underlying <see cref="DoubleFeedDetectionSensitivities"/> value
        /// </summary>
        /// <param name="input">Scanner profile name</param>
        /// <returns><see cref="DoubleFeedDetectionSensitivities"/> value</returns>
        public static DoubleFeedDetectionSensitivities ToEnum(string input) => _map[input];

        /// <summary>
        /// Test the underlying <see cref="string"/> value
        /// </summary>
        /// <param name="input">Scanner profile name</param>
        /// <returns><see cref="string"/> value</returns>
        public static string FromEnum(DoubleFeedDetectionSensitivities input) => _map[input];

        /// <summary>
        /// These strings are stored in scan profiles as written. Changing one means profiles saved
        /// with the old name no longer match through ToEnum.
        /// </summary>
        private static readonly ValueMapper<DoubleFeedDetectionSensitivities, string> _map = new()
        {
            [DoubleFeedDetectionSensitivities.Low] = "Low",
            [DoubleFeedDetectionSensitivities.Medium] = "Medium",
            [DoubleFeedDetectionSensitivities.High] = "High"
        };
    }
}
