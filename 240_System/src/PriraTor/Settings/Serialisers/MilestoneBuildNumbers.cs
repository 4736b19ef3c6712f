/*
 * Names build numbers that mark milestones; the values ascend in declaration order, so a build
 * number can be compared against each.
 */
namespace PriraTor.Settings.Serialisers
{
    public static class MilestoneBuildNumbers
    {
        public const int EarliestKnown = 3174;
        public const int SettingsNxt = 3300;
        public const int PriraTor5_0 = 4000;
        public const int ConnectionProfiles = 4040;
        public const int DataSourceConnection = 4043;
        public const int RouteEnhancementProfile = 4046;
    }
}
