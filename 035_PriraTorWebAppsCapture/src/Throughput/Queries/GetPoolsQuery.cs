/*
 * A MediatR request with no parameters, answered with a sequence of IThroughputPool values.
 */
using PriraTor.WebApps.Capture.Throughput.Domain;
using MediatR;
using System.Collections.Generic;

namespace PriraTor.WebApps.Capture.Throughput.Queries;

public class GetPoolsQuery : IRequest<IEnumerable<IThroughputPool>>
{
}
