/*
 * Copies a TRIM.SDK location's uri, names, email and id number into a plain object; a null
 * location gives null. CommonFunctions builds its "name -lu uri" strings from SortName or
 * FullFormattedName together with Uri.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class LocationInfo
    {
        internal static LocationInfo? FromLocation(TRIM.SDK.Location? location)
        {
            if (location == null)
            {
                return null;
            }

            var location_info = new LocationInfo
            {
                Uri = location.Uri.Value,
                SortName = location.SortName,
                FullFormattedName = location.FullFormattedName,
                EmailAddress = location.EmailAddress,
                IdNumber = location.IdNumber,
            };

            return location_info;
        }

        public long Uri { get; set; }

        public string SortName { get; set; }

        public string FullFormattedName { get; set; }

        public string EmailAddress { get; set; }

        public string IdNumber { get; set; }
    }
}
