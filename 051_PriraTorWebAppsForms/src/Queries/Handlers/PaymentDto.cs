/*
 * Payment row shape, with ids kept as strings and the domain payment status.
 */
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    public class PaymentDto
    {
        public string Id { get; set; }
        
        public string TransactionId { get; set; }
        
        public PaymentStatus Status { get; set; }
    }
}
