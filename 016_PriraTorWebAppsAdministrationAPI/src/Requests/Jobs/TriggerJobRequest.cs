/*
 * MediatR command naming the Quartz job that TriggerJobRequestHandler fires at once.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Jobs;

public class TriggerJobRequest : IRequest
{
    public TriggerJobRequest(string jobName)
    {
        JobName = jobName;
    }

    public string JobName { get; set; }
}
