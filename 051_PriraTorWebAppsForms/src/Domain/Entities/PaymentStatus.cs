/*
 * States of a payment: created, running, failed or successful.
 */
namespace PriraTor.WebApps.Forms.Domain.Entities;

public enum PaymentStatus
{
    Created,
    Running,
    Failed,
    Successful,
}
