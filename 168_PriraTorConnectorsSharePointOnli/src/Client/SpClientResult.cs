/*
 * Carries the outcome of a client call: success, or failure with an exception's message. The
 * generic form also carries a value, and implicit conversions let a method return a plain value or
 * a caught exception directly.
 */
using System;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public record SpClientResult(bool Succeeded, string ErrorMessage)
    {
        public static SpClientResult Ok() => new(true, null);

        public static implicit operator SpClientResult(Exception exception) => new(false, exception.Message);
    }

    public record SpClientResult<TValue>(bool Succeeded, TValue Value, string ErrorMessage):
        SpClientResult(Succeeded, ErrorMessage)
    {
        public static implicit operator SpClientResult<TValue>(TValue value) => new (true, value, null);
        
        public static implicit operator SpClientResult<TValue>(Exception exception) => new (false, default, exception.Message);
    }   
}
