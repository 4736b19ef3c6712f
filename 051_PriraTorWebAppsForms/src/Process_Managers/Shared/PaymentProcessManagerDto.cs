/*
 * Row shape of the Payment table, which the SQLite payment repository maps to and from payment
 * process manager momentos.
 */
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Process_Managers.Shared;

class PaymentProcessManagerDto
{
    public string? Id { get; set; }
    
    public string? TransactionId { get; set; }
    
    public bool Completed { get; set; }
        
    public PaymentStatus Status { get; set; }
}
