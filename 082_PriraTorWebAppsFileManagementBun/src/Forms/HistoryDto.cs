/*
 * Plain row shape for a history record, with all three fields held as text.
 */
namespace PriraTor.WebApps.FileManagement.Bundle.Forms;

public class HistoryDto
{
    public string Timestamp { get; set; }
    public string Type { get; set; }
    public string Data { get; set; }
}
