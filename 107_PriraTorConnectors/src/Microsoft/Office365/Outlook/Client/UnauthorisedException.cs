/*
 * Exception type that carries only a message, passed to the base Exception.
 */
using System;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client
{
    public class UnauthorisedException : Exception
    {
        public UnauthorisedException(string message) : base(message)
        {
        }
    }
}
