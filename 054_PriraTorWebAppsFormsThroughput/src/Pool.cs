/*
 * Pool aggregate holding an id, an expiry and a quota. It is built new through CreatePool or
 * restored from a PoolMomento through FromMomento or Rehydrate. SetMomento overwrites all three
 * properties, including the id.
 */
using PriraTor.WebApps.Common;
using PriraTor.WebApps.Forms.Throughput.Momento;

namespace PriraTor.WebApps.Forms.Throughput;

public class Pool : IOriginator<PoolMomento>
{
    public Id<Pool> Id { get; private set; }
    public DateTime Expiry { get; private set; }
    public int Quota { get; private set; }

    /// <summary>
    /// Left empty for FromMomento, which fills every property through SetMomento.
    /// </summary>
    private Pool()
    {
    }

    private Pool(DateTime expiry, int quota)
    {
        // Each new pool gets a random Guid as its id.
        Id = (Id<Pool>)Guid.NewGuid();
        Expiry = expiry;
        Quota = quota;
    }

    public static Pool CreatePool(DateTime expiry, int quota) => new(expiry, quota);

    public static Pool FromMomento(PoolMomento momento)
    {
        var p = new Pool();
        p.SetMomento(momento);

        return p;
    }

    /// <summary>
    /// The storage repository's (055) name for FromMomento.
    /// </summary>
    public static Pool Rehydrate(PoolMomento momento) => FromMomento(momento);

    public void ChangeQuota(int quota)
    {
        // Zero is accepted; a negative quota throws and leaves the old value in place.
        if (quota < 0) throw new InvalidOperationException("Quota cannot be negative");
        
        Quota = quota;
    }

    /// <summary>
    /// The momento carries the Id, so saving it includes the pool's identity.
    /// </summary>
    public PoolMomento CreateMomento() => new()
    {
        Id = (Guid)Id,
        Expiry = Expiry,
        Quota = Quota
    };

    public void SetMomento(PoolMomento momento)
    {
        Id = (Id<Pool>)momento.Id;
        Expiry = momento.Expiry;
        Quota = momento.Quota;
    }
}
