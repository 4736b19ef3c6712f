// Interface the code implements and calls; written from its implementors (NotSupportedDesktopSignInHandlerFactory.cs).
using PriraTor.Core.Integrations.Connectors.Authentication.OAuth2;

namespace PriraTor.Core.Integrations.Connectors;

public interface IDesktopSignInHandlerFactory
{
    DesktopSignInHandler Create(IntPtr owner_handle);
}
