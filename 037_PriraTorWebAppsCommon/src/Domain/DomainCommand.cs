using MediatR;

namespace PriraTor.WebApps.Common.Domain;

/// <summary>
/// Command with no response value, using MediatR's Unit. Also a plain IRequest, which MediatR 12's
/// IRequestHandler&lt;TRequest&gt; and the process managers' suggestions take.
/// </summary>
public abstract class DomainCommand : DomainCommand<Unit>, IRequest
{
    protected DomainCommand()
    {
    }
}

public abstract class DomainCommand<TResponse> : IRequest<TResponse>
{
    /// <summary>
    /// Non-nullable here, so an unset id is Guid.Empty.
    /// </summary>
    public virtual Guid CorrelationId { get; set; }
    public virtual Guid CausationId { get; set; }

    protected DomainCommand()
    {
    }
}
