using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Microsoft.Extensions.Logging;
using static Microsoft.Extensions.Logging.LoggerExtensions;

namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// Creates <see cref="NamedEventWaitHandleTokenLocker"/> objects that enable cross process token value locking.
/// </summary>
/// <param name="logger">Used to log messages.</param>
/// <param name="base_name">The 'domain' of all the token locker names.</param>
public class TokenLockerFactory(
    ILogger logger,
    string base_name
    )
{
    private readonly ILogger _logger = logger;
    private readonly string _baseName = base_name;

    // Base64 encode the incoming name part to ensure it contains no characters
    // that are invalid for named system object names.
    private static string EncodeNamePart(string input)
    {
        // Base64 can still emit '/', '+' and '=', but not the backslash that named kernel objects
        // treat as a namespace separator.
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
    }

    // Create a named lock.
    // Named locks are cross thread and process locks scoped by the base_name
    // and the token_id. The theory of operation is cooperative.
    // See https://learn.microsoft.com/en-us/windows/win32/sync/synchronization-integrity-and-security.

    /// <summary>
    /// Create a instance of <see cref="NamedEventWaitHandleTokenLocker"/>.
    /// </summary>
    /// <param name="token_id">The unencoded token id.</param>
    /// <returns>An <see cref="ITokenLocker"/>.</returns>
    public ITokenLocker Create(string token_id)
    {
        // Encode the token_id to ensure character validity.
        var encoded_token_id = EncodeNamePart(token_id);

        // Create the token lock's name.
        var name = $"{_baseName}:{encoded_token_id}";

        // Create the locker access rule and security.
        var rule = new EventWaitHandleAccessRule(
            identity: new SecurityIdentifier(WellKnownSidType.WorldSid, null),
            eventRights: EventWaitHandleRights.FullControl,
            type: AccessControlType.Allow
            );

        var security = new EventWaitHandleSecurity();
        security.AddAccessRule(rule);

        // Create the event wait handle.
        _logger.LogInformation("Creating event wait handle '{FullName:l}'", name);

        // Starting signalled means the first Acquire succeeds at once. If another process already
        // created the name, its existing event and current state are opened and the initial state
        // and security given here are ignored.
        var wait_handle = EventWaitHandleAcl.Create(
            initialState: true,
            mode: EventResetMode.AutoReset,
            name: name,
            createdNew: out _,
            eventSecurity: security
            );

        // Configure the token locker for token_id using the eventWaitHandle.
        return new NamedEventWaitHandleTokenLocker(
            token_id,
            wait_handle
            );
    }
}
