/*
 * A projection failure type; because it derives from InvalidOperationException, existing catch
 * blocks for that type also catch it.
 */
namespace PriraTor.WebApps.Common.Application.Denormaliser;

public class ProjectionException : InvalidOperationException
{
    public ProjectionException(string message) : base(message)
    {
    }
    public ProjectionException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
