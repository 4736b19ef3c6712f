/*
 * Sets a form's contact from a command, preferring an internal user id over an email, and always
 * commits afterwards, even when the contact is left unchanged.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Util;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class AssignFormContactCommandHandler : IRequestHandler<AssignFormContactCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public AssignFormContactCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(AssignFormContactCommand request, CancellationToken cancellationToken)
    {
        var form = _repository.Get<Form>(request.FormId);
        // The form is only touched when it has no contact or either field differs from the
        // request.
        if (shouldUpdate(request, form))
        {
            update(request, form);
        }

        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private void update(AssignFormContactCommand request, Form form)
    {
        // A user id takes precedence: with UserId "u1" and an email both set, an InternalUser "u1"
        // is stored and the email is ignored.
        if (!request.UserId.IsNullOrWhitespace())
        {
            form.UseContact(new InternalUser(request.UserId));
            return;
        }

        // When both values are null or whitespace, the contact stays as it was.
        if (!request.Email.IsNullOrWhitespace())
        {
            form.UseContact(new ExternalUser(request.Email!));
        }
    }

    private static bool shouldUpdate(AssignFormContactCommand request, Form form)
    {
        // For example, an existing contact with email "x" and a null user id, given a request with
        // email "x" and a null user id, yields false.
        return form.Contact is null || form.Contact.Email != request.Email || form.Contact.UserId != request.UserId;
    }
}
