/*
 * Quota pool entity with an Id, an expiry and an integer total quota. New pools come from Create;
 * restored ones come from calling SetMomento on an empty instance.
 */
using PriraTor.WebApps.AppCredit.Throughput.Momento;

namespace PriraTor.WebApps.AppCredit.Throughput;

public class Pool : IOriginator<PoolMomento>
{
    public Guid Id { get; private set; }
    public DateTime Expiry { get; private set; }
    public int Quota { get; private set; }

    /// <summary>
    /// Leaves Id empty and the other fields at their defaults until SetMomento fills them.
    /// </summary>
    public Pool()
    {
    }

    private Pool(DateTime expiry, int quota)
    {
        Id = Guid.NewGuid();
        Expiry = expiry;
        Quota = quota;
    }
    
    public static Pool Create(DateTime expiry, int quota)
    {
        return new Pool(expiry, quota);
    }

    public PoolMomento CreateMomento()
    {
        return new PoolMomento()
        {
            Id = Id,
            Expiry = Expiry,
            Quota = Quota
        };
    }
    
    public void SetMomento(PoolMomento momento)
    {
        Id = momento.Id;
        Expiry = momento.Expiry;
        Quota = momento.Quota;
    }

    public void UpdateQuota(int requestQuota)
    {
        // Zero is accepted; a negative value throws and leaves the current quota unchanged.
        if (requestQuota < 0)
        {
            throw new InvalidOperationException("Quota must be zero or positive");
        }
        Quota = requestQuota;
    }
}
