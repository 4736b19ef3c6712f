/*
 * Represents the outcome of a client call as a status plus an optional error message, and a
 * generic subclass also carries a value. The static factories set the status and message together,
 * so callers do not have to assemble results by hand. Success and Cancelled are computed from
 * Status each time they are read and are never stored. AsType turns an untyped result into a typed
 * one, so a failure from one step can be returned from a method whose result type is different.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library
{
   public class FlexClientResult
   {
      public ResultStatus Status { get; init; }

      /// <summary>
      /// Error and Unauthorised results read as false here. There is no separate flag for them, so
      /// callers compare Status directly.
      /// </summary>
      public bool Success => Status == ResultStatus.Success;
      public bool Cancelled => Status == ResultStatus.Cancelled;
      public string ErrorMessage { get; init; }

      /// <summary>
      /// Only Status and ErrorMessage are copied, and Value stays at default(T). For example,
      /// Error("x").AsType&lt;Document&gt;() gives Status Error, ErrorMessage "x" and Value null.
      /// This is meant for passing on a failed or cancelled outcome.
      /// </summary>
      public FlexClientResult<T> AsType<T>()
      {
         return new FlexClientResult<T>
         {
            ErrorMessage = ErrorMessage,
            Status = Status
         };
      }

      public static FlexClientResult Ok()
      {
         // ErrorMessage stays null on success.
         return new FlexClientResult()
         {
            Status = ResultStatus.Success
         };
      }

      /// <summary>
      /// Forwards to the generic class, so callers can write FlexClientResult.Ok(x) and have T
      /// inferred.
      /// </summary>
      public static FlexClientResult<T> Ok<T>(T value)
      {
         return FlexClientResult<T>.Ok(value);
      }

      public static FlexClientResult Cancel(string error_message)
      {
         return new FlexClientResult()
         {
            Status = ResultStatus.Cancelled,
            ErrorMessage = error_message
         };
      }

      public static FlexClientResult<T> Cancel<T>(string error_message)
      {
         return FlexClientResult<T>.Cancel(error_message);
      }

      public static FlexClientResult Error(string error_message)
      {
         return new FlexClientResult()
         {
            Status = ResultStatus.Error,
            ErrorMessage = error_message
         };
      }

      public static FlexClientResult Unauthorised(string error_message)
      {
         return new FlexClientResult()
         {
            Status = ResultStatus.Unauthorised,
            ErrorMessage = error_message
         };
      }
   }

   public class FlexClientResult<T> : FlexClientResult
   {
      public T Value { get; init; }

      /// <summary>
      /// The new modifier hides the base class's static factories. As a result,
      /// FlexClientResult&lt;T&gt;.Error(...) returns the typed result and not the untyped one.
      /// </summary>
      public static new FlexClientResult<T> Ok(T value)
      {
         return new FlexClientResult<T>()
         {
            Status = ResultStatus.Success,
            Value = value
         };
      }

      public static new FlexClientResult<T> Cancel(string error_message)
      {
         return new FlexClientResult<T>()
         {
            Status = ResultStatus.Cancelled,
            ErrorMessage = error_message
         };
      }

      public static new FlexClientResult<T> Error(string error_message)
      {
         return new FlexClientResult<T>()
         {
            Status = ResultStatus.Error,
            ErrorMessage = error_message
         };
      }

      public static new FlexClientResult<T> Unauthorised(string error_message)
      {
         return new FlexClientResult<T>()
         {
            Status = ResultStatus.Unauthorised,
            ErrorMessage = error_message
         };
      }
   }
}
