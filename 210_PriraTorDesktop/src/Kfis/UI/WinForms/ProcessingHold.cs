/*
 * Counts outstanding hold tokens: creating a HoldToken raises the count and disposing it lowers
 * it, so IsOnHold stays true until every issued token is disposed. Wrapping GrabToken in a using
 * block holds for exactly that scope.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class ProcessingHold
{
    private int _tokensIssued = 0;

    public bool IsOnHold => _tokensIssued > 0;

    public HoldToken GrabToken() =>
        new(this);

    private void IncrementTokensIssued() =>
        _tokensIssued++;

    private void DecrementTokensIssued() =>
        _tokensIssued--;

    internal class HoldToken : IDisposable
    {
        private readonly ProcessingHold _parent;
        private bool _isDisposed = false;

        public HoldToken(ProcessingHold parent)
        {
            _parent = parent;
            _parent.IncrementTokensIssued();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat Dispose calls decrement once only; Dispose(false) marks the
            // token disposed without touching the count.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _parent.DecrementTokensIssued();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
