/*
 * Abstracts creation of token repositories behind a single parameterless factory method.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.TokenServices.Persistence
{
    public interface ITokenRepositoryFactory
    {
        ITokenRepository Create();
    }
}
