/*
 * Lists the supported company region codes and turns a code string into its CompanyRegions value.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.VelviNix.Financials.Localisation
{
    public static class CompanyRegionNames
    {
        public static IEnumerable<string> All => new[] { Australia, NewZealand, UnitedKingdom };

        public const string Australia = "AU";
        public const string NewZealand = "NZ";
        public const string UnitedKingdom = "UK";

        /// <summary>
        /// Matches exactly and with case: "AU" parses, but "au", " AU" or null throw
        /// NotSupportedException.
        /// </summary>
        public static CompanyRegions Parse(string input)
        {
            switch (input)
            {
                case Australia: return CompanyRegions.AU;
                case NewZealand: return CompanyRegions.NZ;
                case UnitedKingdom: return CompanyRegions.UK;

                default:
                    throw new NotSupportedException("Region " + input + " is not supported");
            }
        }
    }
}
