/*
 * Keeps one KFI session per KFI Guid and applies resets or value clearing across all of them.
 */
namespace PriraTor.Kfis.Session;

public partial class KfiSessions : IDisposable
{
    private readonly Dictionary<Guid, KfiSession> _kfis = new();

    /// <summary>
    /// Adding a Guid that is already present throws, because Dictionary.Add rejects duplicate keys.
    /// </summary>
    public void Add(Guid uid, KfiSession session) => _kfis.Add(uid, session);
    public bool Contains(Guid uid) => _kfis.ContainsKey(uid);
    public bool Remove(Guid uid) => _kfis.Remove(uid);

    public IKfiSession this[Guid uid] => _kfis[uid];

    public void ResetOdbcLookupWasRebuilt()
    {
        foreach (var c in _kfis.Values)
        {
            c.ResetOdbcLookupWasRebuilt();
        }
    }

    /// <summary>
    /// Only sessions whose ClearReuseValuesWhen equals the given event are cleared; all others keep
    /// their values.
    /// </summary>
    public void ClearReuseValues(Configuration.Models.JobEvents clear_context)
    {
        foreach (var c in _kfis.Values)
        {
            if (c.ClearReuseValuesWhen == clear_context)
            {
                c.ClearReuseValues();
            }    
        }
        
    }

    public void Clear()
    {
        _kfis.Values.ToList().ForEach(session => session.Dispose());
        _kfis.Clear();
    }

    public IEnumerable<Guid> Uids => _kfis.Keys.ToList();
}
