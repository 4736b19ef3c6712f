/*
 * MediatR request for one uploads page by id; its handler returns 404 when no matching upload page
 * exists.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Upload
{
    internal class GetUploadsPage : IRequest<UploadsPage>
    {
        public string Id { get; }

        public GetUploadsPage(string id)
        {
            Id = id;
        }
    }
}
