/*
 * Creates a campaign for a page, optionally with an expiry, commits it, logs the outcome and
 * returns the new campaign's id to the caller.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class CreateCampaignCommandHandler : IRequestHandler<CreateCampaignCommand, Guid>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<CreateCampaignCommandHandler>();

    public CreateCampaignCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }
    
    public async Task<Guid> Handle(CreateCampaignCommand request, CancellationToken cancellationToken)
    {
        // The @ operator asks Serilog to destructure the whole request into structured properties
        // at Verbose level.
        _logger.Verbose("Request: {@request}", request);
        _logger.Debug("Creating a new Campaign entity");
        
        var campaign = Campaign.Create(request.Name, request.PageId);

        // The expiry is nullable: with no value, the campaign is created without calling Expires.
        if (request.Expiry is not null)
        {
            campaign.Expires(request.Expiry.Value);
        }
        
        _repository.Add(campaign);

        try
        {
            await _repository.UnitOfWork.Commit(cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to update repository");
            throw;
        }
        
        _logger.Debug("Created new campaign with id {id}", campaign.Id);
        return campaign.Id;
    }
}
