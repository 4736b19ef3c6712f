/*
 * Kinds of application service; Default is another name for Routing, with value 1.
 */
namespace PriraTor.Core.Server;

public enum AppServiceType
{
    Unknown = 0,
    Routing = 1,
    Integration = 2,
    Default = Routing
}
