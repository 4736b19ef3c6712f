/*
 * Carries a database outcome as success with a value or failure with a message. Success sets Ok
 * and Value; Failure leaves Ok false and Value at its default, setting only ErrorMessage. Setters
 * are private, so callers outside the class read but never change them.
 */
namespace PriraTor.AuthorityServer.Database;

public class DbResult<T>
{
    public bool Ok { get; private set; }


    public T? Value { get; private set; }


    public string? ErrorMessage { get; private set; }




    public static DbResult<T> Success(T value)
    {
        return new DbResult<T>
        {
            Ok = true,
            Value = value
        };
    }




    public static DbResult<T> Failure(string error_message)
    {
        return new DbResult<T>
        {
            Ok = false,
            ErrorMessage = error_message
        };
    }
}
