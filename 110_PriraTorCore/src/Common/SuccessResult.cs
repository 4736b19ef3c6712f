/*
 * Carries an operation's info object together with an optional list of error messages, where the
 * list's existence alone decides failure. The static factory and the constructors build either a
 * success around info or a failure seeded with one message. The mutating methods return the same
 * instance so calls can be chained.
 */
namespace PriraTor.Core.Common
{
    public static class SuccessResult
    {
        public static SuccessResult<TInfo> FromInfo<TInfo>(TInfo info) where TInfo : ISuccessResultInfo
        {
            return new SuccessResult<TInfo>(info);
        }

        public static SuccessResult<TInfo> FromError<TInfo>(System.Exception ex) where TInfo : ISuccessResultInfo
        {
            return new SuccessResult<TInfo>(ex);
        }

        public static SuccessResult<TInfo> FromError<TInfo>(string error_message) where TInfo : ISuccessResultInfo
        {
            return new SuccessResult<TInfo>(error_message);
        }
    }

    public class SuccessResult<T> where T : ISuccessResultInfo
    {
        public SuccessResult(T info)
        {
            Info = info;
        }

        public SuccessResult(System.Exception ex)
        {
            AddError(ex);
        }

        public SuccessResult(string error_message)
        {
            AddError(error_message);
        }

        public T Info { get; }

        /// <summary>
        /// The result fails as soon as any error list exists, so AddErrors with an empty sequence
        /// already makes the result report Failed.
        /// </summary>
        public bool Succeeded => ErrorMessages == null;

        public bool Failed => !Succeeded;

        public System.Collections.Generic.List<string> ErrorMessages { get; private set; }

        public SuccessResult<T> ForceSuccess()
        {
            // Clearing the list makes the result succeed; Info is untouched, and it is default for
            // results built from an error.
            ErrorMessages = null;
            return this;
        }

        public SuccessResult<T> AddError(System.Exception ex)
        {
            // Only the exception's Message is kept, not its type or stack trace.
            return AddError(ex.Message);
        }

        public SuccessResult<T> AddError(string error_message)
        {
            if (ErrorMessages == null)
            {
                ErrorMessages = new System.Collections.Generic.List<string>();
            }
            ErrorMessages.Add(error_message);
            return this;
        }

        public SuccessResult<T> AddErrors(System.Collections.Generic.IEnumerable<string> error_messages)
        {
            if (ErrorMessages == null)
            {
                ErrorMessages = new System.Collections.Generic.List<string>();
            }
            ErrorMessages.AddRange(error_messages);
            return this;
        }

        /// <summary>
        /// Infos merge only when both sides have one, through this Info's CombineInfos. The other
        /// result's errors are appended, so the combined result fails if either side failed.
        /// </summary>
        public SuccessResult<T> CombineWith(SuccessResult<T> result)
        {
            if (result.Info is { })
            {
                Info?.CombineInfos(result.Info);
            }
            if (result.Failed)
            {
                if (ErrorMessages == null)
                {
                    ErrorMessages = new System.Collections.Generic.List<string>();
                }

                ErrorMessages.AddRange(result.ErrorMessages);
            }
            return this;
        }

    }
}
