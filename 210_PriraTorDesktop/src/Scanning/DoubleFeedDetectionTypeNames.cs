using PriraTor.Collections;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Converts the underlying enum values of <see cref="DoubleFeedDetectionTypes"/> to/from scan profile names.
    /// </summary>
    internal static class DoubleFeedDetectionTypeNames
    {
        /// <summary>
        /// Names come back in the declaration order of DoubleFeedDetectionTypes. Each enum member
        /// needs a map entry, or Lookup cannot resolve it.
        /// </summary>
        public static string[] All => [.. _map.Lookup(Enum.GetValues<DoubleFeedDetectionTypes>())];

        /// <summary>
        /// Test the underlying <see cref="DoubleFeedDetectionTypes"/> value
        /// </summary>
        /// <param name="input">Scanner profile name</param>
        /// <returns><see cref="DoubleFeedDetectionTypes"/> value</returns>
        public static DoubleFeedDetectionTypes ToEnum(string input) => _map[input];

        /// <summary>
        /// Test the underlying <see cref="string"/> value
        /// </summary>
        /// <param name="input">Scanner profile name</param>
        /// <returns><see cref="string"/> value</returns>
        public static string FromEnum(DoubleFeedDetectionTypes input) => _map[input];

        /// <summary>
        /// The profile name for LengthBased is "By Length", not the member name, so profile text
        /// cannot be parsed with Enum.Parse. It has to go through this map.
        /// </summary>
        private static readonly ValueMapper<DoubleFeedDetectionTypes, string> _map = new()
        {
            [DoubleFeedDetectionTypes.None] = "None",
            [DoubleFeedDetectionTypes.Ultrasonic] = "Ultrasonic",
            [DoubleFeedDetectionTypes.LengthBased] = "By Length",
            [DoubleFeedDetectionTypes.Both] = "Both"
        };
    }
}
