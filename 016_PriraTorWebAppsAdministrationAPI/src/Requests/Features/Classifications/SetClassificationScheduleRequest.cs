/*
 * MediatR request with no response value that carries the ClassificationConfigurationModel to be
 * copied into the classification settings.
 */
using PriraTor.WebApps.Administration.API.Models.Features.Classifications;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Classifications
{
    public class SetClassificationScheduleRequest : IRequest
    {
        public ClassificationConfigurationModel Model { get; set; }
        public SetClassificationScheduleRequest(ClassificationConfigurationModel model)
        {
            Model = model;
        }
    }
}
