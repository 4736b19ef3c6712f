/*
 * Holds the runtime state for one KFI as a list of field sessions built from its configuration,
 * kept in the configuration's field order.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Kfis.Session;

public partial class KfiSession : IKfiSession, IDisposable
{
    private KfiSession(List<KfiFieldSession> fields) => Fields = fields;

    public JobEvents ClearReuseValuesWhen { get; init; }

    public List<KfiFieldSession> Fields { get; private set; }

    public bool UsingRetainedValues { get; init; }

    IReadOnlyList<IKfiFieldSession> IKfiSession.Fields => Fields.AsReadOnly();
    
    /// <summary>
    /// keep_retained_values is passed to each field session and stored, so fields created later by
    /// RebuildFields use the same setting.
    /// </summary>
    public static KfiSession FromKfi(KfiConfiguration kfi, bool keep_retained_values) => 
        new KfiSession(kfi.Fields.Select(f => KfiFieldSession.FromKfiField(f, keep_retained_values)).ToList()) { 
            ClearReuseValuesWhen = kfi.ClearReuseValues, 
            UsingRetainedValues = keep_retained_values 
        };

    public void ClearReuseValues()
    {
        foreach (var f in Fields.ToArray())
        {
            f.ClearReuseValues();
        }
    }

    public void ResetOdbcLookupWasRebuilt()
    {
        foreach (var f in Fields.ToArray())
        {
            f.OdbcLookupWasRebuilt = false;
        }
    }

    /// <summary>
    /// new_to_old_map maps new field positions to old ones, and mapped positions keep their
    /// existing session; for example {0→2} reuses old field 2 at position 0. Unmapped positions get
    /// fresh sessions.
    /// </summary>
    public void RebuildFields(
        KfiConfiguration kfi, 
        Dictionary<int, int> new_to_old_map)
    {
        var fields_snapshot = Fields.ToList();
        Fields = kfi.Fields.Select((field,index) => 
            new_to_old_map.TryGetValue(index, out var old_index)
                ? fields_snapshot[old_index]
                : KfiFieldSession.FromKfiField(field, UsingRetainedValues))
            .ToList();
        // After the swap, each old session that no map value refers to is disposed; the reused
        // sessions stay alive.
        for (var i = 0; i < fields_snapshot.Count; ++i)
        {
            if (!new_to_old_map.ContainsValue(i))
            {
                fields_snapshot[i].Dispose();
            }
        }
    }
}
