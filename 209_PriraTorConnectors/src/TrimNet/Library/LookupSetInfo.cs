/*
 * Copies the name and uri of a TRIM.SDK lookup set into a plain object, returning null for a null
 * lookup set so an absent value stays absent.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class LookupSetInfo
    {
        internal static LookupSetInfo? FromLookupSet(TRIM.SDK.LookupSet? lookupset)
        {
            if (lookupset == null)
            {
                return null;
            }

            var lookupset_info = new LookupSetInfo
            {
                Name = lookupset.Name,
                Uri = lookupset.Uri.Value,
            };

            return lookupset_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }
    }
}
