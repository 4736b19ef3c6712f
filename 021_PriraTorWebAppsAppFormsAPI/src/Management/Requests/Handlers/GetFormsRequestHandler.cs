/*
 * Returns the forms of a page after checking that the caller may create forms there. Handle maps
 * the request to a FormsQuery sent through MediatR, collects the distinct campaign ids of the
 * returned forms and fetches those campaigns, then maps both results into the response with one
 * shared AutoMapper instance. It then edits the mapped objects in place: each form output is named
 * from the page's cached output settings, and missing contact emails are filled from profile
 * summaries unless the authentication service reports readable user ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Seedwork.API.Requests;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers
{
    using CampaignSummary = PriraTor.WebApps.App.Forms.API.Management.Models.CampaignSummary;
    public class GetFormsRequestHandler : ApiRequestHandler<GetFormsRequest, GetFormsResponse>
    {

        /// <summary>
        /// Built once and shared by every handler instance; FormProfile supplies all the request,
        /// result and campaign mappings used below.
        /// </summary>
        private static readonly IMapper _mapper = createMapper();

        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly IMediator _mediator;
        private readonly SettingsManager _settingsManager;
        private readonly IProfileService _profileService;
        private readonly IAuthenticationService _authenticationService;

        private static IMapper createMapper()
        {
            return new MapperConfiguration(expression =>
            {
                expression.AddProfile<FormProfile>();
            }).CreateMapper();
        }

        public GetFormsRequestHandler(IPermissionsService authz, IPrincipal user, IMediator mediator, SettingsManager settingsManager, IProfileService profileService, IAuthenticationService authenticationService)
        {
            _authz = authz;
            _user = user;
            _mediator = mediator;
            _settingsManager = settingsManager;
            _profileService = profileService;
            _authenticationService = authenticationService;
        }

        public override async Task<GetFormsResponse> Handle(GetFormsRequest request, CancellationToken cancellationToken)
        {
            guard(request.PageId);
            var formsQueryResponse = await getForms(request, cancellationToken);
            // Forms without a campaign are skipped and repeated ids collapse, so campaign ids [A,
            // null, A, B] query campaigns A and B once each.
            var campaigns = await getCampaigns(formsQueryResponse.Forms.Select(f => f.CampaignId).Where(guid => guid.HasValue).Distinct().Select(guid => guid.Value), cancellationToken);
            var response = _mapper.Map<GetFormsResponse>(formsQueryResponse);
            response.Campaigns = _mapper.Map<CampaignSummary[]>(campaigns);
            // Both steps mutate the already mapped response, so they must run after the mapping.
            populateFormOutputName(response, request.PageId);
            await populateEmails(response);
            return response;
        }

        private async Task populateEmails(GetFormsResponse response)
        {
            // When this flag is set, no profile lookup happens and contact emails stay as mapped.
            if (_authenticationService.HasReadableUserIds)
            {
                return;
            }

            var contacts = response.Forms.Select(y => y.Contact);
            var users = contacts.Select(y => y.UserId).Distinct().ToArray();
            // Grouping by user id lets one profile summary apply to every contact of that user.
            var contactGroups = contacts.GroupBy(y => y.UserId);
            var profiles = await _profileService.GetSummary(users);
            foreach (var user in contactGroups)
            {
                var p = profiles.FirstOrDefault(y => y.IdentityId == user.Key);
                if (p is not null)
                {
                    foreach (var Contact in user)
                    {
                        // An email that is already present is kept; only null emails take the
                        // profile value.
                        Contact.Email ??= p.Email;
                    }
                }
            }
        }

        private void populateFormOutputName(GetFormsResponse response, string pageId)
        {
            // A page matching the id must be a DFAPage for the cast; with no match appPage is null
            // and every output is named Unknown.
            var appPage = _settingsManager.Cached.AppPages.Where(p => p.Id == pageId).Cast<DFAPage>().FirstOrDefault();
            foreach (var output in response.Forms.SelectMany(f => f.Outputs).GroupBy(fo => fo.OutputId))
            {
                var outputConfiguration = appPage?.OutputSettings?.Outputs?.FirstOrDefault(o => o.Id == output.Key);
                // Destination name wins, then type id: a configured output with an empty
                // DestinationName and TypeId T is named T.
                var value = "Unknown";
                if (!string.IsNullOrEmpty(outputConfiguration?.DestinationName))
                {
                    value = outputConfiguration.DestinationName;
                }
                else if (outputConfiguration is not null)
                {
                    value = outputConfiguration.TypeId;
                }
                foreach (var outputName in output)
                {
                    outputName.Name = value;
                }
            }
        }


        private async Task<ICampaignSummary[]> getCampaigns(IEnumerable<Guid> distinct, CancellationToken cancellationToken)
        {
            return await _mediator.Send(new CampaignsByIdQuery(distinct), cancellationToken);
        }

        private async Task<FormsQueryResult> getForms(GetFormsRequest request, CancellationToken cancellationToken)
        {
            return (await _mediator.Send(_mapper.Map<FormsQuery>(request), cancellationToken));
        }

        private void guard(string pageId)
        {
            // Authorization is scoped to this page and the create operation; on success the
            // handler continues, otherwise Forbidden is called.
            if (_authz.Authorize(_user, FormsResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
            {
                return;
            }
            Forbidden();
        }
    }
}
