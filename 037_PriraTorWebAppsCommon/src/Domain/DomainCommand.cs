using MediatR;

namespace PriraTor.WebApps.Common.Domain;

/// <summary>
/// Command with no response value, using MediatR's Unit.
/// </summary>
public abstract class DomainCommand : DomainCommand<Unit>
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
