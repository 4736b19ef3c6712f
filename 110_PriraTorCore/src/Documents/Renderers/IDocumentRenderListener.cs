/*
 * Receives render lifecycle calls: Start, UpdateProgress with an int value, and Complete.
 */
namespace PriraTor.Core.Documents.Renderers;

public interface IDocumentRenderListener
{
    void Start();
    void UpdateProgress(int progress_value);
    void Complete();
}
