// Written for the build: the request DashboardController.Index sends for the dashboard page's model, and its
// handler. The page is the dashboard page of that id (a page of another type or none is not found); its fields
// are mapped as the other apps map theirs (IMetadataToFieldMapper). The data panels load separately
// (LoadDataPanelsRequest).
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard;

public class DashboardPageRequest : IRequest<DPDPageModel>
{
    public DashboardPageRequest(string pageId)
    {
        PageId = pageId;
    }

    public string PageId { get; }
}

public class DashboardPageRequestHandler : IRequestHandler<DashboardPageRequest, DPDPageModel>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IMetadataToFieldMapper _mapper;

    public DashboardPageRequestHandler(IPageManagementService pageManagement, IMetadataToFieldMapper mapper)
    {
        _pageManagement = pageManagement;
        _mapper = mapper;
    }

    public Task<DPDPageModel> Handle(DashboardPageRequest request, CancellationToken cancellationToken)
    {
        var page = _pageManagement.GetPages().OfType<IDashboardPage>().FirstOrDefault(p => p.Id == request.PageId)
                   ?? throw new HttpResponseException(System.Net.HttpStatusCode.NotFound, "Could not find the requested page");

        var fields = _mapper.Translate(page.Fields ?? new()).ToList();
        return Task.FromResult(new DPDPageModel
        {
            Id = page.Id,
            Name = page.Name,
            UrlName = (page as Administration.Infrastructure.Models.Pages.AppPage)?.UrlName ?? page.Id,
            ColumnCount = page.ColumnCount,
            Fields = fields,
            VueFields = fields.Where(f => f.Vue != null).Select(f => f.Vue).ToList()
        });
    }
}
