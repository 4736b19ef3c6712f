/*
 * Keeps sessions in a private in-memory cache keyed by token, plus a map from each user key to
 * that user's latest token. Initiate writes to both. User lookups read the map first and then the
 * cache. A cache eviction callback prunes the map so that the two stay aligned.
 */
using System.Collections.Concurrent;
using System.Security.Principal;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Caching.Memory;

namespace PriraTor.WebApps.Web.Session;

// The idea behind the session service is that it stores "session" info about a user and
// makes it possible to share said session data between different parts of the system using
// the session ID.
//
// We can also use it to generate temporary IDs for users who are not logged in but use it to
// store and communicate information about a user session while they are still anonymous.
public class CachedSessionService : ISessionService
{
    private readonly IMemoryCache _sessions;
    /// <summary>
    /// Maps a user ID, or an anonymous session's own token, to one session token; a later Initiate
    /// for the same user overwrites it.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> userSessions = new();

    public CachedSessionService()
    {
        // Expired entries are swept from this cache about every 30 seconds.
        _sessions = new MemoryCache(new MemoryCacheOptions
        {
            ExpirationScanFrequency = TimeSpan.FromSeconds(30)
        });
    }

    public bool TryGetFromUser(string userId, out ISession? session)
    {
        session = null;

        if (userId == null) return false;
        if (userSessions.TryGetValue(userId, out var sessionId) == false)
        {
            return false;
        }

        // A mapped token whose session has already expired from the cache counts as not found.
        if (_sessions.TryGetValue(sessionId, out ISession loadedSession) == false)
        {
            return false;
        }

        session = loadedSession;
        return true;
    }

    public bool TryGet(string token, out ISession? session, bool enforceUser = true)
    {
        session = null;
        if (token == null) return false;
        if (_sessions.TryGetValue(token, out ISession sessionSessionResult) == false) return false;
        session = sessionSessionResult;
        return true;
    }

    public ISession Initiate(IPrincipal user, string sessionIdOverride = null)
    {
        var sessionId = sessionIdOverride ?? Guid.NewGuid().ToString();

        // An override that names a live session is rejected with an ArgumentException.
        if (_sessions.TryGetValue(sessionId, out var existingSession))
        {
            throw new ArgumentException("Session ID already exists", nameof(sessionIdOverride));
        }

        var session = new WebApps.Session.Session(user, sessionId);

        string userId;
        if (user.Identity != null && user.Identity.IsAuthenticated)
        {
            userId = user.GetUserId();
        }
        else
        {
            // Anonymous users are keyed by their own session token.
            userId = session.Token;
        }

        var entryOptions = new MemoryCacheEntryOptions
        {
            SlidingExpiration = TimeSpan.FromDays(14)
        };
        // The key-and-value removal drops the user entry only while it still points at this token.
        // Evicting an older session therefore does not erase a newer one.
        entryOptions.RegisterPostEvictionCallback((key, value, reason, state) =>
            userSessions.TryRemove(new KeyValuePair<string, string>(userId, (string)key)));

        _sessions.Set(session.Token, session, entryOptions);

        // Earlier sessions of the same user stay in the cache until they expire, but they can no
        // longer be reached by user ID.
        userSessions[userId] = session.Token;

        return session;
    }

    public bool Invalidate(string token)
    {
        if (_sessions.TryGetValue(token, out ISession session) == false)
        {
            return false;
        }

        session.Invalidate();
        _sessions.Remove(token);

        userSessions.TryRemove(token, out _);

        return true;
    }
}
