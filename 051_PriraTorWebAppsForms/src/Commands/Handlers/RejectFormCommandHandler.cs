/*
 * Loads the Form aggregate by the command's form id and records a rejection through Reject with
 * the command's user id and comment. It then commits the unit of work, after first logging the
 * form id at debug level.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class RejectFormCommandHandler : IRequestHandler<RejectFormCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<RejectFormCommandHandler>();
    
    public RejectFormCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(RejectFormCommand request, CancellationToken cancellationToken)
    {
        _logger.Debug("Rejecting form {formId}", request.FormId);

        Form form = _repository.Get<Form>(request.FormId); 
        // An unknown form id throws InvalidOperationException before Reject runs, leaving nothing
        // to commit.
        if (form == null)
        {
            throw new InvalidOperationException("Form does not exist");
        }
        
        form.Reject(request.UserId, request.Comment);

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
