/*
 * A render listener whose start, progress and complete calls do nothing, put in place when a
 * caller supplies no listener.
 */
namespace PriraTor.Core.Documents.Renderers
{
    public class NullDocumentRenderListener : IDocumentRenderListener
    {
        #region IDocumentRenderListener Members

        public void Start()
        {
        }

        public void UpdateProgress(int progress_value)
        {
        }

        public void Complete()
        {
        }

        #endregion
    }
}
