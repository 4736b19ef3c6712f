/*
 * Empty MediatR query that carries no data and whose response type is GeneralAdminSettings.
 */
using PriraTor.WebApps.Administration.API.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General;

public class GetGeneralSettingsRequest : IRequest<GeneralAdminSettings>
{
}
