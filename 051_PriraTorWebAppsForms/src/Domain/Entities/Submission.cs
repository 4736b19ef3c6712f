/*
 * Submission aggregate built from events, tracking a form submission's run status, review decision
 * and payment. The constructor maps each event to a handler that changes state, and the public
 * methods Apply events, most of them only after checking Status. A submission goes from Created to
 * Running through Start, then to Successful through Completed or to Failed. Payment steps happen
 * while Running: PaymentRequired sets RequiresPayment, PaymentStarted records the payment id, and
 * a payment failure fails the submission.
 */
using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using Serilog;

namespace PriraTor.WebApps.Forms.Domain.Entities
{
    public class Submission : AggregateRoot<IDomainEvent>
    {
        private readonly ILogger _logger = Log.ForContext<Submission>();
        public Submission() : base()
        {
            Handle<SubmissionCreated>(onCreated);
            Handle<SubmissionStarted>(onStarted);
            Handle<SubmissionPaymentRequired>(onPaymentRequired);
            Handle<SubmissionPaymentStarted>(onPaymentStarted);
            Handle<SubmissionPaymentFailed>(onPaymentFailed);
            Handle<SubmissionPaymentSuccessful>(onPaymentSuccessful);
            Handle<SubmissionComplete>(onSubmissionComplete);
            Handle<SubmissionAutomaticallyApprove>(onAutomaticallyApprove);
            Handle<SubmissionManuallyReview>(onManualReview);
            Handle<SubmissionFailed>(onFailed);
            // Defaults that hold until SubmissionCreated is applied: an undecided review, Created
            // status and no payment.
            Review = SubmissionReviewStatus.Undecided;
            Status = SubmissionStatus.Created;
            PaymentId = null;
            RequiresPayment = false;
        }

        /// <summary>
        /// Each submission gets a new Guid here, and onCreated copies it into Id.
        /// </summary>
        private Submission(Guid formId, string userId, string sessionId = null) : this()
        {
            Apply(new SubmissionCreated(Guid.NewGuid(), formId)
            {
                UserId = userId,
                SessionId = sessionId
            });
        }

        public SubmissionReviewStatus Review { get; private set; }
        public SubmissionStatus Status { get; private set; }
        public Guid? PaymentId { get; private set; }
        /// <summary>
        /// Only SubmissionPaymentRequired sets this to true, and PaymentStarted refuses to run
        /// while it is false.
        /// </summary>
        public bool RequiresPayment { get; private set; }
        public Guid FormId { get; private set; }
        public string User { get; private set; }
        public string SessionId { get; private set; }

        private void onPaymentStarted(SubmissionPaymentStarted e)
        {
            PaymentId = e.PaymentId;
        }

        private void onManualReview(SubmissionManuallyReview obj)
        {
            Review = SubmissionReviewStatus.Manual;
        }

        private void onAutomaticallyApprove(SubmissionAutomaticallyApprove obj)
        {
            Review = SubmissionReviewStatus.Automatic; 
        }

        private void onStarted(SubmissionStarted obj)
        {
            Status = SubmissionStatus.Running;
        }

        private void onSubmissionComplete(SubmissionComplete obj)
        {
            Status = SubmissionStatus.Successful;
        }

        private void onFailed(SubmissionFailed obj)
        {
            Status = SubmissionStatus.Failed;
        }

        /// <summary>
        /// Payment success changes no fields; Status stays Running until Completed is called.
        /// </summary>
        private void onPaymentSuccessful(SubmissionPaymentSuccessful obj)
        {

        }

        /// <summary>
        /// A failed payment fails the whole submission, and PaymentFailed has no Running check.
        /// </summary>
        private void onPaymentFailed(SubmissionPaymentFailed obj)
        {
            Status = SubmissionStatus.Failed;
        }

        private void onPaymentRequired(SubmissionPaymentRequired e)
        {
            RequiresPayment = true;
        }


        private void onCreated(SubmissionCreated e)
        {
            Status = SubmissionStatus.Created;
            FormId = e.FormId;
            User = e.UserId;
            Id = e.SubmissionId;
            SessionId = e.SessionId;
        }

        public static Submission Submit(Guid formId, string userId, string sessionId = null) { 
            return new Submission(formId,userId, sessionId);
        }
        
        /// <summary>
        /// Only a Created submission can start, so a second Start call throws.
        /// </summary>
        public void Start()
        {
            if (Status != SubmissionStatus.Created)
            {
                throw new InvalidOperationException("Submission has already started, or has already run");
            }
            Apply(new SubmissionStarted());
        }

        /// <summary>
        /// Needs Running and an earlier PaymentRequired. Example: Submit, Start, PaymentRequired,
        /// then PaymentStarted(id) sets PaymentId; leaving out PaymentRequired makes the second
        /// check throw.
        /// </summary>
        public void PaymentStarted(Guid paymentId)
        {
            if (Status != SubmissionStatus.Running)
            {
                throw new InvalidOperationException("This submission is not in a running state");
            }

            if (RequiresPayment == false)
            {
                throw new InvalidOperationException("Payment should not be run for this form");
            }

            Apply(new SubmissionPaymentStarted(paymentId));
        }

        /// <summary>
        /// This method and the other payment methods below apply their events without checking
        /// Status.
        /// </summary>
        public void PaymentFailed()
        {
            Apply(new SubmissionPaymentFailed());
        }

        public void PaymentSuccessful()
        {
            Apply(new SubmissionPaymentSuccessful());
        }

        public void PaymentNotRequired()
        {
            Apply(new SubmissionPaymentSkipped());
        }

        public void PaymentRequired()
        {
            Apply(new SubmissionPaymentRequired());
        }

        /// <summary>
        /// Completion is allowed only from Running; a Created or finished submission throws.
        /// </summary>
        public void Completed()
        {
            if (Status != SubmissionStatus.Running)
            {
                throw new InvalidOperationException("Only running submissions can be marked as completed");
            }
            Apply(new SubmissionComplete());
        }

        /// <summary>
        /// Review decisions leave Status at Running, so Completed can still be called afterwards.
        /// </summary>
        public void ManuallyReview()
        {
            if (Status != SubmissionStatus.Running)
            {
                throw new InvalidOperationException("Only running submissions can be marked for manual review");
            }
            Apply(new SubmissionManuallyReview());
        }

        /// <summary>
        /// Uses the same Running check as ManuallyReview, with the same message.
        /// </summary>
        public void AutomaticallyApprove()
        {
            if (Status != SubmissionStatus.Running)
            {
                throw new InvalidOperationException("Only running submissions can be marked for manual review");
            }
            Apply(new SubmissionAutomaticallyApprove());
        }
 
        /// <summary>
        /// Failing is allowed from Created as well as Running; the SubmissionFailed handler moves
        /// Status to Failed.
        /// </summary>
        public void Failed()
        {
            // A Successful or Failed submission throws here, so failing a second time is rejected.
            if (!Status.In(SubmissionStatus.Created, SubmissionStatus.Running))
            {
                throw new InvalidOperationException("Submission needs to be running to fail");
            }
            Apply(new SubmissionFailed());
        }
    }
}
