/*
 * Fills the desktop sign-in factory role where no sign-in window can be shown. Every Create call
 * throws, whatever owner handle is passed.
 */
using PriraTor.Core.Integrations.Connectors.Authentication.OAuth2;
using PriraTor.Core.Integrations.Connectors.Authentication.OAuth2.Win;

namespace PriraTor.Core.Integrations.Connectors;

class NotSupportedDesktopSignInHandlerFactory : IDesktopSignInHandlerFactory
{
    public DesktopSignInHandler Create(IntPtr owner_handle)
    {
        throw new Drarivan.NotateXpressSdk.NotSupportedException("Unable to create DesktopSignInHandler in this context (most likely there is no UI)");
    }
}
