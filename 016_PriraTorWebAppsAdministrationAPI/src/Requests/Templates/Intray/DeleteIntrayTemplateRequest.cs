/*
 * MediatR request carrying the name of an intray template to delete, answered with a bool.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Intray;

public class DeleteIntrayTemplateRequest : IRequest<bool>
{
    public DeleteIntrayTemplateRequest(string name)
    {       
        Name = name;
    }    

    public string Name { get; set; }
}
