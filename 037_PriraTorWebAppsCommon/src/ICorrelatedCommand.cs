/*
 * A MediatR request with no response that carries an optional correlation id.
 */
using MediatR;

namespace PriraTor.WebApps.Common;

public interface ICorrelatedCommand : IRequest
{
    Guid? CorrelationId { get; }
}
