/*
 * Exception that carries only a caller-supplied message and no inner exception.
 */
using System;

namespace PriraTor.Connectors.Laserfiche.Library
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message)
        {
        }
    }
}
