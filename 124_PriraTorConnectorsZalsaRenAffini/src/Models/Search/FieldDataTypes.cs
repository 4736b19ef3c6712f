/*
 * Data types a search field can have. Implicit values run from 0 to 2.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Search
{
  public enum FieldDataTypes
  {
    String,
    Boolean,
    Number
  }
}
