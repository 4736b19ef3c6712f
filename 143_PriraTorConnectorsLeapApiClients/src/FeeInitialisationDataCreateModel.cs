using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    #region DataContracts

    /// <summary>
    /// A model containing key fee information for selection and datapoint validation.<br />
    /// 7 Properties:<br />
    /// TaxCodeList : List&lt;TaxCode&gt;<br />
    /// TaskCodeList : List&lt;TaskCodeFee&gt;<br />
    /// BillingUnitList : List&lt;BillingUnit&gt;<br />
    /// Preferences : PreferencesFeeModel<br />
    /// MatterInfo : MatterInfoInitializationData<br />
    /// SpecialFees : List&lt;InitialisationSpecialFee&gt;<br />
    /// ExternalAccountingPlatform : Int32<br />
    /// </summary>
    [DataContract]
    public class FeeInitialisationDataCreateModel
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
        /// Gets or sets the SpecialFees.
        /// </summary>
        [DataMember(Name="SpecialFees", EmitDefaultValue = false)]
        public List<Models.InitialisationSpecialFee> SpecialFees { get; set; }

        /// <summary>
        /// Gets or sets the ExternalAccountingPlatform.
        /// </summary>
        [DataMember(Name="ExternalAccountingPlatform", EmitDefaultValue = false)]
        public int? ExternalAccountingPlatform { get; set; }
    }
    #endregion

}
