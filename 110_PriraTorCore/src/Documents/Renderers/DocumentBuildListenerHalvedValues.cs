/*
 * Wraps another render listener and forwards every call to it unchanged except progress, which is
 * halved with integer division, so 100 arrives as 50 and 99 as 49.
 */
namespace PriraTor.Core.Documents.Renderers
{
    public class DocumentBuildListenerHalvedValues : IDocumentRenderListener
    {
        private readonly IDocumentRenderListener _listener;

        public DocumentBuildListenerHalvedValues(IDocumentRenderListener listener) => _listener = listener;

        #region IDocumentBuildListener Members

        public void Complete() => _listener.Complete();

        public void UpdateProgress(int progress_value) => _listener.UpdateProgress(progress_value/2);

        public void Start() => _listener.Start();

        #endregion
    }
}
