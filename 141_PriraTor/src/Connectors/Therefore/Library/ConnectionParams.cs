/*
 * Credentials for a pooled connection; record equality lets the pool match them.
 */
namespace PriraTor.Connectors.Therefore.Library
{
    public record ConnectionParams
    {
        public string Username { get; init; }
        public string Password { get; init; }
    }
}
