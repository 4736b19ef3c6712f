using System;
using System.Collections.Generic;
using Blackbaud.SkyApi;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Utilities;

/// <summary>
/// Missing from the shipped part: the failures the connector's actions report, kept for the web app to read.
/// </summary>
public sealed class ConnectorTelemetry
{
  private readonly List<Exception> _exceptions = new();

  public IReadOnlyList<Exception> Exceptions
  {
    get
    {
      lock (_exceptions) return _exceptions.ToArray();
    }
  }

  public void TrackException(Exception exception)
  {
    lock (_exceptions) _exceptions.Add(exception);
  }
}

/// <summary>
/// Missing from the shipped part: the message for a failed SKY API call (its status and what the service answered);
/// the failure is logged and tracked.
/// </summary>
internal sealed class ServiceErrorResult
{
  public ServiceErrorResult(IContext context, HttpClientException exception, ConnectorTelemetry telemetry)
  {
    telemetry.TrackException(exception);
    Message = string.IsNullOrWhiteSpace(exception.ResponseBody)
      ? $"The service answered {exception.StatusCode}: {exception.Message}"
      : $"The service answered {exception.StatusCode}: {exception.ResponseBody}";
    context.Logger.LogWarning(exception, "{Message}", Message);
  }

  public string Message { get; }
}

/// <summary>
/// Missing from the shipped part: the message for any other failure of an action; the failure is tracked.
/// </summary>
internal sealed class GeneralErrorResult
{
  public GeneralErrorResult(IContext context, Exception exception, ConnectorTelemetry telemetry)
  {
    telemetry.TrackException(exception);
    Message = exception.Message;
  }

  public string Message { get; }
}
