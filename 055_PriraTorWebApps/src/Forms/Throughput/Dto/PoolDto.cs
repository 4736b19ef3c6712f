/*
 * Flat row shape for a pool, mapped to and from PoolMomento.
 */
namespace PriraTor.WebApps.Forms.Throughput.Dto;

internal class PoolDto
{
    public string Id { get; set; } = null!;
    public DateTime Expiry { get; set; }
    public int Quota { get; set; }
}
