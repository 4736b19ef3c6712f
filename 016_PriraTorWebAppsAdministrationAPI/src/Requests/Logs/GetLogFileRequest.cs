using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs;

/// <summary>
/// Represents a request to retrieve a log file by name.
/// </summary>
/// <remarks>This class is typically used to encapsulate the parameters required to fetch a log file. The response
/// to this request can be processed by a handler that retrieves the specified log file and returns it within the
/// provided response object.</remarks>
public class GetLogFileRequest : IRequest<GetLogFileResponse>
{

    /// <summary>
    /// Gets the name associated with the current instance.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GetLogFileRequest"/> class with the specified log file name.
    /// </summary>
    /// <param name="name">The name of the log file to retrieve.</param>
    public GetLogFileRequest(string name)
    {
        // Stored exactly as passed, with no trimming or checks here. Name has no setter, so the
        // request cannot point at a different file after construction.
        Name = name;
    }
}
