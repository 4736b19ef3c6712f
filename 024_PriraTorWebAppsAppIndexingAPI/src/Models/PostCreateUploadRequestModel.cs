/*
 * MediatR request to create an uploaded item, answered with its ItemDetail; Target starts as an
 * empty UploadTarget, so it is not null by default.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using MediatR;
using Newtonsoft.Json;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class PostCreateUploadRequestModel : IRequest<ItemDetail>
    {
        public UploadTarget Target { get; set; } = new UploadTarget();
        public string Filename { get; set; }
        public MetadataItemModel[] Metadata { get; set; }
        public ItemNote[] Notes { get; set; }
    }
}
