/*
 * Tracks one output run for a form, recording its form id, output id and event-sourced status.
 * Start moves Created to Running, and Complete moves Running to Successful. Fail marks any status
 * other than Failed as Failed. Retry sends a Failed or Successful output back to Created so Start
 * can run again. Each method checks Status before calling Apply, and the handlers registered in
 * the constructor make the change.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events.Outputs;

namespace PriraTor.WebApps.Forms.Domain.Entities;

public class FormOutput : AggregateRoot<IDomainEvent>
{
    /// <summary>
    /// Status is Created even before FormOutputCreated is applied, so Start's guard passes for a
    /// new instance.
    /// </summary>
    public FormOutput()
        : base((Serilog.ILogger)null!)
    {
        Handle<FormOutputCreated>(onCreated);
        Handle<FormOutputStarted>(onStarted);
        Handle<FormOutputCompleted>(onCompleted);
        Handle<FormOutputFailed>(onFailed);
        Handle<FormOutputRetry>(onRetry);

        Status = FormOutputStatus.Created;
    }

    private FormOutput(Id<FormOutput> id, Guid formId, Guid outputId ,string userId)
        : this()
    {
        Apply(new FormOutputCreated(id, formId, outputId ,userId));
    }

    public static FormOutput Create(Guid formId, Guid outputId, string userId)   
    {
        return new FormOutput(Id<FormOutput>.New(), formId, outputId ,userId);
    }

    public void Start()
    {
        if (Status != FormOutputStatus.Created)
            throw new InvalidOperationException("Form Output has already been started");

        Apply(new FormOutputStarted());
    }

    /// <summary>
    /// Accepts any status but Failed, including Created and Successful; only a repeated Fail
    /// throws.
    /// </summary>
    public void Fail()
    {
        if (this.Status == FormOutputStatus.Failed)
            throw new InvalidOperationException("Form Output not able to be failed");

        Apply(new FormOutputFailed());
    }

    public void Complete()
    {
        if (Status != FormOutputStatus.Running)
            throw new InvalidOperationException("Form Output has already been completed");

        Apply(new FormOutputCompleted());
    }

    /// <summary>
    /// Resets to Created. For example, Start, Fail, Retry, Start leaves the output Running again.
    /// </summary>
    public void Retry(string userId)
    {
        if (Status != FormOutputStatus.Failed && Status != FormOutputStatus.Successful)
            throw new InvalidOperationException("Form Output not able to be retried");

        Apply(new FormOutputRetry(userId));
    }
    
    public FormOutputStatus Status { get; private set; }

    public Guid FormId { get; private set; }
    
    public Guid OutputId { get; private set; }

    private void onCreated(FormOutputCreated e)
    {
        this.Status = FormOutputStatus.Created;
        this.FormId = e.FormId;
        this.OutputId = e.OutputId;
        this.Id = e.FormOutputId;
    }

    private void onStarted(FormOutputStarted e)
    {
        this.Status = FormOutputStatus.Running;
    }

    private void onRetry(FormOutputRetry e)
    {
        this.Status = FormOutputStatus.Created;
    }

    private void onCompleted(FormOutputCompleted e)
    {
        this.Status = FormOutputStatus.Successful;
    }

    private void onFailed(FormOutputFailed e)
    {
        this.Status = FormOutputStatus.Failed;
    }
}
