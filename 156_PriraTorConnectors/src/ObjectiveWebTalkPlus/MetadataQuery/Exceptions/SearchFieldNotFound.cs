/*
 * Exception for a search field that cannot be found; the name stays available through FieldName.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Exceptions
{
    using System;

    public class SearchFieldNotFound : Exception
    {
        public string FieldName { get; }

        public SearchFieldNotFound(string field_name) : base($"Could not find search field '{field_name}'")
        {
            FieldName = field_name;
        }
    }
}
