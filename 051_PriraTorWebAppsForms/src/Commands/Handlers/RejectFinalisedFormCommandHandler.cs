/*
 * Passes the command's user id and comment to RejectFinalisedForm on the Form aggregate loaded by
 * the command's form id, then commits the unit of work.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class RejectFinalisedFormCommandHandler : IRequestHandler<RejectFinalisedFormCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<RejectFinalisedFormCommandHandler>();
    
    public RejectFinalisedFormCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(RejectFinalisedFormCommand request, CancellationToken cancellationToken)
    {
        _logger.Debug("Rejecting finalised form {formId}", request.FormId);

        Form form = _repository.Get<Form>(request.FormId); 
        // A null load throws InvalidOperationException, so nothing is changed or committed for an
        // unknown form id.
        if (form == null)
        {
            throw new InvalidOperationException("Form does not exist");
        }

        form.RejectFinalisedForm(request.UserId, request.Comment);

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
