/*
 * Row shape for one quota entry, mapped from its momento and bound as insert parameters.
 */
namespace PriraTor.WebApps.Forms.Throughput.Dto;

public class QuotaEntryDto
{
    public string Id { get; set; } = null!;
    public string PoolId { get; set; } = null!;
    public string SubmissionId { get; set; } = null!;
    public DateTimeOffset Timestamp { get; set; }
    public int Units { get; set; }
}
