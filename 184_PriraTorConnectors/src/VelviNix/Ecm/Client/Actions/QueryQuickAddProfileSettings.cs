/*
 * Carries the profile ID and result format read by QueryQuickAddProfile.LoadSettings.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    public record QueryQuickAddProfileSettings
    {
        public string QuickAddProfileId { get; init; }
        public string ResultFormat { get; init; }
    }
}
