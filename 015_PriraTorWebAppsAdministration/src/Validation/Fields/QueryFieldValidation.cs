using System;

namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class QueryFieldValidation : FieldValidation
    {
        /// <summary>
        /// Shares the TypeId "query" with QueryFieldVisibility. Both target IDs are nullable and
        /// may be unset.
        /// </summary>
        public override string TypeId => "query";
        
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
