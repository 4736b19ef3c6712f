namespace PriraTor.WebApps.Forms.Throughput.Momento;

/// <summary>
/// Persisted state of a pool, including its id.
/// </summary>
public class PoolMomento
{
    public Guid Id { get; set; }
    public DateTime Expiry { get; set; }
    public int Quota { get; set; }
}
