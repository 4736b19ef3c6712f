/*
 * Plain snapshot of a pool's Id, expiry and quota, used by Pool's momento methods.
 */
namespace PriraTor.WebApps.AppCredit.Throughput.Momento;

public class PoolMomento
{
    public Guid Id { get; set; }
    public DateTime Expiry { get; set; }
    public int Quota { get; set; }
}
