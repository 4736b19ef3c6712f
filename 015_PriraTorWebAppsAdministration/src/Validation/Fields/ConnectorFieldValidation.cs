using System;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class ConnectorFieldValidation : FieldValidation
    {
        /// <summary>
        /// InstanceId and Settings have no initial value, so an unconfigured rule carries nulls for
        /// both.
        /// </summary>
        public override string TypeId => "connector";

        /// <summary>
        /// The connector instance to fetch data from
        /// </summary>
        public Guid? InstanceId { get; set; }

        /// <summary>
        /// The operation of the connector instance
        /// </summary>
        public string ActionId { get; set; }

        /// <summary>
        /// The settings of the connector operation
        /// </summary>
        public SavedSetting[] Settings { get; set; }
    }
}
