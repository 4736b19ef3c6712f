/*
 * Holds one counter request, identified by counter name and request id, whose value arrives later
 * when the service stores the server's counter data.
 */
using System;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.Core.AuthorityServer;

public class LazyIDCounter
{
    public string            CounterName { get; private set; }
    public Guid RequestID { get; private set; }
    public IDCounter?        CounterData { get; set; }
    public string OutputValue => CounterData?.OutputValue;

    /// <summary>
    /// Indicates whether the value is available
    /// </summary>
    public bool HasValue => !string.IsNullOrEmpty(OutputValue) && string.IsNullOrEmpty(ErrorMessage);

    /// <summary>
    /// Empty means no error; the service overwrites it after each increment attempt.
    /// </summary>
    public string ErrorMessage { get; set; } = string.Empty;


    public LazyIDCounter(string counter_name, Guid request_id)
    {
        CounterName = counter_name;
        RequestID   = request_id;
    }
}
