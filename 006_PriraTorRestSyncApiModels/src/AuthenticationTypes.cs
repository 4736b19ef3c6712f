/*
 * Kinds of authentication. Their integer positions, 0 to 3, are the JSON discriminator values.
 */
namespace PriraTor.RestSync.Api.Models;

public enum AuthenticationTypes
{
    None,
    Basic,
    OAuth20,
    JobPac
}
