/*
 * Holds the root repository value for a profile attribute search.
 */
namespace PriraTor.Connectors.NetDocuments.Service.Actions;

internal class RepositoryProfileAttributesSearchSettings
{
  public string RootRepository { get; set; }
}
