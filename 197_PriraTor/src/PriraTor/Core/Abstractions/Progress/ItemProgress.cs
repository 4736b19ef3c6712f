/*
 * Base class for progress of a single item. Derived classes get a hook for each change of title,
 * message, maximum or value, and one for completion. Each setter raises its hook only when the
 * stored value actually changes, and treats null text as empty. Complete runs only once. Disposing
 * a progress that is still incomplete forces completion and logs a warning, so a using block
 * always ends it.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Abstractions.Progress
{
    public abstract class ItemProgress : IDisposable
    {
    /// <summary>
    /// Assigns through the setters, so a title, message, value or maximum that differs from the
    /// field defaults fires its hook here, before the derived constructor body runs.
    /// </summary>
    public ItemProgress(ILogger logger, string? title = null, string? status_message = null, int status_max = 100, int status_value = 0)
        {
            _logger = logger;
            Title = title ?? string.Empty;
            StatusMessage = status_message ?? string.Empty;
            StatusValue = status_value;
            StatusMax = status_max;
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Null and empty compare equal after normalising, so setting null on an empty
                // title raises no hook.
                if (_title != (value ?? string.Empty))
                {
                    _title = value ?? string.Empty;
                    OnTitleChanged();
                }
            }
        }

        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                if (_statusMessage != (value ?? string.Empty))
                {
                    _statusMessage = value ?? string.Empty;
                    OnStatusMessageChanged();
                }
            }
        }

        public bool Completed
        {
            get;
            private set;
        }

        public bool UserCancelled
        {
            get;
            set;
        } = false;

        /// <summary>
        /// No check against StatusValue; any int is stored, including one below the current value.
        /// </summary>
        public int StatusMax
        {
            get
            {
                return _statusMax;
            }
            set
            {
                if (_statusMax != value)
                {
                    _statusMax = value;
                    OnStatusMaxChanged();
                }
            }
        }
        public int StatusValue
        {
            get
            {
                return _statusValue;
            }
            set
            {
                if (_statusValue != value)
                {
                    _statusValue = value;
                    OnStatusValueChanged();
                }
            }
        }

        /// <summary>
        /// Writes the message field directly, so OnStatusMessageChanged is not raised;
        /// OnProgressCompleted sees the new message and still sees Completed false. True when this call
        /// completed the progress (false when it was already complete).
        /// </summary>
        public bool Complete(string status_message)
        {
            if (!Completed)
            {
                _statusMessage = status_message ?? string.Empty;
                OnProgressCompleted();
                Completed = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The value is set first, so OnStatusValueChanged still sees the old message; e.g.
        /// Update("Done", 5) raises the value hook, then the message hook.
        /// </summary>
        public void Update(string status_message, int status_value)
        {
            StatusValue = status_value;
            StatusMessage = status_message;
        }

        protected abstract void OnTitleChanged();

        protected abstract void OnStatusMessageChanged();

        protected abstract void OnStatusMaxChanged();

        protected abstract void OnStatusValueChanged();

        protected abstract void OnProgressCompleted();

        /// <summary>
        /// When disposing, Complete runs the completion hook and then logs the warning; the later
        /// flag write is a no-op there. Without disposing, only the flag is set, with no hook and
        /// no log. A second Dispose, or one after Complete, does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!Completed)
            {
                if (disposing)
                {
                    Complete("Completed");
                    _logger.LogWarning("Forcing completion of progress dialog");
                }

                Completed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Initial values match the constructor defaults, so passing value 0 and maximum 100 raises
        /// no hooks during construction.
        /// </summary>
        private int _statusValue = 0;
        private readonly ILogger _logger;
        private string _title = string.Empty;
        private string _statusMessage = string.Empty;
        private int _statusMax = 100;
    }
}
