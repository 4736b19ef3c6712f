using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model for updating multiple fees.<br />
    /// 2 Properties:<br />
    /// FeeGUID : Guid<br />
    /// RowVersion : Int64<br />
    /// </summary>
    [DataContract]
    public class FeeUpdateMultipleItemModel
    {

        /// <summary>
        /// Gets or sets the FeeGUID.
        /// </summary>
        [DataMember(Name="FeeGUID", EmitDefaultValue = false)]
        public Guid? FeeGUID { get; set; }

        /// <summary>
        /// Gets or sets the RowVersion.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }
    }
    #endregion

}
