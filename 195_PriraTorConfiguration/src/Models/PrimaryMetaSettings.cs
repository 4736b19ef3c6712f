/*
 * Carries the identity, timestamps and build version of a configuration object. NeedsUpgrade
 * compares BuildVersion with the static CurrentBuildVersion, which all instances share. Upgrade
 * copies that shared value in and sets Modified to the current time. Now creates fresh metadata
 * with a new GUID.
 */
using NodaTime;
using System;

namespace PriraTor.Configuration.Models
{
    public class PrimaryMetaSettings
    {
        public string Uid { get; set; } = string.Empty;
        public Instant Created { get; set; } = DEFAULT_DATE;
        public Instant Modified { get; set; } = DEFAULT_DATE;
        public int BuildVersion { get; set;  } = -1;
        public static int CurrentBuildVersion { get; set;  } = -1;
        
        /// <summary>
        /// Created and Modified start at this fixed instant, so only Now or Upgrade records a real
        /// time.
        /// </summary>
        private static readonly Instant DEFAULT_DATE = Instant.FromUtc(1899, 12, 30, 0, 0, 0);

        public void Upgrade()
        {
            BuildVersion = CurrentBuildVersion;
            Modified = SystemClock.Instance.GetCurrentInstant();
        }

        public bool NeedsUpgrade => BuildVersion < CurrentBuildVersion;

        public PrimaryMetaSettings DeepClone()
        {
            // Every field is a string, an Instant or an int, so the memberwise copy shares nothing
            // mutable with the source.
            return (PrimaryMetaSettings)MemberwiseClone();
        }

        public static PrimaryMetaSettings Now()
        {
            var now = SystemClock.Instance.GetCurrentInstant();
            return new PrimaryMetaSettings() {
                Uid = Guid.NewGuid().ToString("D"),
                Created = now,
                Modified = now,
                BuildVersion = CurrentBuildVersion
            };
        }
    }
}
