/*
 * Returns a file node's id and name for one observee on a monitoring page, as a MediatR request
 * and handler. Handle first runs guard, which checks that the user may view the page and that the
 * observee allows file downloads. It then looks up the observee again, asks the resolver picked
 * for that observee for the node, and maps the result to FileNodeInformation. Each failed check
 * throws InvalidOperationException, so no node is fetched unless every check passes.
 */
using PriraTor.WebApps.App.Monitoring.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Monitoring.Query;
using MediatR;
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Monitoring.API.Requests
{
    public static class GetFileInformation
    {
        public class Request: IRequest<FileNodeInformation>
        {
            public string PageId { get; }

            public string ObserveeId { get; }

            public string FileId { get; }

            public IPrincipal User { get; }


            public Request(
                string pageId, 
                string observeeId, 
                string fileId,
                IPrincipal user)
            {
                PageId = pageId;
                ObserveeId = observeeId;
                FileId = fileId;
                User = user;
            }
        }

        public class Handler: IRequestHandler<Request, FileNodeInformation>
        {
            private readonly IObserveeQueryResolver _resolver;
            private readonly IPermissionsService _permissions;
            private readonly IPageManagementService _pageManagement;

            public Handler(
                IObserveeQueryResolver resolver,
                IPermissionsService permissions,
                IPageManagementService pageManagement)
            {
                _resolver = resolver;
                _permissions = permissions;
                _pageManagement = pageManagement;
            }

            public async Task<FileNodeInformation> Handle(
                Request request, 
                CancellationToken cancellationToken)
            {
                // Must come first, because nothing below checks permission or the download flag;
                // the observee lookup it does is repeated on the next line.
                await guard(request);

                var observee = getObservee(request);

                var summary = await _resolver.For(observee)
                    .GetNode(observee, request.FileId, cancellationToken);

                return new FileNodeInformation
                {
                    Id = summary.Id,
                    Name = summary.Name,
                    ObserveeId = observee.Id.ToString("D")
                };
            }

            private IObservee getObservee(Request request)
            {
                // Only pages that implement IMonitoringPage are searched, and the string PageId
                // must match exactly; other page types with the same id are skipped.
                var page = _pageManagement.GetPages()
                    .OfType<IMonitoringPage>()
                    .FirstOrDefault(p => p.Id == request.PageId);

                if (page is null)
                {
                    throw new InvalidOperationException();
                }

                // The id is parsed before the search, so the match below compares Guid values and
                // not the text as sent.
                if (!Guid.TryParse(request.ObserveeId, out var observeeId))
                {
                    throw new InvalidOperationException("Observee Id is invalid");
                }
                
                return page.Observees.FirstOrDefault(o => o.Id == observeeId) 
                    ?? throw new InvalidOperationException("Observee could not be found");
            }

            private async Task guard(Request request)
            {
                // This runs before getObservee, so an unknown page or bad observee id is reported
                // only to users who already hold view rights.
                if (!_permissions.Authorize(
                    request.User,
                    MonitoringResource.ForPage(request.PageId),
                    "http://webapps.prirator.com/authorization/operations/monitoring/page#view"))
                {
                    throw new InvalidOperationException();
                }

                var observee = getObservee(request);

                // Viewing the page is not enough on its own; the observee must also allow file
                // downloads.
                if (!observee.AllowDownloadingFiles)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
