using PriraTor.WebApps.Helpers;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.Helpers
{
    /// <summary>
    /// NodaExtensions - serialisation format for NodaTime - http://nodatime.org/1.3.x/userguide/serialization.html
    /// </summary>
    public static class NodaExtensions
    {
        /// <summary>
        /// Always writes 'Z' and UTC time. Seconds are followed by up to seven fraction digits with
        /// trailing zeros dropped, and the point is left out when the fraction is zero. For
        /// example, 2020-01-02T03:04:05.5Z, or 2020-01-02T03:04:05Z for whole seconds.
        /// </summary>
        private static readonly InstantPattern BclExtendedIsoFormat =
            InstantPattern.CreateWithInvariantCulture("uuuu'-'MM'-'dd'T'HH':'mm':'ss;FFFFFFF'Z'");

        /// <summary>
        /// GetCurrent - returns the current NodaTime - This should be the only Object that shouldn't be Inject as we need from Code
        /// </summary>
        /// <returns></returns>
        public static Instant GetCurrent() => SystemClock.Instance.GetCurrentInstant();
        /// <summary>
        /// To BCL Extended ISO
        /// </summary>
        /// <param name="instant">The instant.</param>
        /// <returns></returns>
        public static string ToBclExtendedIso(this Instant instant) => BclExtendedIsoFormat.Format(instant);
        /// <summary>
        /// From BCL extended ISO
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static Instant FromBclExtendedIso(string input) => BclExtendedIsoFormat.Parse(input).GetValueOrThrow();
    }
}
