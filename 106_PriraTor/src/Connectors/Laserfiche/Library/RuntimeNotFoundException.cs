using System;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>The Laserfiche client runtime (its repository access libraries) is not installed on this machine.</summary>
    public class RuntimeNotFoundException : Exception
    {
        public RuntimeNotFoundException(string message, Exception inner_exception = null) : base(message, inner_exception)
        {
        }
    }
}
