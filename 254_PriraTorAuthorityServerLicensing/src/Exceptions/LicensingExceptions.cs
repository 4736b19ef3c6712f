// Written for the build: the exceptions LicensePoolData throws and LicenseController.HandleException
// maps to 409 (ConflictException) and 404 (NotFoundException).
namespace PriraTor.AuthorityServer.Licensing.Exceptions
{
    /// <summary>
    /// The request clashes with what is stored, such as a pool name that is already taken.
    /// </summary>
    public class ConflictException : Exception
    {
        public ConflictException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The pool, licence file or client that the request names does not exist.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }
}
