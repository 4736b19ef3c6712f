/*
 * Holds client settings, the search result limit and the class names that tag objects. The class
 * names must match the class attribute values that FoundObjects switches on and that the Document
 * and Folder constructors set.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library
{
   public class FlexConstants
   {
      public const string CLIENT_ID = "YOUR_CLIENT_ID";
      public const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
      public const string AUTHORISATION_ENDPOINT = "";
      public const string TOKEN_ENDPOINT = "";

      public const int SEARCH_LIMIT = 200; // How many results to return.

      public const string FLEX_DOCUMENT_TYPE = "com.xerox.xcm.falcon.Document";
      public const string FLEX_FOLDER_TYPE = "com.xerox.xcm.falcon.Folder";
      public const string FLEX_USER_TYPE = "com.xerox.xcm.elf.User";
      public const string FLEX_VERSION_TYPE = "com.xerox.xcm.falcon.Version";
   }
}
