using PriraTor.Configuration.Models;

namespace PriraTor.Kfis.Session.Extensions;

public static class KfiSessionsExtensions
{
    /// <summary>
    /// This allows the caller to try load the session, and creating one if one wasn't
    /// necessarily already loaded in background.
    /// </summary>
    public static IKfiSession GetOrAddFromKfi(this KfiSessions sessions, KfiConfiguration kfi)
    {
        // Throws if the Meta.Uid is not a valid GUID.
        var uid = Guid.Parse(kfi.Meta.Uid);

        if (sessions.Contains(uid))
        {
            return sessions[uid];
        }

        // Values are retained only when the form never clears reuse values on any job event.
        var retain_values = kfi.ClearReuseValues == JobEvents.None;

        var session = KfiSession.FromKfi(kfi, retain_values);

        sessions.Add(uid, session);

        return session;
    }
}
