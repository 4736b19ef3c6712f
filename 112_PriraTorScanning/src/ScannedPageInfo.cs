/*
 * Page number and file location are fixed at construction, and the capture instant defaults to the
 * system clock's time at creation.
 */
using NodaTime;



namespace PriraTor.Scanning;



public class ScannedPageInfo
{
	public int PageNumber { get; }

	public string Location { get; }

	public Instant CapturedAt { get; init; }= SystemClock.Instance.GetCurrentInstant();

	public string MicrValue { get; set; } = string.Empty;


	public ScannedPageInfo(int page_number, string location)
	{
		this.PageNumber = page_number;
		this.Location = location;
	}
}
