/*
 * Builds one combined log for a pre-processor. It loads the pre-processor with its item, file,
 * queue, stages and jobs, and checks that the caller may view the item's queue. It then takes the
 * latest-finished job of each stage and writes that job's log under a numbered stage heading into
 * a memory stream returned in the response.
 */
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain.Queries;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using System;
using System.IO;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using System.Security.Principal;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
// The queue's operations under the name this handler gives them (034's IndexingOperations.Queue).
using IndexingQueueOperations = PriraTor.WebApps.Authorization.Contracts.Pages.Indexing.IndexingOperations.Queue;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers
{
    public  class ViewPreProcessorLogRequestHandler(IndexingReadContext readModel, IPermissionsService permissions, IPrincipal user, IPreProcessingRepository jobRepository) : IRequestHandler<ViewPreProcessorLogRequest, GetProcessorJobLogResponse>
    {
        private readonly IndexingReadContext _readModel = readModel;
        private readonly IPermissionsService _permissions = permissions;
        private readonly IPrincipal _user = user;
        private readonly IPreProcessingRepository _jobRepository = jobRepository;

        public async Task<GetProcessorJobLogResponse> Handle(ViewPreProcessorLogRequest request, CancellationToken cancellationToken)
        {
            // If more than one row matched the id, ordering by Finished descending would make
            // FirstOrDefault take the latest-finished one.
            var query = _readModel.PreProcessors.Where(p => p.Id == request.ProcessorId)
                .Include(dto => dto.Item).ThenInclude(dto => dto.File)
                .Include(dto => dto.Item).ThenInclude(dto => dto.Queue)
                .Include(dto => dto.Stages).ThenInclude(dto => dto.Jobs)
                .OrderByDescending(dto => dto.Finished);

            var preprocessor = await query.FirstOrDefaultAsync();

            if (preprocessor == null)
            {
                // A missing pre-processor gives a null response, while a failed permission check
                // throws.
                return null;
            }

            // Depends on Item being loaded by the Include above, since its QueueId names the queue
            // checked.
            await guard(preprocessor.Item.QueueId);

            // Number of stages that started
            var stageCount = preprocessor.Stages
                .SelectMany(y => y.Jobs)
                .Select(y => y.StageId).Distinct().Count();

            // Find all Ids of the jobs of the result of the job 
            var groupedJobLogs = preprocessor.Stages
                .SelectMany(y => y.Jobs).OrderByDescending(y => y.Finished).GroupBy(y => y.StageId)
                .Take(stageCount).OrderBy(y => y.FirstOrDefault().Finished).ToList();

            // Read all logs and concatenate them in the same stream
            var ms = new MemoryStream();
            int n = 1;
            using (var sw = new StreamWriter(ms))
            {
                // Groups are written oldest first by each stage's latest finish. Jobs were sorted
                // descending before grouping, so each group's first job is its latest, and Take
                // keeps every group since both count distinct StageIds. For example, with stage A
                // jobs finishing at 1 and 5 and stage B at 3, B is written as Stage 1 and A as
                // Stage 2.
                foreach (var dgl in groupedJobLogs)
                {
                    // Earlier runs of the same stage are left out of the combined log.
                    var currentJob = dgl.OrderByDescending(y => y.Finished).Select(y => y.Id).FirstOrDefault();
                    // The job's stream and reader are disposed after each stage, while the writer
                    // stays open across all stages.
                    using (var jobLog = _jobRepository.GetLog(currentJob, false))
                    {
                        using (var sr = new StreamReader(jobLog))
                        {
                            sw.Write("### Stage ");
                            sw.Write(n);
                            sw.WriteLine(" ###");
                            sw.Write(await sr.ReadToEndAsync());
                        }
                    }
                    n++;
                }
                return new GetProcessorJobLogResponse(ms, request.ProcessorId);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException rather than an HTTP status when view permission on the
        /// queue is missing.
        /// </summary>
        private async Task guard(Guid queueId)
        {
            if (!_permissions.Authorize(_user, IndexingResource.ForQueue(queueId), IndexingQueueOperations.View))
            {
                throw new InvalidOperationException("Unable to access item");
            }
        }
    }
}
