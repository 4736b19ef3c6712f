/*
 * Fetches the child folders of one mailbox folder through MicrosoftQueryService, using the
 * external connection id, mailbox and folder from the request. It then converts the response into
 * a MicrosoftFolder array with a static mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Graph;
using PriraTor.WebApps.Integrations.Microsoft;
using PriraTor.WebApps.Integrations.Microsoft.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Graph.Handlers;

public class GetMailboxFolderChildrenRequestHandler : IRequestHandler<GetMailboxFolderChildrenRequest, MicrosoftFolder[]>
{
    /// <summary>
    /// Built once for the type and shared by every instance. ReverseMap adds the opposite
    /// direction, so either MicrosoftFolder or MicrosoftMailboxFolder can be the source.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<MicrosoftFolder, MicrosoftMailboxFolder>().ReverseMap();
        })
        .CreateMapper();

    private readonly MicrosoftQueryService _graphService;

    public GetMailboxFolderChildrenRequestHandler(MicrosoftQueryService graphService)
    {
        _graphService = graphService;
    }

    public async Task<MicrosoftFolder[]> Handle(
        GetMailboxFolderChildrenRequest request,
        CancellationToken cancellationToken)
    {
        var response = await _graphService.GetMailboxFolderChildren(
            request.ExternalConnectionId,
            request.Mailbox,
            request.Folder);

        // Mapping to an array makes AutoMapper convert each element of the response with the
        // folder map.
        return Mapper.Map<MicrosoftFolder[]>(response);
    }
}
