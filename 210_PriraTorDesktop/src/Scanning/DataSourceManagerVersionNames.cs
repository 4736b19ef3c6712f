using PriraTor.Collections;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Converts the underlying enum values of <see cref="TwainDsmVersions"/> to/from scan profile names.
    /// </summary>
    internal static class DataSourceManagerVersionNames
    {
        /// <summary>
        /// Names come back in the declaration order of TwainDsmVersions, for example "Latest",
        /// "1.X", "2.X". An enum member missing from _map would need handling in
        /// ValueMapper.Lookup.
        /// </summary>
        public static string[] All => [.. _map.Lookup(Enum.GetValues<TwainDsmVersions>())];

        /// <summary>
        /// Test the underlying <see cref="TwainDsmVersions"/> value
        /// </summary>
        /// <param name="input">Scanner profile name</param>
        /// <returns><see cref="TwainDsmVersions"/> value</returns>
        public static TwainDsmVersions ToEnum(string input) => _map[input];

        /// <summary>
        /// Test the underlying <see cref="string"/> value
        /// </summary>
        /// <param name="input">Scanner profile name</param>
        /// <returns><see cref="string"/> value</returns>
        public static string FromEnum(TwainDsmVersions input) => _map[input];

        /// <summary>
        /// Every TwainDsmVersions member needs an entry here so that All, ToEnum and FromEnum stay
        /// consistent. The names are stored in scan profiles, so renaming one changes what existing
        /// profiles must contain.
        /// </summary>
        private static readonly ValueMapper<TwainDsmVersions, string> _map = new()
        {
            [TwainDsmVersions.Latest] = "Latest",
            [TwainDsmVersions.Version_1_X] = "1.X",
            [TwainDsmVersions.Version_2_X] = "2.X"
        };
    }
}
