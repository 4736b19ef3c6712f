/*
 * Holds a payment's id, transaction id and domain status.
 */
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Models;

public class PaymentModel
{
    public Guid Id { get; set; }
    public Guid TransactionId { get; set; }
    public PaymentStatus Status { get; set; }
}
