/*
 * Drives one form submission through payment, review and approval. Domain events are folded into
 * nullable state fields, and the next commands to send are derived from those fields. The receiver
 * class gets each event, loads the matching manager by submission id, payment id or form id,
 * applies the event, and saves the manager back through the repository. Managers are persisted as
 * a momento snapshot: CreateMomento, SetMomento and the momento class each carry the same ten
 * fields, so a new field has to be added in all three. Commands come only from the Commands
 * property; event handlers change state and never send anything themselves.
 */
using PriraTor.WebApps.Common;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Domain.Core;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers;

/// <summary>
/// Each nullable flag is three-state: null means not yet decided, and true or false is the
/// decision. Several conditions below match only while a flag is still null, so setting it is what
/// stops a command from being suggested again.
/// </summary>
public class SubmissionProcessManager : IManager<SubmissionProcessManagerMomento>
{
    private readonly ILogger _logger = Log.ForContext<SubmissionProcessManager>();
    
    #region Process Flow
    
    /// <summary>
    /// Built once and shared by every manager instance; each Condition pairs a predicate over the
    /// current fields with the command to suggest. Example trace: after SubmissionStarted, Status
    /// is Running, FormStatus is Submitting, and PaymentRequired and AutomaticApproval are null, so
    /// MakeSubmissionPaymentCommand is suggested. SubmissionPaymentRequired then sets
    /// PaymentRequired true with PaymentStatus still null, giving IssuePaymentCommand.
    /// SubmissionPaymentStarted sets PaymentStatus to Running, and no condition matches until
    /// PaymentSuccessful or PaymentFailed arrives. The MoveFormToReview and ApproveForm commands
    /// take FormId; the others take the submission Id.
    /// </summary>
    private static readonly ManagerSuggester<SubmissionProcessManager> Suggester = new ManagerSuggesterBuilder<SubmissionProcessManager>()
        .Condition(manager => manager.Status == SubmissionStatus.Created,
            builder => builder
                .Command(manager => new App.Forms.Commands.StartSubmissionCommand(manager.Id)))
        .Condition(manager =>
                manager.Status == SubmissionStatus.Running 
                && manager.FormStatus == FormStatus.Submitting
                && manager.PaymentRequired == null
                && manager.AutomaticApproval == null,
            builder => builder
                .Command(manager => new App.Forms.Commands.MakeSubmissionPaymentCommand(manager.Id)))
        .Condition(manager => 
                manager.Status == SubmissionStatus.Running 
                && manager.PaymentRequired == true
                && manager.PaymentStatus == null,
            builder => builder
                .Command(manager => new App.Forms.Commands.IssuePaymentCommand(manager.Id)))
        
        // Pass to next stage if payment not required
        .Condition(manager => 
                manager.Status == SubmissionStatus.Running 
                && manager.PaymentRequired == false
                && manager.FormStatus == FormStatus.Submitting,
            builder => builder
                .Command(manager => new App.Forms.Commands.MoveFormToReviewCommand(manager.FormId)))
        
        // Payment Successful
        .Condition(manager => 
                manager.Status == SubmissionStatus.Running 
                && manager.PaymentRequired == true
                && manager.PaymentStatus == Domain.Entities.PaymentStatus.Successful
                && manager.FormStatus == FormStatus.Submitting,
            builder => builder
                .Command(manager => new App.Forms.Commands.MoveFormToReviewCommand(manager.FormId)))
        
        // Payment Failed
        .Condition(manager => 
                manager.Status == SubmissionStatus.Running 
                && manager.PaymentRequired == true
                && manager.PaymentStatus == Domain.Entities.PaymentStatus.Failed
                && !manager.Completed,
            builder => builder
                .Command(manager => new App.Forms.Commands.HandlePaymentFailureCommand(manager.Id, manager.FormId)))
        
        // Automatic Approval Required
        .Condition(manager =>
                manager.Status == SubmissionStatus.Running
                && manager.FormStatus == FormStatus.Submitted
                && manager.AutomaticApproval == null,
            builder => builder
                .Command(manager => new App.Forms.Commands.AutomaticallyApproveCommand(manager.Id)))
        
