/*
 * Groups the search type, term and property name for one search criterion.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library
{
   public class SearchParameter
   {
      public SearchTypes SearchType { get; set; }

      public string Term { get; set; }

      public string Property { get; set; }
   }
}
