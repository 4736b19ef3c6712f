/*
 * Holds a settable connector context shared within a scope through IContextAccessor.
 */
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors
{
    internal sealed class ConnectorContextAccessor : IContextAccessor
    {
        #region IContextAccessor

        public IContext Context { get; set; }

        #endregion
    }
}
