/*
 * Authentication kinds with explicit values, each matching one AuthenticationProfile subclass.
 */
namespace PriraTor.RestSync.Domain.Enums;

public enum AuthenticationTypes
{
    None = 0,
    Basic = 1,
    OAuth20 = 2,
    JobPac = 3
}
