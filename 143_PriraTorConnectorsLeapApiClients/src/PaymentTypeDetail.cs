/*
 * Holds the detail fields of one payment as a data contract, such as account, drawer, cheque,
 * authorisation and biller data. Its members are all nullable and are omitted from serialized
 * output when unset.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class PaymentTypeDetail
    {

        [DataMember(Name = "PaymentTypeDetailsGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeDetailsGUID { get; set; }

        [DataMember(Name = "Addressee", EmitDefaultValue = false)]
        public string Addressee { get; set; }
        
        /// <summary>
        /// BSB and AccountNumber are plain strings, so leading zeros survive and no format is
        /// checked here.
        /// </summary>
        [DataMember(Name = "BSB", EmitDefaultValue = false)]
        public string BSB { get; set; }
        
        [DataMember(Name = "AccountNumber", EmitDefaultValue = false)]
        public string AccountNumber { get; set; }
        
        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }
        
        [DataMember(Name = "Drawer", EmitDefaultValue = false)]
        public string Drawer { get; set; }
        
        [DataMember(Name = "ChequeNumber", EmitDefaultValue = false)]
        public string ChequeNumber { get; set; }

        [DataMember(Name = "AuthorisationNumber", EmitDefaultValue = false)]
        public string AuthorisationNumber { get; set; }

        [DataMember(Name = "ExpiryDate", EmitDefaultValue = false)]
        public DateTime? ExpiryDate { get; set; }

        /// <summary>
        /// Notes and Coins are double amounts set independently, and the class computes no cash
        /// total from them. A value of 0.0 is still emitted because only null is omitted.
        /// </summary>
        [DataMember(Name = "Notes", EmitDefaultValue = false)]
        public double? Notes { get; set; }

        [DataMember(Name = "Coins", EmitDefaultValue = false)]
        public double? Coins { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }
        
        [DataMember(Name = "BillerCode", EmitDefaultValue = false)]
        public string BillerCode { get; set; }
        
        [DataMember(Name = "BillerReference", EmitDefaultValue = false)]
        public string BillerReference { get; set; }
        
        /// <summary>
        /// RowVersion is a long? copied as given; the class does not compare or increment it.
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }
    }
}
