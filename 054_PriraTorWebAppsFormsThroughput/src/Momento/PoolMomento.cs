namespace PriraTor.WebApps.Forms.Throughput.Momento;

/// <summary>
/// Persisted state of a pool, including its id.
/// </summary>
public class PoolMomento
{
    public Guid Id { get; set; }
    public DateTime Expiry { get; set; }
    public int Quota { get; set; }

    // Fields the storage repository's Update (055) copies to the stored pool; a forms pool sets
    // none of them.
    public string? ModifiedBy { get; set; }
    public string? CreatedBy { get; set; }
    public string? ProcessorGroup { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public bool Disabled { get; set; }
    public string? UploadPath { get; set; }
}
