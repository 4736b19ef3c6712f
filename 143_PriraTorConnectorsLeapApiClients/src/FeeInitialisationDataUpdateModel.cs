using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model containing key fee information and all values from the provided FeeID for selection and datapoint validation for the update endpoint.<br />
    /// 7 Properties:<br />
    /// TaxCodeList : List&lt;TaxCode&gt;<br />
    /// TaskCodeList : List&lt;TaskCodeFee&gt;<br />
    /// BillingUnitList : List&lt;BillingUnit&gt;<br />
    /// Preferences : PreferencesFeeModel<br />
    /// MatterInfo : MatterInfoInitializationData<br />
    /// Fee : FeeReadModel<br />
    /// SpecialFees : List&lt;InitialisationSpecialFee&gt;<br />
    /// </summary>
    [DataContract]
    public class FeeInitialisationDataUpdateModel
    {

        /// <summary>
        /// Gets or sets the TaxCodeList.
        /// </summary>
        [DataMember(Name="TaxCodeList", EmitDefaultValue = false)]
        public List<Models.TaxCode> TaxCodeList { get; set; }

        /// <summary>
        /// Gets or sets the TaskCodeList.
        /// </summary>
        [DataMember(Name="TaskCodeList", EmitDefaultValue = false)]
        public List<Models.TaskCodeFee> TaskCodeList { get; set; }

        /// <summary>
        /// Gets or sets the BillingUnitList.
        /// </summary>
        [DataMember(Name="BillingUnitList", EmitDefaultValue = false)]
        public List<Models.BillingUnit> BillingUnitList { get; set; }

        /// <summary>
        /// Gets or sets the Preferences.
        /// </summary>
        [DataMember(Name="Preferences", EmitDefaultValue = false)]
        public Models.PreferencesFeeModel Preferences { get; set; }

        /// <summary>
        /// Gets or sets the MatterInfo.
        /// </summary>
        [DataMember(Name="MatterInfo", EmitDefaultValue = false)]
        public Models.MatterInfoInitializationData MatterInfo { get; set; }

        /// <summary>
        /// Gets or sets the Fee.
        /// </summary>
        [DataMember(Name="Fee", EmitDefaultValue = false)]
        public Models.FeeReadModel Fee { get; set; }

        /// <summary>
        /// Gets or sets the SpecialFees.
        /// </summary>
        [DataMember(Name="SpecialFees", EmitDefaultValue = false)]
        public List<Models.InitialisationSpecialFee> SpecialFees { get; set; }
    }
    #endregion

}
