/*
 * Names the four authentication modes a connection setting can select.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication;

public enum AuthenticationTypes
{
    Basic,
    OpenIdConnect,
    Windows,
    WindowsPassThrough
}