        .Condition(manager => 
                manager.Status == SubmissionStatus.Running 
                && manager.AutomaticApproval == true
                && manager.FormStatus == FormStatus.Submitted,
            builder => builder
                .Command(manager => new App.Forms.Commands.ApproveFormCommand(manager.FormId)))
                
        .Condition(manager =>
                manager.Status == SubmissionStatus.Running
                && manager.AutomaticApproval == true
                && manager.FormStatus == FormStatus.Approved
                && !manager.Completed,
            builder => builder
                .Command(manager => new App.Forms.Commands.CompleteSubmissionCommand(manager.Id)))
        
        .Condition(manager => 
                manager.Status == SubmissionStatus.Running 
                && manager.AutomaticApproval == false
                && manager.FormStatus == FormStatus.Submitted && !manager.Completed,
            builder => builder
                .Command(manager => new App.Forms.Commands.CompleteSubmissionCommand(manager.Id)))
        .Build();
    
    /// <summary>
    /// Computed from the current fields each time it is read rather than stored, so reading it
    /// right after applying an event reflects that event.
    /// </summary>
    public IEnumerable<MediatR.IRequest> Commands => Suggester.Suggestions(this);

    #endregion
    
    public Guid Id { get; private set; }
    /// <summary>
    /// Set by SubmissionPaymentFailed, SubmissionComplete and SubmissionFailed; the
    /// failure-handling and completion conditions test it so their commands stop once completion is
    /// recorded.
    /// </summary>
    public bool Completed { get; private set; }
    public SubmissionStatus Status { get; private set; }
    /// <summary>
    /// FormStatus, PaymentRequired and FormId have public setters, so code outside the event
    /// handlers can change them and thereby change which commands are suggested.
    /// </summary>
    public FormStatus FormStatus { get; set; }
    public Guid? PaymentId { get; private set; }
    /// <summary>
    /// True after SubmissionPaymentRequired, false after SubmissionPaymentSkipped, null before
    /// either.
    /// </summary>
    public bool? PaymentRequired { get; set; }
    /// <summary>
    /// Null until SubmissionPaymentStarted sets Running; then PaymentSuccessful or PaymentFailed
    /// sets the outcome.
    /// </summary>
    public PaymentStatus? PaymentStatus { get; private set; }
    /// <summary>
    /// True after SubmissionAutomaticallyApprove, false after SubmissionManuallyReview.
    /// </summary>
    public bool? AutomaticApproval { get; private set; }

    /// <summary>
    /// Copied from SubmissionCreated and carried through the momento; no flow condition reads it.
    /// </summary>
    public string? SessionId { get; private set; }

    public Guid FormId { get; set; }

    /// <summary>
    /// Records the payment id so the later PaymentSuccessful and PaymentFailed events can be
    /// matched back via FindByPaymentId. Setting Running makes PaymentStatus non-null, which stops
    /// IssuePaymentCommand from being suggested again.
    /// </summary>
    public async Task Handle(SubmissionPaymentStarted submissionStarted)
    {
        PaymentId = submissionStarted.PaymentId;
        PaymentStatus = Domain.Entities.PaymentStatus.Running;
    }

