using System;

namespace PriraTor.WebApps.Administration.Visibility.Fields
{
    public class QueryFieldVisibility : FieldVisibility
    {
        public override string TypeId
        {
            // "query" is also the TypeId of QueryFieldValidation; the two are told apart only by
            // their base types.
            get { return "query"; }
        }

        /// <summary>
        /// Target data source provider
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// Target data source instance
        /// </summary>
        public Guid? DataSourceId { get; set; }

        /// <summary>
        /// Target query
        /// </summary>
        public Guid? DataQueryId { get; set; }
    }
}
