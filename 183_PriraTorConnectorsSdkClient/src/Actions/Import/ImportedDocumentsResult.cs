/*
 * A mutable result for an import action, holding a code and an optional message. It is built by
 * five factories, one each for Accepted, Error, Cancelled, Unauthorised and Forbidden.
 */
namespace PriraTor.Connectors.Sdk.Client.Actions.Import
{
    public sealed class ImportedDocumentsResult
    {
        public ActionProviderResult Result { get; set; }
        /// <summary>
        /// Left null by Accept and Cancel, and by Unauthorised or Forbidden when they get no
        /// message; Error copies its argument here.
        /// </summary>
        public string ErrorMessage { get; set; }

        public static ImportedDocumentsResult Accept() =>
           new ImportedDocumentsResult()
           {
               Result = ActionProviderResult.Accepted
           };

        public static ImportedDocumentsResult Error(string error_message) =>
          new ImportedDocumentsResult()
          {
              Result = ActionProviderResult.Error,
              ErrorMessage = error_message
          };

        public static ImportedDocumentsResult Cancel() =>
          new ImportedDocumentsResult()
          {
              Result = ActionProviderResult.Cancelled
          };

        public static ImportedDocumentsResult Unauthorised(string error_message = null) =>
          new ImportedDocumentsResult()
          {
              Result = ActionProviderResult.Unauthorised,
              ErrorMessage = error_message
          };

        public static ImportedDocumentsResult Forbidden(string error_message = null) =>
          new ImportedDocumentsResult()
          {
              Result = ActionProviderResult.Forbidden,
              ErrorMessage = error_message
          };
    }
}
