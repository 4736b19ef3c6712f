using System;
using System.Threading;
using System.Collections.Generic;
using PriraTor.PluginHost.SettingHandlers;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Scope for the duration of plugin invocation
    /// </summary>
    internal sealed class PluginScope : IDisposable
    {
        /// <summary>
        /// Each async flow has its own stack, so concurrent calls on different threads do not see
        /// each other's scopes.
        /// </summary>
        private static readonly AsyncLocal<Stack<PluginScope>> _asyncLocalScopeStack = new();

        /// <summary>
        /// Copy of the stack as it was before this scope was pushed; Dispose puts it back in place.
        /// </summary>
        private readonly Stack<PluginScope> _previousScopeStack;
        private bool _isDisposed;

        /// <summary>
        /// Setting handlers for the duration of this plugin invocation
        /// </summary>
        /// <remarks>
        /// List must be in priority order
        /// </remarks>
        public List<ISettingHandler> SettingHandlers { get; set; } = [];

        /// <summary>
        /// Handlers append here during a call; the service reads and clears the list at the end of
        /// that call.
        /// </summary>
        public List<string> UserErrorMessages { get; } = [];

        private PluginScope(
            Stack<PluginScope> previous_scope_stack,
            List<ISettingHandler> setting_handlers)
        {
            _previousScopeStack = previous_scope_stack;
            this.SettingHandlers = setting_handlers;
        }

        private static void EnsureAsyncLocalStack()
        {
            var asyncLocalScopeStack = _asyncLocalScopeStack;
            // Created lazily, because an AsyncLocal value set on one flow is not seen by a new
            // thread.
            asyncLocalScopeStack.Value ??= new Stack<PluginScope>();
        }

        /// <summary>
        /// Creates a new plugin scope and activates it
        /// </summary>
        /// <param name="setting_handlers">Setting handlers in priority order</param>
        public static PluginScope Create(List<ISettingHandler> setting_handlers)
        {
            EnsureAsyncLocalStack();

            // Stack's copy constructor with ToArray reverses the order; it only matters for
            // restoring nesting deeper than one level.
            var previousStack = new Stack<PluginScope>(_asyncLocalScopeStack.Value.ToArray());

            var next = new PluginScope(previousStack, setting_handlers);

            // Pushes onto the shared stack instance, so code sharing this flow sees the new scope
            // as Current right away.
            _asyncLocalScopeStack.Value.Push(next);

            return next;
        }

        /// <summary>
        /// Current plugin scope
        /// </summary>
        public static PluginScope? Current
        {
            get
            {
                EnsureAsyncLocalStack();
                if (_asyncLocalScopeStack.Value.Count > 0)
                {
                    return _asyncLocalScopeStack.Value.Peek();
                }

                // Null outside any invocation; PluginSettings then has no handlers and throws
                // KeyNotFoundException.
                return null;
            }
        }

        /// <summary>
        /// Returns any user-facing error messages for the current scope instance
        /// </summary>
        public string[]? ConsumeUserErrorMessages()
        {
            if (this.UserErrorMessages.Count == 0)
            {
                return null;
            }
            var userErrorMessages = UserErrorMessages.ToArray();
            UserErrorMessages.Clear();
            return userErrorMessages;
        }

        private void Dispose(bool disposing)
        {
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    // Restores the snapshot instead of popping, so disposing out of order still
                    // ends on this scope's predecessor.
                    _asyncLocalScopeStack.Value = _previousScopeStack;
                }

                this._isDisposed = true;
            }
        }

        /// <summary>
        /// Disposes this scope, reverting to the previous scope
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
