/*
 * An Exception that only carries a message and adds no members of its own.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    #endregion Using Directives

    public class UnauthorisedException : Exception
    {
        public UnauthorisedException(string message) : base(message)
        {
        }
    }
}
