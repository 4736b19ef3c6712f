/*
 * Base class for listeners that show progress through an item from IItemProgressFactory. Whichever
 * of Start or UpdateProgress runs first creates the item, using the subclass's CreateItemProgress.
 * Each update passes the subclass's text together with the raw value. Complete only reaches an
 * item that exists, and Dispose releases it once.
 */
using PriraTor.Core.Abstractions.Progress;
using System;

namespace PriraTor.Core.Documents.Renderers
{
    public abstract class ProgressDocumentRenderListener : IDocumentRenderListener, IDisposable
    {
        bool _isDisposed;

        ItemProgress _progress;
        protected readonly IItemProgressFactory _itemProgressFactory;

		protected abstract ItemProgress CreateItemProgress();
		
		protected abstract string ProgressEventText(int progress_value);

		protected abstract string CompleteEventText();

		public ProgressDocumentRenderListener(IItemProgressFactory item_progress_factory) => _itemProgressFactory = item_progress_factory;

        #region IDocumentRenderListener Members

        public void UpdateProgress(int progress_value)
        {
			EnsureProgressCreated().Update(ProgressEventText(progress_value), progress_value);
        }

        /// <summary>
        /// Created once and kept, so later updates reuse the same item.
        /// </summary>
        private ItemProgress EnsureProgressCreated() => _progress ?? (_progress = CreateItemProgress());

		/// <summary>
		/// Complete before Start or any update does nothing, because no item exists yet.
		/// </summary>
		public void Complete() => _progress?.Complete(CompleteEventText());

		public void Start() => EnsureProgressCreated();

		#endregion

        /// <summary>
        /// The flag makes repeated Dispose calls release the item only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _progress?.Dispose();
                }
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
