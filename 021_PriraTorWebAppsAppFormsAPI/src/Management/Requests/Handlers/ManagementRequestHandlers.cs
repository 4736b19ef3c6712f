/*
 * Answers the forms management requests. Each handler first checks the caller's permission on the
 * form page, and a failed check ends the request with a Forbidden HTTP response. The summary and
 * campaign handlers only send queries or commands through the mediator. Form creation chains
 * commands, the form storage repository and the read context, and it commits storage before it
 * polls the read model for the new form's token. The usage statistics handler runs SQL text over
 * the EF context's own connection, and a separate handler reports whether that provider is SQL
 * Server.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers
{
    using CampaignSummary = PriraTor.WebApps.App.Forms.API.Management.Models.CampaignSummary;
    using CampaignStatus = PriraTor.WebApps.App.Forms.API.Management.Models.CampaignStatus;

    // Missing from the shipped part: the handlers of FormsManagementController's requests, written
    // from the requests, the commands and queries of 023/051 and the shipped handlers beside them.

    public class GetSummaryRequestHandler(IMediator mediator, IPermissionsService authz)
        : IRequestHandler<GetSummaryRequest, GetSummaryResponse>
    {
        public async Task<GetSummaryResponse> Handle(GetSummaryRequest request, CancellationToken cancellationToken)
        {
            if (!authz.Authorize(request.User, FormsResource.ForPage(request.PageId), FormsOperations.Page.Overview))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            // The permission check uses the user carried on the request, not an injected
            // principal. The two queries run one after the other, and the second starts only when
            // the first completes.
            var summary = await mediator.Send(new FormPageSummaryQuery(request.PageId), cancellationToken);
            var campaigns = await mediator.Send(new CampaignsForPageQuery(request.PageId), cancellationToken);

            // Campaign status is cast by its numeric value from the query's enum to the API
            // model's, so the two enums must keep matching underlying values. A page with no
            // campaigns gives an empty array.
            return new GetSummaryResponse
            {
                Active = summary.Active,
                Pending = summary.Pending,
                Approved = summary.Approved,
                Campaigns = campaigns.Campaigns.Select(c => new CampaignSummary
                {
                    Id = c.Id,
                    Name = c.Name,
                    Status = (CampaignStatus)c.Status,
                    Pending = c.Pending,
                    Active = c.Active,
                    Expiry = c.Expiry,
                    Approved = c.Approved
                }).ToArray()
            };
        }
    }

    /// <summary>
    /// Form creation runs in a fixed order: the create command and optional campaign assignment,
    /// then the storage record with its metadata and commit, then a wait until the read model holds
    /// the form's token.
    /// </summary>
    public class CreateFormRequestHandler(
        IMediator mediator,
        IFormStorageRepository formStorage,
        IPermissionsService authz,
        IPrincipal user,
        FormsReadContext readContext) : IRequestHandler<CreateFormRequest, CreateFormResponse>
    {
        /// <summary>
        /// The mapper is built once from MetadataProfile and shared by every request, so the
        /// mapping configuration is not rebuilt on each form creation.
        /// </summary>
        private static readonly IMapper MetadataMapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile(new MetadataProfile());
        }).CreateMapper();

        public async Task<CreateFormResponse> Handle(CreateFormRequest request, CancellationToken cancellationToken)
        {
            if (!authz.Authorize(user, FormsResource.ForPage(request.PageId), FormsOperations.Page.Manage))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            var payload = request.Payload;
            // The command returns the new form's id, and every later step keys on it. The
            // notification address travels on the command as Email.
            var formId = await mediator.Send(new CreateFormCommand(request.PageId, payload.CampaignId)
            {
                Email = payload.NotificationAddress
            }, cancellationToken);

            // Assignment is a separate command and runs only when the payload carries a campaign
            // id.
            if (payload.CampaignId.HasValue)
            {
                await mediator.Send(new AssignFormToCampaignCommand(formId, payload.CampaignId.Value), cancellationToken);
            }

            var form = await formStorage.CreateForm(formId, request.PageId, cancellationToken);
            // Metadata is always reset to an empty collection, so a payload without entries stores
            // a form with no metadata.
            form.Metadata = new MetadataCollection();
            // The property pattern is false for both a null array and a zero-length one, so
            // neither reaches the mapper.
            if (payload.Metadata is { Length: > 0 })
            {
                form.Metadata.Merge(MetadataMapper.Map<IMetadataCollection>(payload.Metadata));
            }

            await formStorage.UpdateForm(form, cancellationToken);
            // Storage changes are committed before the read model is polled, so the wait below
            // starts only once the form is saved.
            await formStorage.Commit();

            // The form reaches the read model when the bus projects it: wait for it, as the dispatcher does.
            var token = await PollyHelpers.PollWithTimeout(
                query: ct => readContext.Forms.AsNoTracking()
                    .Where(f => f.Id == formId)
                    .Select(f => f.Token)
                    .FirstOrDefaultAsync(ct),
                test: t => t == null,
                timeout: TimeSpan.FromSeconds(30),
                wait: i => TimeSpan.FromMilliseconds(i * 100),
                cancellationToken: cancellationToken);

            // The token comes from the poll above. It repeats the query while it reads null, waits
            // the attempt index times 100 ms between tries, and has a 30-second limit.
            return new CreateFormResponse
            {
                PageId = request.PageId,
                CampaignId = payload.CampaignId,
                SavedId = formId,
                Token = token
            };
        }
    }

    public class UpdateFormContactRequestHandler(IMediator mediator, IPermissionsService authz, IPrincipal user, FormsReadContext readContext)
        : IRequestHandler<UpdateFormContactRequest>
    {
        public async Task Handle(UpdateFormContactRequest request, CancellationToken cancellationToken)
        {
            // The request names only the form, so its page id is read from the read model first.
            // An unknown form gives NotFound before any permission check, and the Manage check
            // then uses that page.
            var pageId = await readContext.Forms.AsNoTracking()
                .Where(f => f.Id == request.FormId)
                .Select(f => f.PageId)
                .FirstOrDefaultAsync(cancellationToken);
            if (pageId == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            if (!authz.Authorize(user, FormsResource.ForPage(pageId), FormsOperations.Page.Manage))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            // A null or empty UserId builds an external contact from the email. Any other value
            // assigns the internal user by id, and the email is not used.
            var command = string.IsNullOrEmpty(request.Contact.UserId)
                ? AssignFormContactCommand.FromExternal(request.FormId, request.Contact.Email)
                : AssignFormContactCommand.FromInternal(request.FormId, request.Contact.UserId);
            await mediator.Send(command, cancellationToken);
        }
    }

    public class CreateCampaignRequestHandler(IMediator mediator, IPermissionsService authz, IPrincipal user)
        : IRequestHandler<CreateCampaignRequest, Guid>
    {
        public async Task<Guid> Handle(CreateCampaignRequest request, CancellationToken cancellationToken)
        {
            if (!authz.Authorize(user, FormsResource.ForPage(request.PageId), FormsOperations.Page.Manage))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            // The handler returns the id that the create command yields, and Expiry is copied from
            // the payload as given.
            return await mediator.Send(new CreateCampaignCommand(request.PageId, request.Payload.Name)
            {
                Expiry = request.Payload.Expiry
            }, cancellationToken);
        }
    }

    public class CanUseFormsManagementUsageRequestHandler(FormsReadContext readContext)
        : IRequestHandler<CanUseFormsManagementUsageRequest, bool>
    {
        public Task<bool> Handle(CanUseFormsManagementUsageRequest request, CancellationToken cancellationToken)
        {
            // The result is true only for the SQL Server EF provider, matched by its exact name,
            // because the statistics handler runs SQL Server query text directly.
            return Task.FromResult(readContext.Database.ProviderName == "Microsoft.EntityFrameworkCore.SqlServer");
        }
    }

    public class GetFormsManagementUsageStatisticsRequestHandler(FormsReadContext readContext, IPermissionsService authz, IPrincipal user)
        : IRequestHandler<GetFormsManagementUsageStatisticsRequest, FormsManagementUsageStatisticsResult>
    {
        public async Task<FormsManagementUsageStatisticsResult> Handle(GetFormsManagementUsageStatisticsRequest request, CancellationToken cancellationToken)
        {
            if (!authz.Authorize(user, FormsResource.ForPage(request.PageId), FormsOperations.Page.Manage))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            var now = DateTimeOffset.Now;
            // Each graph type picks a query, a start time and a label format. Rolling ranges count
            // back from now. Today, ThisWeek and ThisMonth start at local midnight of the current
            // day, of Sunday this week and of the first of the month, and they reuse the rolling
            // queries. Any other value starts at 1 January of this year with the yearly query.
            // Example: on a Wednesday DayOfWeek is 3, so ThisWeek starts three days back at
            // midnight.
            var (sql, start, format) = request.GraphType switch
            {
                FormsManagementUsageStatisticType.Last24Hours => (FormsManagementSqlServerQueries.Last24Hours, now.AddHours(-24), "HH:mm"),
                FormsManagementUsageStatisticType.LastWeek => (FormsManagementSqlServerQueries.LastWeek, now.AddDays(-7), "dd MMM"),
                FormsManagementUsageStatisticType.LastMonth => (FormsManagementSqlServerQueries.LastMonth, now.AddMonths(-1), "dd MMM"),
                FormsManagementUsageStatisticType.Last3Months => (FormsManagementSqlServerQueries.Last3Months, now.AddMonths(-3), "dd MMM"),
                FormsManagementUsageStatisticType.LastYear => (FormsManagementSqlServerQueries.LastYear, now.AddYears(-1), "MMM yyyy"),
                FormsManagementUsageStatisticType.Today => (FormsManagementSqlServerQueries.Last24Hours, new DateTimeOffset(now.Date, now.Offset), "HH:mm"),
                FormsManagementUsageStatisticType.ThisWeek => (FormsManagementSqlServerQueries.LastWeek, new DateTimeOffset(now.Date.AddDays(-(int)now.DayOfWeek), now.Offset), "dd MMM"),
                FormsManagementUsageStatisticType.ThisMonth => (FormsManagementSqlServerQueries.LastMonth, new DateTimeOffset(now.Year, now.Month, 1, 0, 0, 0, now.Offset), "dd MMM"),
                _ => (FormsManagementSqlServerQueries.LastYear, new DateTimeOffset(now.Year, 1, 1, 0, 0, 0, now.Offset), "MMM yyyy")
            };

            var connection = readContext.Database.GetDbConnection();
            // Opening the connection through the context keeps EF from closing it between steps.
            // The finally block closes it even when the query or the reading fails.
            await readContext.Database.OpenConnectionAsync(cancellationToken);
            try
            {
                await using var command = connection.CreateCommand();
                command.CommandText = sql;
                addParameter(command, "@PageId", request.PageId);
                // Start and end are sent as local clock times without their offset, and the offset
                // is passed separately as text.
                addParameter(command, "@StartDateTime", start.DateTime);
                addParameter(command, "@EndDateTime", now.DateTime);
                // TimeSpan formatting drops the sign, so the sign is added by hand. An offset of
                // -05:30 becomes -05:30 and one of +02:00 becomes +02:00.
                addParameter(command, "@TimeOffset", (now.Offset < TimeSpan.Zero ? "-" : "+") + now.Offset.ToString(@"hh\:mm"));

                var result = new FormsManagementUsageStatisticsResult();
                await using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken))
                {
                    // Each row must hold DateData, FormsCreated and FormsApproved columns.
                    // Convert.ToInt32 accepts any numeric column type, and the label uses the
                    // format picked above, such as HH:mm for the 24-hour graph.
                    var date = reader.GetDateTime(reader.GetOrdinal("DateData"));
                    result.Results.Add(new FormsManagementStatisticsResult
                    {
                        DateData = date,
                        DateDisplay = date.ToString(format),
                        FormsCreated = Convert.ToInt32(reader["FormsCreated"]),
                        FormsApproved = Convert.ToInt32(reader["FormsApproved"])
                    });
                }

                return result;
            }
            finally
            {
                // The command and reader are disposed when the try block ends, before this close
                // runs.
                await readContext.Database.CloseConnectionAsync();
            }
        }

        /// <summary>
        /// Parameters are created through the command so the code stays provider-neutral, and the
        /// provider infers the database type from the value.
        /// </summary>
        private static void addParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}
