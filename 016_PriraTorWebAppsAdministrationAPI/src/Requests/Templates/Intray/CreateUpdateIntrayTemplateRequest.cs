/*
 * A MediatR request that carries one template model to a handler, which replies with a bool. The
 * constructor only stores the model.
 */
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Intray
{
    public class CreateUpdateIntrayTemplateRequest : IRequest<bool>
    {
        public TemplateModel Model { get; set; }

        public CreateUpdateIntrayTemplateRequest(TemplateModel model)
        {
            Model = model;
        }
    }
}
