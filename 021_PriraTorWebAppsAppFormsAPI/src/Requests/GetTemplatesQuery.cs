/*
 * Empty MediatR request carrying no data, answered with an array of PageTemplatesModel.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests;


public class GetTemplatesQuery : IRequest<PageTemplatesModel[]>
{
    
}
