/*
 * Tracks one user's session in one module. UpdateLastAction marks the session active and stamps
 * the time, unless the session was removed, in which case it forces the session inactive.
 */
using System;

namespace PriraTor.WebApps.License.ConcurrentUsers;

public class ConcurrentUser
{
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset? LastAction { get; set; }
    public string UserId { get; set; }
    public bool IsActive { get; set; }
    public string Module { get; set; }
    public string SessionId { get; set; }
    public bool SessionRemoved { get; set; }
    public ConcurrentUser(string module, string userId, string sessionId)
    {
        Created = DateTimeOffset.UtcNow;
        UserId = userId;
        Module = module;
        SessionId = sessionId;
    }

    /// <summary>
    /// Called on each approved request. A removed session stays inactive and keeps its old
    /// LastAction.
    /// </summary>
    public void UpdateLastAction()
    {
        if (this.SessionRemoved)
        {
            this.IsActive = false;
            return;
        }
        
        this.LastAction = DateTimeOffset.UtcNow;
        IsActive = true;
    }
}
