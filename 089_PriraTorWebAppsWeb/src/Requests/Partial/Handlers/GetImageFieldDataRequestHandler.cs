/*
 * Serves stored image field content. The handler looks up the image details by id and throws a 404
 * HttpResponseException when none are found. Otherwise it copies the image bytes from the
 * repository into an in-memory stream and returns it with the stored MIME type.
 */
using MediatR;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.Web.Requests.Partial.Handlers
{
    public class GetImageFieldDataRequestHandler : IRequestHandler<GetImageFieldDataRequest, GetImageFieldDataResponse>
    {
        private readonly IImageFieldRepository _imageFieldRepository;

        public GetImageFieldDataRequestHandler(IImageFieldRepository imageFieldRepository)
        {
            _imageFieldRepository = imageFieldRepository;
        }

        public async Task<GetImageFieldDataResponse> Handle(
            GetImageFieldDataRequest request,
            CancellationToken cancellationToken)
        {
            var image = await _imageFieldRepository.GetDetails(request.Id);
            if (image == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, "Image not found");
            }

            var stream = new MemoryStream();
            await _imageFieldRepository.Read(image.Id, stream);
            // Rewinding makes the consumer read from the first byte, whatever position Read left.
            // The stream is handed to the response without being disposed here.
            stream.Position = 0;

            return new GetImageFieldDataResponse
            {
                ContentType = image.Mime,
                Data = stream
            };
        }
    }
}
