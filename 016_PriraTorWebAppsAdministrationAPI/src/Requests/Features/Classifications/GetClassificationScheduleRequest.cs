/*
 * Parameterless MediatR request whose handler answers with the classification configuration as a
 * ClassificationConfigurationModel.
 */
using PriraTor.WebApps.Administration.API.Models.Features.Classifications;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Classifications
{
    public class GetClassificationScheduleRequest : IRequest<ClassificationConfigurationModel>
    {
        public GetClassificationScheduleRequest()
        {

        }
    }
}
