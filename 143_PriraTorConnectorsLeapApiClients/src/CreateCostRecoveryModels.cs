using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Tax-split form of a cost recovery, keyed by InvoiceItemGUID. Every member is nullable and
    /// marked EmitDefaultValue=false, so a data-contract serializer leaves out any member that was
    /// never set rather than sending a default. Amounts here are double, while
    /// CostRecoveryCreateModel uses decimal, so copying values between the two needs an explicit
    /// conversion. The version field is named RowVers here, not RowVersion as in the read and
    /// update models, so a value copied across has to be moved between differently named members.
    /// </summary>
    [DataContract]
    public class CostRecovery {
        /// <summary>
        /// Gets or Sets InvoiceItemGUID
        /// </summary>
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }
        /// <summary>
        /// Gets or Sets CostRecoveryGUID
        /// </summary>
        [DataMember(Name="CostRecoveryGUID", EmitDefaultValue=false)]
        public Guid? CostRecoveryGUID { get; set; }
        /// <summary>
        /// Gets or Sets TaxCodeGUID
        /// </summary>
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        /// <summary>
        /// Gets or Sets AmountExTax
        /// </summary>
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }
        /// <summary>
        /// Gets or Sets AmountIncTax
        /// </summary>
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }
        /// <summary>
        /// Gets or Sets AmountTax
        /// </summary>
        [DataMember(Name="AmountTax", EmitDefaultValue=false)]
        public double? AmountTax { get; set; }
        /// <summary>
        /// Gets or Sets RowVers
        /// </summary>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }
        /// <summary>
        /// Gets or Sets StaffGUID
        /// </summary>
        [DataMember(Name="StaffGUID", EmitDefaultValue=false)]
        public Guid? StaffGUID { get; set; }
        /// <summary>
        /// Gets or Sets TaxSplits
        /// </summary>
        [DataMember(Name="TaxSplits", EmitDefaultValue=false)]
        public List<InvoiceItemsTaxSplitLADSO> TaxSplits { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Request body for creating a cost recovery. The money fields are decimal, unlike the double
    /// fields in the read and update models, so copying from a read model needs an explicit cast.
    /// TransactionDate is a DateTimeOffset here but a DateTime in the read and update models, so
    /// the offset is lost on the way back. IncTax is a bool here but a double in
    /// CostRecoveryReadModel, so the two cannot be copied directly. Members left null are left out
    /// of the payload because EmitDefaultValue is false. WarningAcknowledgments is a list of ints,
    /// not nullable ints as in CreateAnticipatedDisbursements. There is no RowVersion, because a
    /// create has no existing row to check against.
    /// </summary>
    [DataContract]
    public class CostRecoveryCreateModel {
        /// <summary>
        /// Gets or Sets PurchaseMode
        /// </summary>
        [DataMember(Name="PurchaseMode", EmitDefaultValue=false)]
        public int? PurchaseMode { get; set; }
        /// <summary>
        /// Gets or Sets TransactionDate
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTimeOffset? TransactionDate { get; set; }
        /// <summary>
        /// Gets or Sets Quantity
        /// </summary>
        [DataMember(Name="Quantity", EmitDefaultValue=false)]
        public int? Quantity { get; set; }
        /// <summary>
        /// Gets or Sets AmountEach
        /// </summary>
        [DataMember(Name="AmountEach", EmitDefaultValue=false)]
        public decimal? AmountEach { get; set; }
        /// <summary>
        /// Gets or Sets TotalIncTax
        /// </summary>
        [DataMember(Name="TotalIncTax", EmitDefaultValue=false)]
        public decimal? TotalIncTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalExTax
        /// </summary>
        [DataMember(Name="TotalExTax", EmitDefaultValue=false)]
        public decimal? TotalExTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalTax
        /// </summary>
        [DataMember(Name="TotalTax", EmitDefaultValue=false)]
        public decimal? TotalTax { get; set; }
        /// <summary>
        /// Gets or Sets BillingDescription
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// Gets or Sets BillingMode
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        /// <summary>
        /// Gets or Sets IncTax
        /// </summary>
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        /// <summary>
        /// Gets or Sets ExternalURL
        /// </summary>
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }
        /// <summary>
        /// Gets or Sets ExternalJSON
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }
        /// <summary>
        /// The ID of the linked function group
        /// </summary>
        /// <value>The ID of the linked function group</value>
        [DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
        public Guid? FunctionGroupId { get; set; }

        /// <summary>
        /// Gets or Sets CostRecoveryId
        /// </summary>
        [DataMember(Name="CostRecoveryId", EmitDefaultValue=false)]
        public Guid? CostRecoveryId { get; set; }

        /// <summary>
        /// Gets or Sets MatterId
        /// </summary>
        [DataMember(Name="MatterId", EmitDefaultValue=false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Gets or Sets TaxCodeId
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }

        /// <summary>
        /// Gets or Sets TaskCodeId
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue=false)]
        public Guid? TaskCodeId { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseSupplierCardId
        /// </summary>
        [DataMember(Name="PurchaseSupplierCardId", EmitDefaultValue=false)]
        public Guid? PurchaseSupplierCardId { get; set; }

        /// <summary>
        /// Gets or Sets WarningAcknowledgments
        /// </summary>
        [DataMember(Name="WarningAcknowledgments", EmitDefaultValue=false)]
        public IList<int> WarningAcknowledgments { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Lookup data for building a new cost recovery: the tax codes and task codes to choose from,
    /// and the default tax-code preferences. Any of the three may be absent when the payload omits
    /// it, so check for null before use.
    /// </summary>
    [DataContract]
    public class CostRecoveryInitialisationDataCreate {
        /// <summary>
        /// Gets or Sets TaxCodeList
        /// </summary>
        [DataMember(Name="TaxCodeList", EmitDefaultValue=false)]
        public List<TaxCode> TaxCodeList { get; set; }
        /// <summary>
        /// Gets or Sets TaskCodeList
        /// </summary>
        [DataMember(Name="TaskCodeList", EmitDefaultValue=false)]
        public List<TaskCodeCostRecovery> TaskCodeList { get; set; }
        /// <summary>
        /// Gets or Sets Preferences
        /// </summary>
        [DataMember(Name="Preferences", EmitDefaultValue=false)]
        public CostRecoveryPreferences Preferences { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Lookup data for editing a cost recovery. It holds the same lists and preferences as the
    /// create form, plus the CostRecovery record being edited. Take its RowVersion from that record
    /// when building a CostRecoveryUpdateModel.
    /// </summary>
    [DataContract]
    public class CostRecoveryInitialisationDataUpdate {
        /// <summary>
        /// Gets or Sets TaxCodeList
        /// </summary>
        [DataMember(Name="TaxCodeList", EmitDefaultValue=false)]
        public List<TaxCode> TaxCodeList { get; set; }
        /// <summary>
        /// Gets or Sets TaskCodeList
        /// </summary>
        [DataMember(Name="TaskCodeList", EmitDefaultValue=false)]
        public List<TaskCodeCostRecovery> TaskCodeList { get; set; }
        /// <summary>
        /// Gets or Sets Preferences
        /// </summary>
        [DataMember(Name="Preferences", EmitDefaultValue=false)]
        public CostRecoveryPreferences Preferences { get; set; }
        /// <summary>
        /// Gets or Sets CostRecovery
        /// </summary>
        [DataMember(Name="CostRecovery", EmitDefaultValue=false)]
        public CostRecoveryReadModel CostRecovery { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Default tax-code ids that a new cost recovery can start from. Each one is nullable and may
    /// be absent. GSTTaxCodeCodeId and GSTTaxCodeId are separate members with separate wire names
    /// and must not be merged.
    /// </summary>
    [DataContract]
    public class CostRecoveryPreferences {
        /// <summary>
        /// Gets or Sets GSTTaxCodeCodeId
        /// </summary>
        [DataMember(Name="GSTTaxCodeCodeId", EmitDefaultValue=false)]
        public Guid? GSTTaxCodeCodeId { get; set; }
        /// <summary>
        /// Gets or Sets GSTTaxCodeId
        /// </summary>
        [DataMember(Name="GSTTaxCodeId", EmitDefaultValue=false)]
        public Guid? GSTTaxCodeId { get; set; }
        /// <summary>
        /// Gets or Sets FRETaxCodeId
        /// </summary>
        [DataMember(Name="FRETaxCodeId", EmitDefaultValue=false)]
        public Guid? FRETaxCodeId { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Cost recovery as read back from the service. IncTax is a double here but a bool in the
    /// create and update models, so it cannot be copied straight across. TransactionDate is a
    /// DateTime, which holds no offset. RowVersion must go back unchanged in
    /// CostRecoveryUpdateModel so the update refers to the version that was read. The Deleted,
    /// DeletedDate and DeletedDetails fields show that deleted records can appear in what is read.
    /// </summary>
    [DataContract]
    public class CostRecoveryReadModel {
        /// <summary>
        /// Gets or Sets PurchaseMode
        /// </summary>
        [DataMember(Name="PurchaseMode", EmitDefaultValue=false)]
        public int? PurchaseMode { get; set; }
        /// <summary>
        /// Gets or Sets TransactionDate
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        /// <summary>
        /// Gets or Sets TransactionNumber
        /// </summary>
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        /// <summary>
        /// Gets or Sets Quantity
        /// </summary>
        [DataMember(Name="Quantity", EmitDefaultValue=false)]
        public int? Quantity { get; set; }
        /// <summary>
        /// Gets or Sets AmountEach
        /// </summary>
        [DataMember(Name="AmountEach", EmitDefaultValue=false)]
        public double? AmountEach { get; set; }
        /// <summary>
        /// Gets or Sets IncTax
        /// </summary>
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public double? IncTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalIncTax
        /// </summary>
        [DataMember(Name="TotalIncTax", EmitDefaultValue=false)]
        public double? TotalIncTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalExTax
        /// </summary>
        [DataMember(Name="TotalExTax", EmitDefaultValue=false)]
        public double? TotalExTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalTax
        /// </summary>
        [DataMember(Name="TotalTax", EmitDefaultValue=false)]
        public double? TotalTax { get; set; }
        /// <summary>
        /// Gets or Sets BillingDescription
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// Gets or Sets BillingMode
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        /// <summary>
        /// Gets or Sets LABillingStage
        /// </summary>
        [DataMember(Name="LABillingStage", EmitDefaultValue=false)]
        public int? LABillingStage { get; set; }
        /// <summary>
        /// Gets or Sets LAActivityTypeCode
        /// </summary>
        [DataMember(Name="LAActivityTypeCode", EmitDefaultValue=false)]
        public string LAActivityTypeCode { get; set; }
        /// <summary>
        /// Gets or Sets MatterBillingMode
        /// </summary>
        [DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
        public int? MatterBillingMode { get; set; }
        /// <summary>
        /// Gets or Sets TaxCode
        /// </summary>
        [DataMember(Name="TaxCode", EmitDefaultValue=false)]
        public string TaxCode { get; set; }
        /// <summary>
        /// Gets or Sets NameFileAs
        /// </summary>
        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }
        /// <summary>
        /// Gets or Sets InvoiceTransactionNumber
        /// </summary>
        [DataMember(Name="InvoiceTransactionNumber", EmitDefaultValue=false)]
        public string InvoiceTransactionNumber { get; set; }
        /// <summary>
        /// Gets or Sets SearchingID
        /// </summary>
        [DataMember(Name="SearchingID", EmitDefaultValue=false)]
        public int? SearchingID { get; set; }
        /// <summary>
        /// Gets or Sets SearchingXml
        /// </summary>
        [DataMember(Name="SearchingXml", EmitDefaultValue=false)]
        public string SearchingXml { get; set; }
        /// <summary>
        /// Gets or Sets Deleted
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        /// <summary>
        /// Gets or Sets DeletedDetails
        /// </summary>
        [DataMember(Name="DeletedDetails", EmitDefaultValue=false)]
        public string DeletedDetails { get; set; }
        /// <summary>
        /// Gets or Sets DeletedDate
        /// </summary>
        [DataMember(Name="DeletedDate", EmitDefaultValue=false)]
        public DateTime? DeletedDate { get; set; }
        /// <summary>
        /// Gets or Sets RowVersion
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        /// <summary>
        /// Gets or Sets LAActivityDescription
        /// </summary>
        [DataMember(Name="LAActivityDescription", EmitDefaultValue=false)]
        public string LAActivityDescription { get; set; }
        /// <summary>
        /// Gets or Sets LAADisplayDescription
        /// </summary>
        [DataMember(Name="LAADisplayDescription", EmitDefaultValue=false)]
        public string LAADisplayDescription { get; set; }
        /// <summary>
        /// Gets or Sets PurchaseOrderGUID
        /// </summary>
        [DataMember(Name="PurchaseOrderGUID", EmitDefaultValue=false)]
        public Guid? PurchaseOrderGUID { get; set; }
        /// <summary>
        /// Gets or Sets ExternalURL
        /// </summary>
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }
        /// <summary>
        /// Gets or Sets ExternalJSON
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }
        /// <summary>
        /// The ID of the linked function group
        /// </summary>
        /// <value>The ID of the linked function group</value>
        [DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
        public Guid? FunctionGroupId { get; set; }

        /// <summary>
        /// Gets or Sets CostRecoveryId
        /// </summary>
        [DataMember(Name="CostRecoveryId", EmitDefaultValue=false)]
        public Guid? CostRecoveryId { get; set; }

        /// <summary>
        /// Gets or Sets MatterId
        /// </summary>
        [DataMember(Name="MatterId", EmitDefaultValue=false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Gets or Sets TaxCodeId
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }

        /// <summary>
        /// Gets or Sets TaskCodeId
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue=false)]
        public Guid? TaskCodeId { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseSupplierCardId
        /// </summary>
        [DataMember(Name="PurchaseSupplierCardId", EmitDefaultValue=false)]
        public Guid? PurchaseSupplierCardId { get; set; }

        /// <summary>
        /// The ID of the linked Document
        /// </summary>
        /// <value>The ID of the linked Document</value>
        [DataMember(Name="InvoiceId", EmitDefaultValue=false)]
        public Guid? InvoiceId { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Task-code defaults that can be applied to a cost recovery: tax code, supplier card, unit
    /// amount, whether the amount includes tax, and purchase mode. AmountEach is a double, so it
    /// needs a cast before it can go into the decimal AmountEach of CostRecoveryCreateModel.
    /// </summary>
    [DataContract]
    public class CostRecoveryTaskCode {
        /// <summary>
        /// Gets or Sets TaskCodeId
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue=false)]
        public Guid? TaskCodeId { get; set; }
        /// <summary>
        /// Gets or Sets TaxCodeId
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }
        /// <summary>
        /// Wire name NameFileAs, left out when null.
        /// </summary>
        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }
        /// <summary>
        /// Wire name BillingDescription, left out when null.
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// Gets or Sets PurchaseSupplierCardId
        /// </summary>
        [DataMember(Name="PurchaseSupplierCardId", EmitDefaultValue=false)]
        public Guid? PurchaseSupplierCardId { get; set; }
        /// <summary>
        /// Gets or Sets GroupOnInvoice
        /// </summary>
        [DataMember(Name="GroupOnInvoice", EmitDefaultValue=false)]
        public bool? GroupOnInvoice { get; set; }
        /// <summary>
        /// Gets or Sets AmountEach
        /// </summary>
        [DataMember(Name="AmountEach", EmitDefaultValue=false)]
        public double? AmountEach { get; set; }
        /// <summary>
        /// Gets or Sets InclusiveTax
        /// </summary>
        [DataMember(Name="InclusiveTax", EmitDefaultValue=false)]
        public bool? InclusiveTax { get; set; }
        /// <summary>
        /// Gets or Sets ImportedFrom
        /// </summary>
        [DataMember(Name="ImportedFrom", EmitDefaultValue=false)]
        public string ImportedFrom { get; set; }
        /// <summary>
        /// Gets or Sets PurchaseMode
        /// </summary>
        [DataMember(Name="PurchaseMode", EmitDefaultValue=false)]
        public int? PurchaseMode { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Request body for changing a cost recovery. Fill RowVersion with the value from
    /// CostRecoveryReadModel so the service can match the update to the version that was read.
    /// Because EmitDefaultValue is false, a null member is not sent at all, which means clearing a
    /// field is not the same as leaving it out. Set Deleted and DeletedDate to mark the record as
    /// deleted. Amounts are double, unlike the decimal amounts in the create model.
    /// </summary>
    [DataContract]
    public class CostRecoveryUpdateModel {
        /// <summary>
        /// Gets or Sets PurchaseMode
        /// </summary>
        [DataMember(Name="PurchaseMode", EmitDefaultValue=false)]
        public int? PurchaseMode { get; set; }
        /// <summary>
        /// Gets or Sets TransactionDate
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        /// <summary>
        /// Gets or Sets Deleted
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        /// <summary>
        /// Gets or Sets DeletedDate
        /// </summary>
        [DataMember(Name="DeletedDate", EmitDefaultValue=false)]
        public DateTime? DeletedDate { get; set; }
        /// <summary>
        /// Gets or Sets Quantity
        /// </summary>
        [DataMember(Name="Quantity", EmitDefaultValue=false)]
        public int? Quantity { get; set; }
        /// <summary>
        /// Gets or Sets AmountEach
        /// </summary>
        [DataMember(Name="AmountEach", EmitDefaultValue=false)]
        public double? AmountEach { get; set; }
        /// <summary>
        /// Gets or Sets TotalIncTax
        /// </summary>
        [DataMember(Name="TotalIncTax", EmitDefaultValue=false)]
        public double? TotalIncTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalExTax
        /// </summary>
        [DataMember(Name="TotalExTax", EmitDefaultValue=false)]
        public double? TotalExTax { get; set; }
        /// <summary>
        /// Gets or Sets TotalTax
        /// </summary>
        [DataMember(Name="TotalTax", EmitDefaultValue=false)]
        public double? TotalTax { get; set; }
        /// <summary>
        /// Gets or Sets BillingDescription
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// Gets or Sets BillingMode
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        /// <summary>
        /// Gets or Sets RowVersion
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        /// <summary>
        /// Gets or Sets IncTax
        /// </summary>
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        /// <summary>
        /// Gets or Sets ExternalURL
        /// </summary>
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }
        /// <summary>
        /// Gets or Sets ExternalJSON
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }
        /// <summary>
        /// The ID of the linked function group
        /// </summary>
        /// <value>The ID of the linked function group</value>
        [DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
        public Guid? FunctionGroupId { get; set; }

        /// <summary>
        /// Gets or Sets CostRecoveryId
        /// </summary>
        [DataMember(Name="CostRecoveryId", EmitDefaultValue=false)]
        public Guid? CostRecoveryId { get; set; }

        /// <summary>
        /// Gets or Sets MatterId
        /// </summary>
        [DataMember(Name="MatterId", EmitDefaultValue=false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Gets or Sets TaxCodeId
        /// </summary>
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }

        /// <summary>
        /// Gets or Sets TaskCodeId
        /// </summary>
        [DataMember(Name="TaskCodeId", EmitDefaultValue=false)]
        public Guid? TaskCodeId { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseSupplierCardId
        /// </summary>
        [DataMember(Name="PurchaseSupplierCardId", EmitDefaultValue=false)]
        public Guid? PurchaseSupplierCardId { get; set; }
    }

}
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Request body for an anticipated disbursement. The serialized names end in Guid, such as
    /// MatterGuid, instead of the Id ending used in the cost recovery models, so names must not be
    /// copied from one to the other. AutoNumber is an int here but a bool in CreateDocumentPacket.
    /// WarningAcknowledgments holds nullable ints, unlike the cost recovery create model. AppId is
    /// written as its enum member name, such as "Cloud", and not as the number 1. Any value that is
    /// not listed cannot be represented.
    /// </summary>
    [DataContract]
    public class CreateAnticipatedDisbursements {
        /// <summary>
        /// Gets or Sets AppId
        /// </summary>
        [DataMember(Name="AppId", EmitDefaultValue=false)]
        public AppIdEnum? AppId { get; set; }
        /// <summary>
        /// Enumeration of the applications
        /// </summary>
        /// <value>Enumeration of the applications</value>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AppIdEnum
        {
            /// <summary>
            /// Enum Cloud for value: Cloud
            /// </summary>
            [EnumMember(Value = "Cloud")]
            Cloud = 1,

            /// <summary>
            /// Enum Leo for value: Leo
            /// </summary>
            [EnumMember(Value = "Leo")]
            Leo = 2,

            /// <summary>
            /// Enum Mobile for value: Mobile
            /// </summary>
            [EnumMember(Value = "Mobile")]
            Mobile = 3,

            /// <summary>
            /// Enum TimeSheet for value: TimeSheet
            /// </summary>
            [EnumMember(Value = "TimeSheet")]
            TimeSheet = 4,

            /// <summary>
            /// Enum Import for value: Import
            /// </summary>
            [EnumMember(Value = "Import")]
            Import = 5,

            /// <summary>
            /// Enum TP for value: TP
            /// </summary>
            [EnumMember(Value = "TP")]
            TP = 6
        }
        /// <summary>
        /// Gets or Sets AnticipatedDisbursementsGuid
        /// </summary>
        [DataMember(Name="AnticipatedDisbursementsGuid", EmitDefaultValue=false)]
        public Guid? AnticipatedDisbursementsGuid { get; set; }
        /// <summary>
        /// Gets or Sets MatterGuid
        /// </summary>
        [DataMember(Name="MatterGuid", EmitDefaultValue=false)]
        public Guid? MatterGuid { get; set; }
        /// <summary>
        /// Gets or Sets SupplierCardGuid
        /// </summary>
        [DataMember(Name="SupplierCardGuid", EmitDefaultValue=false)]
        public Guid? SupplierCardGuid { get; set; }
        /// <summary>
        /// Gets or Sets TaxCodeGuid
        /// </summary>
        [DataMember(Name="TaxCodeGuid", EmitDefaultValue=false)]
        public Guid? TaxCodeGuid { get; set; }
        /// <summary>
        /// Gets or Sets TransactionDate
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        /// <summary>
        /// Gets or Sets DueDate
        /// </summary>
        [DataMember(Name="DueDate", EmitDefaultValue=false)]
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// Gets or Sets TransactionNumber
        /// </summary>
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        /// <summary>
        /// Gets or Sets AutoNumber
        /// </summary>
        [DataMember(Name="AutoNumber", EmitDefaultValue=false)]
        public int? AutoNumber { get; set; }
        /// <summary>
        /// Gets or Sets AmountIncTax
        /// </summary>
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }
        /// <summary>
        /// Gets or Sets AmountExTax
        /// </summary>
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }
        /// <summary>
        /// Gets or Sets AmountTax
        /// </summary>
        [DataMember(Name="AmountTax", EmitDefaultValue=false)]
        public double? AmountTax { get; set; }
        /// <summary>
        /// Gets or Sets BillingDescription
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// Gets or Sets BillingMode
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        /// <summary>
        /// Gets or Sets PaymentMode
        /// </summary>
        [DataMember(Name="PaymentMode", EmitDefaultValue=false)]
        public int? PaymentMode { get; set; }
        /// <summary>
        /// Gets or Sets BalanceDueIncTax
        /// </summary>
        [DataMember(Name="BalanceDueIncTax", EmitDefaultValue=false)]
        public double? BalanceDueIncTax { get; set; }
        /// <summary>
        /// Gets or Sets PaidIncTax
        /// </summary>
        [DataMember(Name="PaidIncTax", EmitDefaultValue=false)]
        public double? PaidIncTax { get; set; }
        /// <summary>
        /// Gets or Sets BalanceAdjustments
        /// </summary>
        [DataMember(Name="BalanceAdjustments", EmitDefaultValue=false)]
        public double? BalanceAdjustments { get; set; }
        /// <summary>
        /// Gets or Sets InclusiveTax
        /// </summary>
        [DataMember(Name="InclusiveTax", EmitDefaultValue=false)]
        public bool? InclusiveTax { get; set; }
        /// <summary>
        /// Gets or Sets WarningAcknowledgments
        /// </summary>
        [DataMember(Name="WarningAcknowledgments", EmitDefaultValue=false)]
        public List<int?> WarningAcknowledgments { get; set; }
        /// <summary>
        /// Gets or Sets PayToAddressee
        /// </summary>
        [DataMember(Name="PayToAddressee", EmitDefaultValue=false)]
        public string PayToAddressee { get; set; }
        /// <summary>
        /// Gets or Sets PayToName
        /// </summary>
        [DataMember(Name="PayToName", EmitDefaultValue=false)]
        public string PayToName { get; set; }
    }

}
