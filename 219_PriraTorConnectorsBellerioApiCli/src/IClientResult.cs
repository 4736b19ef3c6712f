/*
 * Common shape of both result types, so status can be checked without the value type.
 */
namespace PriraTor.Connectors.Bellerio.ApiClients;

public interface IClientResult
{
    bool IsSuccess { get; }

    bool IsFailed { get; }

    StatusCodes StatusCode { get; }

    string? ErrorMessage { get; }
}
