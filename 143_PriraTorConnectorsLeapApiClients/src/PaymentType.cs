/*
 * Describes one payment type as a data contract, identified by both a Guid and an int id, with
 * flags and a clearance day count. Every member is nullable, so unset ones are omitted when
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  [DataContract]
    public class PaymentType
    {

        [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeGUID { get; set; }
        

        [DataMember(Name = "PaymentTypeID", EmitDefaultValue = false)]
        public int? PaymentTypeID { get; set; }

        [DataMember(Name = "SubPaymentTypeID", EmitDefaultValue = false)]
        public int? SubPaymentTypeID { get; set; }

        [DataMember(Name = "NameFull", EmitDefaultValue = false)]
        public string NameFull { get; set; }

        /// <summary>
        /// AutoChequeNumber and AutoEFTNumber are independent flags; nothing here stops both from
        /// being true at once.
        /// </summary>
        [DataMember(Name = "AutoChequeNumber", EmitDefaultValue = false)]
        public bool? AutoChequeNumber { get; set; }

        [DataMember(Name = "NeedsBanking", EmitDefaultValue = false)]
        public bool? NeedsBanking { get; set; }

        /// <summary>
        /// ClearanceDays has no range check, so negative values pass through unchanged.
        /// </summary>
        [DataMember(Name = "ClearanceDays", EmitDefaultValue = false)]
        public int? ClearanceDays { get; set; }

        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "AutoEFTNumber", EmitDefaultValue = false)]
        public bool? AutoEFTNumber { get; set; }

    }
}
