/*
 * Picks region-specific display labels for business registration numbers once, at construction,
 * and exposes them as read-only properties.
 */
using System;

namespace PriraTor.Connectors.VelviNix.Financials.Localisation
{
    public class LocalisationHelper
    {
        public LocalisationHelper(CompanyRegions region)
        {
            this.CompanyRegion = region;

            // Each case sets both labels, so every constructed instance has them filled; AU and UK
            // share the second label and differ only in the first.
            switch (region)
            {
                case CompanyRegions.AU:
                    BusinessRegistrationNumberDisplayName = "ABN";
                    BusinessRegistrationNumber2DisplayName = "Business Registration Number 2";

                    break;

                case CompanyRegions.NZ:
                    BusinessRegistrationNumberDisplayName = "GST Business Number";
                    BusinessRegistrationNumber2DisplayName = "NZ Business Number";

                    break;

                case CompanyRegions.UK:
                    BusinessRegistrationNumberDisplayName = "VAT Number";
                    BusinessRegistrationNumber2DisplayName = "Business Registration Number 2";

                    break;

                // Reached by any CompanyRegions value outside AU, NZ and UK, such as a cast
                // integer, so an instance is never built without labels.
                default:
                    throw new ArgumentException($"Company region {region} is not supported");
            }
        }

        public CompanyRegions CompanyRegion { get; }

        public string BusinessRegistrationNumberDisplayName { get; }


        public string BusinessRegistrationNumber2DisplayName { get; }

    }
}
