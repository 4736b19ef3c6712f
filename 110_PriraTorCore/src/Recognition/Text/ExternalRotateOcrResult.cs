/*
 * Holds the detected orientation that is passed between processes as JSON.
 */
namespace PriraTor.Core.Recognition.Text;

public class ExternalRotateOcrResult
{
    public int Orientation { get; set; }
}
