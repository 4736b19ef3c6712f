/*
 * An example command line with its description, listed under Usage in HelpText.
 */
namespace PriraTor.Environment.CommandLine {
  public class UsageExample {
    public required string Example     { get; init; }
    public required string Description { get; init; }
  }
}
