/*
 * One spelling of an argument's switch, together with the string comparison used to match it
 * against a command-line token.
 */
namespace PriraTor.Environment.CommandLine {
  public class ArgumentSwitch {
    public ArgumentSwitch(string name, StringComparison comparison) { Name = name; Comparison = comparison; }
    ///<summary>switch text such as -v or --verbose</summary>
    public string Name { get; }
    ///<summary>whether the switches is case sensitive or not</summary>
    public StringComparison Comparison { get; }

    /// <summary>
    /// Compares the whole string, so "--verb" does not match "--verbose".
    /// </summary>
    public bool Matches(string name) { return string.Equals(Name, name, Comparison); }

    /// <summary>
    /// Builds switches from two comma-separated lists, case-sensitive ones first. A null or blank
    /// list adds nothing. Names are not trimmed, so "-a, -b" yields " -b".
    /// </summary>
    public static List<ArgumentSwitch> CreateList(string? case_sensitive_switches, string? case_insensitive_switches) {
      List<ArgumentSwitch> switches = new List<ArgumentSwitch>();
      if (!string.IsNullOrWhiteSpace(case_sensitive_switches)) switches.AddRange(case_sensitive_switches.Split(',').Select(n => new ArgumentSwitch(n, StringComparison.CurrentCulture)));
      if (!string.IsNullOrWhiteSpace(case_insensitive_switches)) switches.AddRange(case_insensitive_switches.Split(',').Select(n => new ArgumentSwitch(n, StringComparison.CurrentCultureIgnoreCase)));
      return switches;
    }
  }
}
