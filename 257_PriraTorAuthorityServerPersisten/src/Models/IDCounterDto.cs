/*
 * Mutable record of a named counter, holding its type, step, prefix, padding width and current
 * value, with a creation time and an optional disabled flag.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class IDCounterDto
  {
    public int Id { get; set; }
    public string CounterName { get; set; }
    public int CounterType { get; set; }
    public int Step { get; set; }
    public string Prefix { get; set; }
    public int PaddingWidth { get; set; }
    /// <summary>
    /// CurrentValue is a long, while Step is an int.
    /// </summary>
    public long CurrentValue { get; set; }
    public DateTimeOffset Created { get; set; }
    public bool? Disabled { get; set; }
  }
}
