/*
 * Lists the folders of a mailbox through MicrosoftQueryService, using only the external connection
 * id and mailbox from the request. It then converts the response into a MicrosoftFolder array with
 * a static mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Graph;
using PriraTor.WebApps.Integrations.Microsoft;
using PriraTor.WebApps.Integrations.Microsoft.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Graph.Handlers;

public class GetMailboxFoldersRequestHandler : IRequestHandler<GetMailboxFoldersRequest, MicrosoftFolder[]>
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

    public GetMailboxFoldersRequestHandler(MicrosoftQueryService graphService)
    {
        _graphService = graphService;
    }

    public async Task<MicrosoftFolder[]> Handle(GetMailboxFoldersRequest request, CancellationToken cancellationToken)
    {
        // Unlike the single-folder and child-folder handlers, this one passes no folder.
        var response = await _graphService.GetMailboxFolders(
            request.ExternalConnectionId,
            request.Mailbox);

        return Mapper.Map<MicrosoftFolder[]>(response);
    }
}
