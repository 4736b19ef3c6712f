/*
 * Pairs a success flag with an error message; the generic form adds a typed result value.
 */
namespace PriraTor.Connectors.Xero.Library;

public class ApiResult {
    public bool Succeeded { get; set; }
    public string ErrorMessage { get; set; }
}

public class ApiResult<T> : ApiResult {
    public T Value { get; set; }
}
