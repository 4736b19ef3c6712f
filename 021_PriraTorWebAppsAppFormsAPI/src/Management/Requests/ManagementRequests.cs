using System;
using System.Security.Principal;
using MediatR;
using PriraTor.WebApps.App.Forms.API.Management.Models;

namespace PriraTor.WebApps.App.Forms.API.Management.Requests
{
    // Missing from the shipped part: the requests FormsManagementController sends, written from its calls.

    /// <summary>
    /// Counts of a page's forms by state, with its open campaigns.
    /// </summary>
    public class GetSummaryRequest : IRequest<GetSummaryResponse>
    {
        public GetSummaryRequest(string pageId, IPrincipal user)
        {
            PageId = pageId;
            User = user;
        }

        public string PageId { get; }

        public IPrincipal User { get; }
    }

    /// <summary>
    /// Creates a form on a page with the given metadata, optionally in a campaign and for a contact.
    /// </summary>
    public class CreateFormRequest : IRequest<CreateFormResponse>
    {
        public CreateFormRequest(string pageId, CreateSessionPayload payload)
        {
            PageId = pageId;
            Payload = payload;
        }

        public string PageId { get; }

        public CreateSessionPayload Payload { get; }
    }

    /// <summary>
    /// Sets the contact of a form.
    /// </summary>
    public class UpdateFormContactRequest : IRequest
    {
        public UpdateFormContactRequest(Guid formId, Contact contact)
        {
            FormId = formId;
            Contact = contact;
        }

        public Guid FormId { get; }

        public Contact Contact { get; }
    }

    /// <summary>
    /// Creates a campaign on a page; answers its id.
    /// </summary>
    public class CreateCampaignRequest : IRequest<Guid>
    {
        public CreateCampaignRequest(string pageId, CreateCampaignRequestPayload payload)
        {
            PageId = pageId;
            Payload = payload;
        }

        public string PageId { get; }

        public CreateCampaignRequestPayload Payload { get; }
    }

    /// <summary>
    /// Forms created and approved on a page per period.
    /// </summary>
    public class GetFormsManagementUsageStatisticsRequest : IRequest<FormsManagementUsageStatisticsResult>
    {
        public GetFormsManagementUsageStatisticsRequest(FormsManagementUsageStatisticType graphType, string pageId)
        {
            GraphType = graphType;
            PageId = pageId;
        }

        public FormsManagementUsageStatisticType GraphType { get; }

        public string PageId { get; }
    }

    /// <summary>
    /// Whether the usage statistics can be read (their queries are written for SQL Server).
    /// </summary>
    public class CanUseFormsManagementUsageRequest : IRequest<bool>
    {
    }
}
