/*
 * Tracks one payment's lifecycle from recorded payment events and derives the commands it should
 * trigger next. Event handlers move Status from Created to Running and then to Failed or
 * Successful, marking the manager Completed on either outcome. A momento snapshots the state for
 * persistence, and Restore rebuilds a manager from it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers;

public class PaymentProcessManager : IManager<PaymentProcessManagerMomento>
{
    public Guid? TransactionId { get; private set; }
    public PaymentStatus Status { get; private set; }
    public Guid SubmissionId { get; private set; }

    /// <summary>
    /// Copies Id, Status, Completed and TransactionId; SubmissionId is not part of the snapshot.
    /// </summary>
    public PaymentProcessManagerMomento CreateMomento()
    {
        _logger.Debug("Payment PM creating momento");

        var momento = new PaymentProcessManagerMomento
        {
            Id = Id,
            Status = Status,
            Completed = Completed,
            TransactionId = TransactionId
        };

        _logger.Verbose("Momento: {@momento}", momento);

        return momento;
    }

    public void SetMomento(PaymentProcessManagerMomento momento)
    {
        _logger.Debug("Payment PM restoring momento: {@momento}", momento);
        Id = momento.Id;
        TransactionId = momento.TransactionId;
        Status = momento.Status;
        Completed = momento.Completed;
    }

    private readonly ILogger _logger = Log.ForContext<PaymentProcessManager>();
    public Guid Id { get; private set; }
    public bool Completed { get; private set; }


    /// <summary>
    /// Built once for the type: a manager whose Status is Created yields a RunPaymentCommand
    /// carrying its own Id.
    /// </summary>
    static PaymentProcessManager()
    {
        Suggester = new ManagerSuggesterBuilder<PaymentProcessManager>()
            .Condition(manager => manager.Status == PaymentStatus.Created, builder =>
            {
                builder.Command(manager => new RunPaymentCommand(manager.Id));
            })
            .Build();
    }

    private static readonly ManagerSuggester<PaymentProcessManager> Suggester;
    /// <summary>
    /// The getter calls the suggester with the current instance on every read, so the result
    /// follows the latest Status.
    /// </summary>
    public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

    public static PaymentProcessManager Create()
    {
        return new PaymentProcessManager();
    }

    public async Task Handler(PaymentCreated paymentCreated)
    {
        // Id comes from the event's PaymentId and is the value both the run command and the
        // momento carry.
        Id = paymentCreated.PaymentId;
        SubmissionId = paymentCreated.SubmissionId;
        Status = PaymentStatus.Created;
    }

    public Task Handler(PaymentStarted paymentStarted)
    {
        _logger.Debug("Payment PM heard {@event}", paymentStarted);
        Status = PaymentStatus.Running;
        // The transaction id is set only by this event and survives a restore through the momento.
        TransactionId = paymentStarted.TransactionId;
        return Task.CompletedTask;
    }

    public Task Handler(PaymentFailed paymentFailed)
    {
        _logger.Debug("Payment PM heard {@event}", paymentFailed);
        Status = PaymentStatus.Failed;
        finish();
        return Task.CompletedTask;
    }

    public Task Handler(PaymentSuccessful paymentSuccessful)
    {
        _logger.Debug("Payment PM heard {@event}", paymentSuccessful);
        Status = PaymentStatus.Successful;
        finish();
        return Task.CompletedTask;
    }


    private bool finish()
    {
        _logger.Debug("Payment PM {id} now finished", Id);
        return Completed = true;
    }

    /// <summary>
    /// Rebuilds from a snapshot without replaying events; fields absent from the momento keep their
    /// defaults, so SubmissionId is Guid.Empty.
    /// </summary>
    public static PaymentProcessManager Restore(PaymentProcessManagerMomento momento)
    {
        var processManager = new PaymentProcessManager();
        processManager.SetMomento(momento);
        return processManager;
    }
}
