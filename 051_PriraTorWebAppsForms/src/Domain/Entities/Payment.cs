/*
 * Payment aggregate built from events. The constructor maps each payment event to a handler, and
 * the public methods only Apply events, so Status, SubmissionId, TransactionId and Timestamp
 * change solely in those handlers. Charge creates a payment with a new id for a submission.
 * Started, Success and Failed move it to Running, Successful or Failed without checking its
 * current status.
 */
using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events.Payments;

namespace PriraTor.WebApps.Forms.Domain.Entities
{
    public class Payment : AggregateRoot<IDomainEvent>
    {

        public Payment() : base()
        {
            Handle<PaymentCreated>(onPaymentCreated);
            Handle<PaymentStarted>(onPaymentStarted);
            Handle<PaymentSuccessful>(onPaymentSuccessful);
            Handle<PaymentFailed>(onPaymentFailed);


            // Defaults that hold until PaymentCreated is applied.
            SubmissionId = Guid.Empty;
            TransactionId = Guid.Empty;
            Status = PaymentStatus.Created;
        }

        private Payment(Guid id, Guid submissionId) : this()
        {
            Apply(new PaymentCreated(id, submissionId));
        }

        public Guid SubmissionId { get; private set; }

        public Guid TransactionId { get; private set; }

        public DateTimeOffset Timestamp { get; set; }

        public PaymentStatus Status { get; private set; }

        private void onPaymentFailed(PaymentFailed e)
        {
            Status = PaymentStatus.Failed;
        }

        private void onPaymentSuccessful(PaymentSuccessful obj)
        {
            Status = PaymentStatus.Successful;
        }

        private void onPaymentCreated(PaymentCreated e)
        {
            // The aggregate's Id comes from the event, so the new Guid made in Charge becomes the
            // payment id.
            Id = e.PaymentId;
            Status = PaymentStatus.Created;
            SubmissionId = e.SubmissionId;
            Timestamp = e.Timestamp;
        }

        private void onPaymentStarted(PaymentStarted e)
        {
            Status = PaymentStatus.Running;
            TransactionId = e.TransactionId;
        }

        /// <summary>
        /// Example: Charge(submissionId) applies PaymentCreated with a fresh Guid, which leaves
        /// Status at Created and TransactionId empty until Started supplies one.
        /// </summary>
        public static Payment Charge(Guid instanceId)
        {
            return new Payment(Guid.NewGuid(), instanceId);
        }

        public void Failed(Guid? transactionId = null)
        {
            Apply(new PaymentFailed());
        }

        public void Success(Guid transactionId)
        {
            Apply(new PaymentSuccessful());
        }

        public void Started(Guid transactionId)
        {
            Apply(new PaymentStarted(transactionId));
        }
    }
}
