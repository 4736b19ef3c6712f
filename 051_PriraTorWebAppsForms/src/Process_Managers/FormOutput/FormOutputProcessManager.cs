// Missing from the shipped part: the process manager that follows one form output (FormOutput
// aggregate) through its events and asks for the output to be run while it is Created, in the
// pattern of the payment and submission managers beside it; its momento, repository contract and
// the receiver that the replay, the streamer and the units of work use.
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Commands.Output;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Domain.Events.Outputs;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers.FormOutput;

/// <summary>
/// Each handler sets the ids and the status, and Commands asks the static suggester, which offers a
/// RunFormOutputCommand only while Status is Created. Example: Created offers a run; Started moves
/// to Running and offers nothing; Failed ends the run with Completed set; a later Retry makes it
/// Created again, so the same command is offered once more with the retry's user.
/// </summary>
public class FormOutputProcessManager : IManager<FormOutputProcessManagerMomento>
{
    private readonly ILogger _logger = Log.ForContext<FormOutputProcessManager>();

    public Guid Id { get; private set; }
    public Guid FormId { get; private set; }
    public Guid OutputId { get; private set; }
    public string? UserId { get; private set; }
    public FormOutputStatus Status { get; private set; }
    public bool Completed { get; private set; }

    /// <summary>
    /// The static constructor assigns Suggester before any instance exists, and the field has no
    /// initializer that could overwrite it.
    /// </summary>
    static FormOutputProcessManager()
    {
        // Only a created (or retried) output asks to be run; running, failed and successful
        // outputs suggest nothing.
        Suggester = new ManagerSuggesterBuilder<FormOutputProcessManager>()
            .Condition(manager => manager.Status == FormOutputStatus.Created, builder =>
            {
                builder.Command(manager => new RunFormOutputCommand(manager.FormId, manager.OutputId, manager.Id, manager.UserId));
            })
            .Build();
    }

    private static readonly ManagerSuggester<FormOutputProcessManager> Suggester;

    public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

    public static FormOutputProcessManager Create() => new FormOutputProcessManager();

    /// <summary>
    /// Restore rebuilds a manager from stored state without replaying any event.
    /// </summary>
    public static FormOutputProcessManager Restore(FormOutputProcessManagerMomento momento)
    {
        var manager = new FormOutputProcessManager();
        manager.SetMomento(momento);
        return manager;
    }

    /// <summary>
    /// CreateMomento and SetMomento copy the same six fields; a field added to the manager must be
    /// added to both and to the momento class, or it is lost on every save and load.
    /// </summary>
    public FormOutputProcessManagerMomento CreateMomento() => new FormOutputProcessManagerMomento
    {
        Id = Id,
        FormId = FormId,
        OutputId = OutputId,
        Status = Status,
        Completed = Completed,
        UserId = UserId
    };

    public void SetMomento(FormOutputProcessManagerMomento momento)
    {
        Id = momento.Id;
        FormId = momento.FormId;
        OutputId = momento.OutputId;
        Status = momento.Status;
        Completed = momento.Completed;
        UserId = momento.UserId;
    }

    public Task Handler(FormOutputCreated e)
    {
        _logger.Debug("Form output PM heard {@event}", e);
        // Id comes from FormOutputId, while the receiver finds the manager for every later event
        // by that event's AggregateId.
        Id = e.FormOutputId;
        FormId = e.FormId;
        OutputId = e.OutputId;
        UserId = e.UserId;
        Status = FormOutputStatus.Created;
        return Task.CompletedTask;
    }

    public Task Handler(FormOutputStarted e)
    {
        Status = FormOutputStatus.Running;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Both end states set Completed and leave Created, so neither offers a command afterwards.
    /// </summary>
    public Task Handler(FormOutputCompleted e)
    {
        Status = FormOutputStatus.Successful;
        Completed = true;
        return Task.CompletedTask;
    }

    public Task Handler(FormOutputFailed e)
    {
        Status = FormOutputStatus.Failed;
        Completed = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// A retry makes the output Created again, which asks for another run.
    /// </summary>
    public Task Handler(FormOutputRetry e)
    {
        // The retry replaces the user, so the next run command carries the retrying user; FormId
        // and OutputId stay as the Created event set them.
        UserId = e.UserId;
        Status = FormOutputStatus.Created;
        Completed = false;
        return Task.CompletedTask;
    }
}

public class FormOutputProcessManagerMomento
{
    public Guid Id { get; set; }
    public Guid FormId { get; set; }
    public Guid OutputId { get; set; }
    public FormOutputStatus Status { get; set; }
    public bool Completed { get; set; }
    public string? UserId { get; set; }
}

public interface IFormOutputProcessManagerRepository : IManagerRepository<FormOutputProcessManager, FormOutputProcessManagerMomento>
{
}

public class FormOutputProcessManagerReceiver : ProcessManagerBase<IFormOutputProcessManagerRepository, FormOutputProcessManager, FormOutputProcessManagerMomento>
{
    /// <summary>
    /// Each event type is registered with the handle overload whose event parameter matches it.
    /// </summary>
    static FormOutputProcessManagerReceiver()
    {
        register<FormOutputCreated>(handle);
        register<FormOutputStarted>(handle);
        register<FormOutputCompleted>(handle);
        register<FormOutputFailed>(handle);
        register<FormOutputRetry>(handle);
    }

    public FormOutputProcessManagerReceiver(IFormOutputProcessManagerRepository repository, Microsoft.Extensions.Logging.ILogger<FormOutputProcessManagerReceiver> logger)
        : base(repository, logger)
    {
    }

    /// <summary>
    /// FormOutputCreated is the only event that makes a manager, and it stores it through
    /// repository.Create rather than Save.
    /// </summary>
    private static async Task handle(IFormOutputProcessManagerRepository repository, FormOutputCreated e)
    {
        var manager = FormOutputProcessManager.Create();
        await manager.Handler(e);
        await repository.Create(manager);
    }

    private static async Task handle(IFormOutputProcessManagerRepository repository, FormOutputStarted e)
    {
        // The other events need a manager made earlier by FormOutputCreated for the same
        // aggregate, as the manager Find returns is used directly.
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager);
    }

    private static async Task handle(IFormOutputProcessManagerRepository repository, FormOutputCompleted e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager);
    }

    private static async Task handle(IFormOutputProcessManagerRepository repository, FormOutputFailed e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager);
    }

    private static async Task handle(IFormOutputProcessManagerRepository repository, FormOutputRetry e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager);
    }
}
