/*
 * Returns one page of forms for administration, filtered and sorted, enriched with campaign, page,
 * output and contact details. Handle first runs getForms, which builds an EF query over the read
 * context, counts the matches and maps one page of rows into management models through a static
 * AutoMapper instance. It then changes those mapped objects in place: it fetches campaign
 * summaries through the mediator, sets page and output names from the cached settings, and fills
 * missing emails from the profile service. These steps need the mapped forms, so they must run
 * after getForms.
 */
using AutoMapper;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Management.Forms;
using PriraTor.WebApps.Administration.API.Requests.Management.Forms;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms.Handlers
{
    public class GetFormsRequestHandler : IRequestHandler<GetFormsRequest, GetFormManagementResponse>
    {
        private readonly IMediator _mediator;
        private readonly SettingsManager _settingsManager;
        private readonly FormsReadContext _readContext;
        private readonly IProfileService _profileService;
        private readonly IAuthenticationService _authenticationService;

        /// <summary>
        /// Built once and shared by every handler instance, because the map configuration never
        /// changes.
        /// </summary>
        private static readonly IMapper _mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(expression =>
            {
                // The form's flat Email and UserId become a new contact object; other members map
                // by matching names.
                expression.CreateMap<FormDto, ManagementForm>()
                    .ForMember(model => model.Contact, cfg => cfg.MapFrom(dto => new ManagementFormContact { Email = dto.Email, UserId = dto.UserId }))
                    .ForMember(model => model.Rejection, cfg => cfg.MapFrom(dto => dto.Rejection));

                expression.CreateMap<RejectionDto, ManagementFormRejection>();

                expression.CreateMap<FormOutputDto, ManagementFormOutput>();
                expression.CreateMap<FormOutputStatus, ManagementFormOutputStatus>();

                expression.CreateMap<ICampaignSummary, ManagementCampaignSummary>();
                expression.CreateMap<CampaignStatus, ManagementCampaignStatus>();
            });

            return configuration.CreateMapper();
        }

        public GetFormsRequestHandler(IMediator mediator, SettingsManager settingsManager, FormsReadContext readContext, IProfileService profileService, IAuthenticationService authenticationService)
        {
            _mediator = mediator;
            _settingsManager = settingsManager;
            _readContext = readContext;
            _profileService = profileService;
            _authenticationService = authenticationService;
        }

        public async Task<GetFormManagementResponse> Handle(GetFormsRequest request, CancellationToken cancellationToken)
        {
            var formsQueryResponse = await getForms(request, cancellationToken);

            // Only campaigns of forms on the current page are fetched, with null ids dropped and
            // duplicates removed; campaign ids A, A, null, B produce a query for A and B.
            var c = await getCampaigns(formsQueryResponse.Forms.Select(f => f.CampaignId).Where(guid => guid.HasValue).Distinct().Select(guid => guid.Value), cancellationToken);

            formsQueryResponse.Campaigns = _mapper.Map<ManagementCampaignSummary[]>(c);

            // Grouping by PageId means the cached settings are searched once per page instead of
            // once per form.
            foreach (var i in formsQueryResponse.Forms.GroupBy(y => y.PageId))
            {
                populateFormOutputName(i.ToList(), i.Key);
            }

            await populateEmails(formsQueryResponse);

            return formsQueryResponse;
        }

        private async Task populateEmails(GetFormManagementResponse response)
        {
            // When user ids are readable, no profile lookup happens and contact emails stay as
            // mapped from the form.
            if (_authenticationService.HasReadableUserIds)
            {
                return;
            }

            var contactDetails = response.Forms.Select(y => y.Contact);

            // Null user ids are left out of the profile request; the contacts are grouped by user
            // id so each profile is searched for once per user.
            var userIds = contactDetails.Where(y => y.UserId != null).Select(y => y.UserId).Distinct().ToArray();
            var contactGroups = contactDetails.GroupBy(y => y.UserId);

            var profiles = await _profileService.GetSummary(userIds);

            foreach (var user in contactGroups)
            {
                // A group with no matching profile is left unchanged.
                var profile = profiles.FirstOrDefault(y => y.IdentityId == user.Key);

                if (profile != null)
                {
                    foreach (var details in user)
                    {
                        // An email already stored on the form wins; the profile email only fills a
                        // missing one.
                        details.Email ??= profile.Email;
                    }
                }
            }
        }

        private void populateFormOutputName(List<ManagementForm> forms, string pageId)
        {
            // Only DFA pages match; a missing id or another page type gives a label such as
            // "Unknown (p1)" for page id "p1".
            var page = _settingsManager.Cached.AppPages.FirstOrDefault(page => page.Id == pageId && page.PageType == Infrastructure.Pages.PageType.DFA);

            var pageName = page?.Name ?? $"Unknown ({pageId})";

            foreach (var form in forms)
            {
                form.PageName = pageName;
            }

            // Output names are set only when the page is a DFAPage; otherwise each output's Name
            // stays as mapped.
            if (page is DFAPage dfaPage)
            {
                foreach (var output in forms.SelectMany(f => f.Outputs).GroupBy(fo => fo.OutputId))
                {
                    // Outputs are grouped by OutputId so each output configuration is looked up
                    // once, and all outputs sharing that id get the same name.
                    var config = dfaPage.OutputSettings.Outputs.FirstOrDefault(o => o.Id == output.Key);

                    // The name is the configured output's TypeId, or "Unknown" when the page has
                    // no output with that id.
                    var name = config == null ? "Unknown" : config.TypeId;

                    foreach (var managementFormOutput in output)
                    {
                        managementFormOutput.Name = name;
                    }
                }
            }
        }

        private async Task<ICampaignSummary[]> getCampaigns(IEnumerable<Guid> distinct, CancellationToken cancellationToken)
        {
            var campaignsByIdQuery = new CampaignsByIdQuery(distinct);

            var q = await _mediator.Send(campaignsByIdQuery, cancellationToken);

            return q;
        }

        private async Task<GetFormManagementResponse> getForms(GetFormsRequest request, CancellationToken cancellationToken)
        {
            // Limit defaults to 100 and is clamped to 0–100: 250 becomes 100, -5 becomes 0, null
            // becomes 100. A negative offset becomes 0.
            var limit = Math.Max(Math.Min(request.Filter.Limit ?? 100, 100), 0);
            var offset = Math.Max(request.Filter.Offset ?? 0, 0);

            var formQuery = _readContext.Forms
                .Include(dto => dto.Submission)
                .Include(dto => dto.Rejection)
                .Include(dto => dto.Campaign)
                .Include(dto => dto.Outputs)
                .AsQueryable();

            // Both steps only compose the query, so EF sends one statement with ordering and
            // filters applied together.
            formQuery = sortQuery(request.Filter, formQuery);
            formQuery = filterQuery(request.Filter, formQuery);

            // Total counts every match before paging so the client can page through the results; a
            // second query then fetches only the requested window.
            var total = await formQuery.CountAsync();

            var results = await formQuery.Skip(offset).Take(limit).ToListAsync();

            // Limit and Offset echo the clamped values, not the raw request values.
            var response = new GetFormManagementResponse
            {
                Forms = _mapper.Map<ManagementForm[]>(results),
                Total = total,
                Limit = limit,
                Offset = offset,
            };

            return response;
        }

        private IQueryable<FormDto> sortQuery(GetFormFilter filter, IQueryable<FormDto> query)
        {
            if (string.IsNullOrEmpty(filter.Sort))
            {
                return query.OrderByDescending(y => y.Modified);
            }

            // Leading '-' and '+' are stripped and the column match ignores case, so "-Created"
            // gives column "created", sorted descending.
            var column = filter.Sort?.TrimStart('-', '+')?.ToLower();

            // Only a leading '-' means descending; "+token" or "token" sort ascending.
            var descending = filter.Sort?.FirstOrDefault() == '-';

            switch (column)
            {
                case "token":
                    return descending ? query.OrderByDescending(form => form.Token) : query.OrderBy(form => form.Token);
                case "created":
                    return descending ? query.OrderByDescending(form => form.Created) : query.OrderBy(form => form.Created);
                case "lastupdated":
                    return descending ? query.OrderByDescending(form => form.Modified) : query.OrderBy(form => form.Modified);
                case "status":
                    return descending ? query.OrderByDescending(form => form.Status) : query.OrderBy(form => form.Status);
                case "user":
                    return descending ? query.OrderByDescending(form => form.UserId) : query.OrderBy(form => form.UserId);
                // Any unknown column falls back to newest-modified first, whatever its sign.
                default:
                    return query.OrderByDescending(y => y.Modified);
            }
        }

        private IQueryable<FormDto> filterQuery(GetFormFilter filter, IQueryable<FormDto> query)
        {
            if (filter.PageIds != null && filter.PageIds.Any())
            {
                // The page id list becomes a membership test inside the database query.
                query = query.Where(y => filter.PageIds.Contains(y.PageId));
            }

            if (filter.CampaignId.HasValue)
            {
                query = query.Where(y => y.CampaignId == filter.CampaignId);
            }

            if (!string.IsNullOrEmpty(filter.FilterText))
            {
                // FilterText is matched as a substring against the token and, where present, the
                // email and user id; any one match keeps the form.
                query = query.Where(y => EF.Functions.Like(y.Token, $"%{filter.FilterText}%")
                                      || (!string.IsNullOrEmpty(y.Email) && EF.Functions.Like(y.Email, $"%{filter.FilterText}%"))
                                      || (!string.IsNullOrEmpty(y.UserId) && EF.Functions.Like(y.UserId, $"%{filter.FilterText}%")));
            }

            if (filter.Status != null && filter.Status.Any())
            {
                // Requested statuses are converted to FormStatus values with the same mapper
                // before being matched.
                var statuses = _mapper.Map<FormStatus[]>(filter.Status).ToList();

                query = query.Where(y => statuses.Contains(y.Status));
            }
            else
            {
                // Without a status filter, only submitted, rejected, pending and campaign-filtered
                // forms are listed; forms in any other status are left out.
                query = query.Where(y => y.Status == FormStatus.Submitted
                                      || y.Status == FormStatus.Rejected
                                      || y.Status == FormStatus.Pending
                                      || y.Status == FormStatus.CampaignFiltered);
            }

            return query;
        }
    }
}