    /// <summary>
    /// Status Created is the state in which StartSubmissionCommand is suggested.
    /// </summary>
    public Task Handle(SubmissionCreated e)
    {
        _logger.Debug("Submission Created. Starting process manager");
        
        Id = e.SubmissionId;
        FormId = e.FormId;
        Status = SubmissionStatus.Created;
        SessionId = e.SessionId;
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// Running with Submitting, while both decision flags are still null, is the state that
    /// suggests the payment step.
    /// </summary>
    public Task Handle(SubmissionStarted e)
    {
        _logger.Debug("Submission started. Triggering payment (if required)");
        
        Status = SubmissionStatus.Running;
        FormStatus = FormStatus.Submitting;
        
        return Task.CompletedTask;
    }

    public Task Handle(SubmissionPaymentRequired e)
    {
        _logger.Debug("Payment Required. Dispatching request to payment provider.");
        // With PaymentStatus still null, this state leads to IssuePaymentCommand.
        PaymentRequired = true;
        return Task.CompletedTask;
    }

    public Task Handle(PaymentFailed e)
    {
        _logger.Debug("Payment Failed. Triggering failed payment action");
        // With PaymentRequired true and Completed false, this state suggests
        // HandlePaymentFailureCommand.
        PaymentStatus = Domain.Entities.PaymentStatus.Failed;
        return Task.CompletedTask;
    }

    public Task Handle(PaymentSuccessful e)
    {
        _logger.Debug("Payment successful. Form submission successful. Placing form in review queue.");
        // While FormStatus is still Submitting, this state leads to MoveFormToReviewCommand.
        PaymentStatus = Domain.Entities.PaymentStatus.Successful;
        return Task.CompletedTask;
    }

    public Task Handle(SubmissionPaymentSkipped e)
    {
        _logger.Debug("Payment skipped. Form submission successful. Placing form in review queue.");
        // Takes the same MoveFormToReviewCommand path as a successful payment, skipping the
        // payment commands entirely.
        PaymentRequired = false;
        return Task.CompletedTask;
    }

    public Task Handle(SubmissionPaymentFailed e)
    {
        _logger.Debug("Payment failed. Process manager completed");
        // Ends the failed-payment path; Status stays Running, but Completed stops
        // HandlePaymentFailureCommand from repeating.
        Completed = true;
        return Task.CompletedTask;
    }

    public Task Handle(SubmissionComplete e)
    {
        _logger.Debug("Submission successful. Process manager complete. Triggering quota consumption");
        // Stops CompleteSubmissionCommand from being suggested again on either approval path.
        Completed = true;
        return Task.CompletedTask;
    }

    public Task Handle(SubmissionFailed e)
    {
        // No condition matches the Failed status, so no further commands are suggested for this
        // submission.
        Status = SubmissionStatus.Failed;
        Completed = true;
        return Task.CompletedTask;
    }

    public Task Handle(FormSubmitted e)
    {
        _logger.Debug("Form successfully placed in review queue. Triggering automatic approval (if required)");
        // Leaving Submitting ends both MoveFormToReview conditions; with AutomaticApproval still
        // null, AutomaticallyApproveCommand is suggested next.
        FormStatus = FormStatus.Submitted;
        return Task.CompletedTask;
    }
    
    public Task Handle(FormApproved e)
    {
        _logger.Debug("Form approved. Triggering submission completion");
        // Only acted on when AutomaticApproval is true and Completed is false, which leads to
        // CompleteSubmissionCommand.
        FormStatus = FormStatus.Approved;
        return Task.CompletedTask;
    }

    public Task Handle(SubmissionManuallyReview e)
    {
        _logger.Debug("Form to be reviewed manually. Completing submission");
        // With FormStatus Submitted, this state suggests CompleteSubmissionCommand directly,
        // without any approve command.
        AutomaticApproval = false;
        return Task.CompletedTask;
    }
    
    public Task Handle(SubmissionAutomaticallyApprove e)
    {
        _logger.Debug("Form {formId} to be automatically approved. Submitting approve command", FormId);
        // With FormStatus Submitted, this state suggests ApproveFormCommand; the resulting
        // FormApproved event then leads to completion.
        AutomaticApproval = true;
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Plain field-by-field copy of all ten state fields; nothing is computed, so restoring this
    /// snapshot reproduces the same suggested commands.
    /// </summary>
    public SubmissionProcessManagerMomento CreateMomento()
        => new() {
            Id = Id, 
            Status = Status, 
            FormId = FormId, 
            FormStatus = FormStatus,
            PaymentId = PaymentId, 
            PaymentRequired = PaymentRequired, 
            PaymentStatus = PaymentStatus, 
            Completed = Completed,
            AutomaticApproval = AutomaticApproval,
            SessionId = SessionId
        };

    /// <summary>
    /// Overwrites every field, including Id, so a restored manager keeps none of its earlier state.
    /// </summary>
    public void SetMomento(SubmissionProcessManagerMomento momento)
    {
        Id = momento.Id;
        Status = momento.Status;
        FormId = momento.FormId;
        FormStatus = momento.FormStatus;
        PaymentId = momento.PaymentId;
        PaymentRequired = momento.PaymentRequired;
        PaymentStatus = momento.PaymentStatus;
        Completed = momento.Completed;
        AutomaticApproval = momento.AutomaticApproval;
        SessionId = momento.SessionId;
    }

    /// <summary>
    /// Returns a manager with default fields and null flags; the receiver applies SubmissionCreated
    /// to it before storing it.
    /// </summary>
    public static SubmissionProcessManager Create() => new();

    /// <summary>
    /// Rebuilds a manager from a stored snapshot through SetMomento.
    /// </summary>
    public static SubmissionProcessManager Restore(SubmissionProcessManagerMomento momento)
    {
        var result = new SubmissionProcessManager();
        result.SetMomento(momento);
        return result;
    }
}

/// <summary>
/// Settable snapshot of the manager's state, used by the repository to persist and reload it.
/// </summary>
public class SubmissionProcessManagerMomento
{
    public Guid Id { get; set; }
    public Guid FormId { get; set; }
    public bool Completed { get; set; }
    public Guid? PaymentId { get; set; }
    public bool? AutomaticApproval { get; set; }
    public SubmissionStatus Status { get; set; }
    public bool? PaymentRequired { get; set; }
    public PaymentStatus? PaymentStatus { get; set; }
    public FormStatus FormStatus { get; set; }
    public string? SessionId { get; set; }
}

/// <summary>
/// Routes each registered event type to a static handler that loads, updates and saves the matching
/// manager.
/// </summary>
public class SubmissionProcessManagerReceiver(
    ISubmissionProcessManagerRepository repository,
    Microsoft.Extensions.Logging.ILogger<SubmissionProcessManagerReceiver> logger
    ) : ProcessManagerBase<ISubmissionProcessManagerRepository, SubmissionProcessManager, SubmissionProcessManagerMomento>(repository, logger)
{

    /// <summary>
    /// Runs once for this type; an event type not registered here never reaches its Handle
    /// overload.
    /// </summary>
    static SubmissionProcessManagerReceiver()
    {
        register<SubmissionCreated>(handle);
        register<SubmissionStarted>(handle);
        register<SubmissionPaymentRequired>(handle);
        register<PaymentFailed>(handle);
        register<PaymentSuccessful>(handle);
        register<SubmissionPaymentStarted>(handle);
        register<SubmissionPaymentSkipped>(handle);
        register<SubmissionPaymentFailed>(handle);
        register<SubmissionComplete>(handle);
        register<SubmissionFailed>(handle);
        
        register<FormSubmitted>(handle);
        register<FormApproved>(handle);
        
        register<SubmissionManuallyReview>(handle);
        register<SubmissionAutomaticallyApprove>(handle);
    }

    // Use Static methods incase you need to call a different Receiver for the repository but capture its process configuration
    // e.g: Sub Processes

    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionCreated e)
    {
        // SubmissionCreated is the only event that creates a new manager. It is applied before
        // Create, so the stored record already holds its Id and FormId.
        var manager = SubmissionProcessManager.Create();
        await manager.Handle(e);
        await repository.Create(manager);
    }

    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionStarted e)
    {
        // Submission events are looked up by their AggregateId, passed to Find.
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }

    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionPaymentRequired e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, PaymentSuccessful e)
    {
        // Payment events carry the payment's aggregate id, so the manager must already hold that
        // PaymentId from SubmissionPaymentStarted.
        var manager = await repository.FindByPaymentId(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, PaymentFailed e)
    {
        var manager = await repository.FindByPaymentId(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }

    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionPaymentStarted submissionStarted)
    {
        var manager = await repository.Find(submissionStarted.AggregateId);
        await manager.Handle(submissionStarted);
        await repository.Save(manager, default);
    }

    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionPaymentSkipped e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }

    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionComplete e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, FormSubmitted e)
    {
        // Form events carry the form's aggregate id, so the lookup goes by FormId.
        var manager = await repository.FindByFormId(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, FormApproved e)
    {
        var manager = await repository.FindByFormId(e.AggregateId);
        
        // A FormApproved event with no manager found for its form id is ignored rather than
        // applied.
        if (manager is null)
            return;
        
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionManuallyReview e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionAutomaticallyApprove e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionPaymentFailed e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
    
    private static async Task handle(ISubmissionProcessManagerRepository repository, SubmissionFailed e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handle(e);
        await repository.Save(manager, default);
    }
}
