/*
 * Turns System.Progress reports into updates of an ItemProgress on a 0–100 scale. The constructor
 * resets the item to a max of 100 and a value of 0. Each report then either updates it with
 * message and percentage or, at 100 or more, completes it. Disposing completes the item with its
 * current status message if nothing completed it yet, then disposes it; repeat calls do nothing.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Progress;

namespace PriraTor.Core.Common.Progress
{
    public class ProgressHandler : System.Progress<ProgressEventArgs>, System.IDisposable
    {
        private readonly ItemProgress _itemProgress;
        private bool _isDisposed;

        public ProgressHandler(ItemProgress item_progress)
        {
            _itemProgress = item_progress;
            _itemProgress.StatusMax = 100;
            _itemProgress.StatusValue = 0;
        }

        public static ProgressHandler Create(IItemProgressFactory item_progress_factory, string title)
        {
            return new ProgressHandler(item_progress_factory.CreateItemProgress(title, null, 100, 0));
        }

        /// <summary>
        /// The override does not call the base, so the update runs on the thread that calls Report
        /// and no ProgressChanged event is raised.
        /// </summary>
        protected override void OnReport(ProgressEventArgs value)
        {
            if (value.PercentCompleted >= 100)
            {
                _itemProgress.Complete(value.Message);
            }
            else
            {
                _itemProgress.Update(value.Message, System.Convert.ToInt32(value.PercentCompleted));
            }
        }

        // don't check user cancelled
        private void EnsureCompleted()
        {
            if (!_itemProgress.Completed)
            {
                _itemProgress.Complete(_itemProgress.StatusMessage);
            }
        }

        public bool UserCancelled => _itemProgress.UserCancelled;

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    EnsureCompleted();
                    _itemProgress.Dispose();
                }
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
