/*
 * Copies the name and uri of a TRIM.SDK saved search into a plain object, returning null when no
 * saved search is given.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class RecordSearchInfo
    {
        internal static RecordSearchInfo? FromRecordSearch(TRIM.SDK.SavedSearch? record_search)
        {
            if (record_search == null)
            {
                return null;
            }

            var record_search_info = new RecordSearchInfo
            {
                Name = record_search.Name,
                Uri = record_search.Uri.Value,
            };

            return record_search_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }
    }
}
