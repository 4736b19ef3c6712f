/*
 * Fetches a single mailbox folder through MicrosoftQueryService, using the external connection id,
 * mailbox and folder from the request. It then converts the response into one MicrosoftFolder with
 * a static mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Graph;
using PriraTor.WebApps.Integrations.Microsoft;
using PriraTor.WebApps.Integrations.Microsoft.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Graph.Handlers;

public class GetMailboxFolderRequestHandler : IRequestHandler<GetMailboxFolderRequest, MicrosoftFolder>
{
    /// <summary>
    /// Built once for the type and shared by every instance. ReverseMap lets either MicrosoftFolder
    /// or MicrosoftMailboxFolder be the source.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<MicrosoftFolder, MicrosoftMailboxFolder>().ReverseMap();
        })
        .CreateMapper();

    private readonly MicrosoftQueryService _graphService;

    public GetMailboxFolderRequestHandler(MicrosoftQueryService graphService)
    {
        _graphService = graphService;
    }

    public async Task<MicrosoftFolder> Handle(GetMailboxFolderRequest request, CancellationToken cancellationToken)
    {
        var response = await _graphService.GetMailboxFolder(
            request.ExternalConnectionId,
            request.Mailbox,
            request.Folder);

        // The response is mapped as a single object, not as a collection.
        return Mapper.Map<MicrosoftFolder>(response);
    }
}
