// Written for the build (not shipped): the exception helper the desktop client's (210) forms call, written from its callers.
using System;

namespace PriraTor.Exceptions;

public static class ExceptionHandler
{
    /// <summary>
    /// The value of <paramref name="action"/>, or <paramref name="value_on_exception"/> when it throws (the exception
    /// is swallowed: a check that cannot be made counts as its default).
    /// </summary>
    public static T Ignore<T>(Func<T> action, T value_on_exception)
    {
        try
        {
            return action();
        }
        catch (Exception)
        {
            return value_on_exception;
        }
    }
}
