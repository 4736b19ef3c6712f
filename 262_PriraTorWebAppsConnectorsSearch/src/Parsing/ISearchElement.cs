// Missing from the shipped part: the common face of parsed conditions and and/or groupings.
namespace PriraTor.WebApps.Connectors.Search.Parsing
{
  public interface ISearchElement
  {
  }
}
