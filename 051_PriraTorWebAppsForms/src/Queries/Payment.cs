/*
 * Read-side payment with typed Guid ids and the domain payment status.
 */
using System;
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Queries
{
    public class Payment
    {
        public Guid Id { get; set; }
        
        public Guid TransactionId { get; set; }
        
        public PaymentStatus Status { get; set; }
    }
}
