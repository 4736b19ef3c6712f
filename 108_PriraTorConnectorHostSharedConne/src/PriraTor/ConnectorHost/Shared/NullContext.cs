/*
 * Provides an IContext that carries no connection, window, progress or services. Each query
 * returns null, false, zero or an empty filter, logging is discarded, and each operation reports
 * success without doing anything.
 */
using System;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.ConnectorHost.Shared;

public sealed class NullContext : IContext
{
    /// <summary>
    /// A single shared instance is enough because the object has no state.
    /// </summary>
    public static NullContext Instance { get; } = new NullContext();
    public string? ConnectionId => null;
    public IntPtr OwnerWindowHandle => IntPtr.Zero;

    public IProgressItems? ProgressItems => null;
    
    public IDocumentReferenceCollection? PreviousDocumentReferences => null;

    public bool RunningAsService => false;
    public bool RoutingMode => false;
    public DialogFilter AcceptableDialogs => DialogFilter.None;
    public ILogger Logger => NullLogger.Instance;

    /// <summary>
    /// Returns null for reference types and zero for value types, so callers receive no service.
    /// </summary>
    public T? GetService<T>() => default(T);
    public void LogUserErrorMessage(string error_message, params object[] args) { }
    /// <summary>
    /// Returns the input text unchanged, and the options and mutate function are ignored.
    /// </summary>
    public string ReplacePlaceholders(string input_text, ReplacePlaceholderOptions? options = null, Func<string, string>? value_mutate = null) => input_text;
    /// <summary>
    /// Reports success without changing system_value, so the caller keeps whatever value it passed
    /// in.
    /// </summary>
    public ActionResult SystemValue(string value_name, ref string system_value) => ActionResult.Success;
    public ActionResult SystemValueEx(IExtendedParameters? parameters_in, IExtendedParameters? values_out) => ActionResult.Success;
}
