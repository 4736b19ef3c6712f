/*
 * Builds one text log for a processor run. Handle loads the processor with its item, queue, file,
 * stages and jobs, and returns null when none matches. It then checks view permission on the
 * item's queue. Jobs are grouped by stage and the groups are ordered by their latest finish time.
 * For each stage, the log of its latest job is read from the job log repository and appended to a
 * single stream under a numbered heading. That stream is returned with the processor id.
 */
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using System.Threading.Tasks;
    using PriraTor.WebApps.Authorization.PermissionService;
    using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
    using MediatR;
    using Microsoft.EntityFrameworkCore;
    using PriraTor.WebApps.Indexing.ReadModel;

    public class ViewProcessorLogRequestHandler : IRequestHandler<ViewProcessorLogRequest, GetProcessorJobLogResponse>
    {
        private readonly IndexingReadContext _readModel;
        private readonly IPermissionsService _permissions;
        private readonly IPrincipal _user;
        private readonly IJobLogRepository _logs;

        public ViewProcessorLogRequestHandler(IndexingReadContext readModel, IPermissionsService permissions, IPrincipal user, IJobLogRepository logs)
        {
            _readModel = readModel;
            _permissions = permissions;
            _user = user;
            _logs = logs;
        }

        public async Task<GetProcessorJobLogResponse> Handle(ViewProcessorLogRequest request, CancellationToken cancellationToken)
        {
            var query = _readModel
                .ProcessorsV2
                .AsNoTracking()
                .Include(p => p.Item)
                    .ThenInclude(i => i.Queue)
                .Include(dto => dto.Item)
                    .ThenInclude(dto => dto.File)
                .Include(dto => dto.Stages)
                .ThenInclude(dto => dto.Jobs)
                .Where(dto => dto.Id == request.ProcessorId)
                .OrderByDescending(dto => dto.Finished);

            var processor = await query.FirstOrDefaultAsync<ProcessorV2Dto>();
            // A missing processor yields a null response rather than an exception.
            if (processor == null)
            {
                return null;
            }
            await guard(processor.Item.QueueId);

            // This counts the distinct stage ids across all jobs, which equals the number of
            // groups built below, so Take keeps every stage group. For example, jobs in stages A,
            // A, B give 2.
            var jobCount = processor.Stages.SelectMany(y => y.Jobs).Select(y => y.StageId).Distinct().Count();

            // Jobs are sorted newest first before grouping, so each group's first element is its
            // latest job. The final OrderBy uses that job to list stages from earliest to latest
            // finish.
            var jobsGroupedByStage = processor.Stages
                .SelectMany(y => y.Jobs)
                .OrderByDescending(y => y.Finished)
                .GroupBy(y => y.StageId)
                .Take(jobCount)
                .OrderBy(y => y.FirstOrDefault().Finished)
                .ToList();

            var ms = new MemoryStream();
            var stageCount = 1;
            using (var sw = new StreamWriter(ms))
            {
                foreach (var dgm in jobsGroupedByStage)
                {
                    // Only the most recently finished job of each stage contributes a log. Earlier
                    // jobs in the same stage are left out.
                    var jobId = dgm.OrderByDescending(y => y.Finished)
                        .Select(y => y.Id)
                        .FirstOrDefault();
                    using (var logStream = new MemoryStream())
                    {
                        await _logs.GetLog(jobId, logStream);
                        // GetLog writes into the stream, so the position is reset to the start
                        // before reading.
                        logStream.Position = 0;
                        var r = new StreamReader(logStream);
                        // Stages are numbered in output order from 1, not by stage id. For
                        // example, the second group gets "### Stage 2 ###".
                        sw.Write("### Stage ");
                        sw.Write(stageCount);
                        sw.WriteLine(" ###");
                        sw.Write(await r.ReadToEndAsync());
                        stageCount++;
                    }
                }

                return new GetProcessorJobLogResponse(ms, request.ProcessorId);
            }
        }

        private async Task guard(Guid queueId)
        {
            // Lacking view permission raises InvalidOperationException rather than an HTTP status
            // response.
            if (!_permissions.Authorize(_user, IndexingResource.ForQueue(queueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                throw new InvalidOperationException("Unable to access item");
            }
        }
    }
}
