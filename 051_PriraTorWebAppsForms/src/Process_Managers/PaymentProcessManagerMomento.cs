/*
 * Plain snapshot of a payment process manager's state, written by CreateMomento and read back by
 * SetMomento.
 */
using System;
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Process_Managers;

public class PaymentProcessManagerMomento
{
    public Guid Id { get; set; }
    public Guid? TransactionId { get; set; }
    public bool Completed { get; set; }
    public PaymentStatus Status { get; set; }
}
