/*
 * Groups the parts of an office payment view: an OfficePaymentInitialisation header, its
 * OfficePaymentItemInitialisation items, payment type details and bank accounts. Each part is a
 * nested contract serialized through its own members, and a null part is omitted.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Collections.Generic;

[DataContract]
public class OfficePaymentViewInitialisation
{
    [DataMember(Name = "OfficePayment", EmitDefaultValue = false)]
    public OfficePaymentInitialisation OfficePayment { get; set; }

    [DataMember(Name = "OfficePaymentItems", EmitDefaultValue = false)]
    public List<OfficePaymentItemInitialisation> OfficePaymentItems { get; set; }

    [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
    public PaymentTypeDetail PaymentTypeDetails { get; set; }

    [DataMember(Name = "BankAccounts", EmitDefaultValue = false)]
    public List<OfficePaymentInitialisationBankAccount> BankAccounts { get; set; }
}
