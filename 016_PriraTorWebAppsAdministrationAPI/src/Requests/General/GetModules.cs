/*
 * Empty MediatR query that carries no data and is answered with a list of Module objects.
 */
using PriraTor.WebApps.Administration.API.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General;

public class GetModules : IRequest<List<Module>>
{
}
