/*
 * Extension methods work out how many days a license has left from its created and expiry dates
 * and its expiry option. HasExpired builds on DaysRemaining, so an unset created date, or one a
 * day or more ahead, counts as expired.
 */
using PriraTor.Licensing.Models;
using System;

namespace PriraTor.Licensing.Core
{
    public static class PriraTorLicenseExtensions
    {
        public static bool IsCreatedDateSet(this PriraTorLicense license)
        {
            return license.Created != LicenseUtil.UNSET_DATE_TIME;
        }

        public static bool IsExpiresDateSet(this PriraTorLicense license)
        {
            return license.Expires != LicenseUtil.UNSET_DATE_TIME;
        }

        /// <summary>
        /// Returns 999 when the options say the license does not expire. Returns -1 when the
        /// created date is unset or lies a day or more ahead. Otherwise returns the days until
        /// expiry, rounded to the nearest whole day, so 2.6 days left gives 3.
        /// </summary>
        public static int DaysRemaining(this PriraTorLicense license)
        {
            if (license.IsCreatedDateSet())
            {
                if (license.Options.Expires)
                {
                    // Check that the created date does not exceed the current date.
                    if (license.Created < DateTime.Now.AddDays(1))
                    {
                        // Days left until the license expires.
                        return Convert.ToInt32((license.Expires - DateTime.Now).TotalDays);
                    }
                }
                else
                {
                    return 999;
                }
            }
            return -1;                  
        }

        /// <summary>
        /// Because of that rounding, an expiry less than half a day past still gives 0 and reads as
        /// not expired.
        /// </summary>
        public static bool HasExpired(this PriraTorLicense license)
        {
            return license.DaysRemaining() < 0;
        }
    }
}
