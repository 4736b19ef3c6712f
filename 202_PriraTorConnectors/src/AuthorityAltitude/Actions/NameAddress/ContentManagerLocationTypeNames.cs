using System;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    /// <summary>
    /// The Content Manager location type names
    /// </summary>
    internal static class ContentManagerLocationTypeNames
    {
        public const string COMPANY = "COMPANY";
        public const string PERSON = "PERSON";

        /// <summary>
        /// Create display type name from location type
        /// </summary>
        public static string GetName(ContentManagerLocationTypes location_type)
        {
            // Only the two location types are mapped. Any other value throws instead of producing
            // an unknown Content Manager type.
            return location_type switch
            {
                ContentManagerLocationTypes.Person => PERSON,
                ContentManagerLocationTypes.Organisation => COMPANY,
                _ => throw new System.ArgumentException($"Location type {location_type} is not supported", nameof(location_type)),
            };
        }
    }
}
