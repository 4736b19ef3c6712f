/*
 * Creates a form for a page with a freshly generated unique token and an optional contact and
 * campaign, commits it, and returns the form's id.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Util;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class CreateFormCommandHandler : IRequestHandler<CreateFormCommand, Guid>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;
    private readonly TokenGenerator _tokenGenerator;

    public CreateFormCommandHandler(IRepository<Common.Domain.IDomainEvent> repository, TokenGenerator tokenGenerator)
    {
        _repository = repository;
        _tokenGenerator = tokenGenerator;
    }

    public async Task<Guid> Handle(CreateFormCommand request, CancellationToken cancellationToken)
    {
        // Null or whitespace inputs become null, so an email of "  " is passed to Form.Create as
        // no email contact.
        string? emailContact = !request.Email.IsNullOrWhitespace() ? request.Email : null;
        string? userIdContact = !request.UserId.IsNullOrWhitespace() ? request.UserId : null;
        // The token is awaited before the form exists, because Form.Create needs it.
        string token = await generateToken();
        
        var form = Form.Create(request.PageId, token, emailContact,  userIdContact);

        // The campaign is optional: without an id, the form stays unassigned.
        if (request.CampaignId is not null)
        {
            assignToCampaign(form, request.CampaignId.Value);
        }
        
        _repository.Add(form);
        await _repository.UnitOfWork.Commit(cancellationToken);
        
        // The id is returned only after the commit succeeds.
        return form.Id;
    }

    private void assignToCampaign(Form form, Guid campaignId)
    {
        form.AssignToCampaign(campaignId);
    }

    private async Task<string> generateToken()
    {
        return await _tokenGenerator.CreateUniqueToken();
    }
}
