namespace PriraTor.Scanning.Twain
{
    using Drarivan.TwainProSdk;
    using PriraTor.Configuration.Models;
    using Microsoft.Extensions.Logging;

    public partial class TwainScanner
    {
        private bool SetCapabilityRangeValue(CapabilityIds capability, float input_value, int input_range,
                                             float min_value, float max_value, string capability_description)
        {
            return SetCapabilityRangeValue((int)capability, input_value, input_range, min_value, max_value, capability_description);
        }

        /// <summary>
        /// Canon DR scanners drop out the profile's colour only when ICAP_FILTER is set after the UI
        /// mode, so it is set again here, last; other scanners and "(None)" are left alone.
        /// </summary>
        private void SetScannerCanonImageRemoval(ScanProfileConfiguration scan_profile)
        {
            if (!_scannerOverrides.IsCanonDrSeries ||
                string.Equals(scan_profile.Dropout, "(None)", StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            _logger.LogDebug("Setting Canon colour dropout to {Dropout}", scan_profile.Dropout);
            SetScannerCapabilityValue(CapabilityIds.ICAP_FILTER, true, (float)GetDropOutColour(scan_profile.Dropout), "ICAP_FILTER");
        }
    }
}
