/*
 * Options for the view lookup; DisplayIds defaults to false, which leaves view ids out of the
 * labels.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions
{
    #region Using Directives

    #endregion Using Directives

    internal record ViewLookupProviderSettings
    {
        public bool DisplayIds { get; init; } = false;
    }
}
