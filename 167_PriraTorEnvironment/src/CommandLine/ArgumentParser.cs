/*
 * Defines command-line arguments (switches with optional parameters, and switchless positional
 * arguments), parses a command line against them, and builds help text. Callers register
 * ArgumentDetails through the Add methods, and examples through AddUsage, before calling Parse.
 * Parse records its outcome in those registered objects: it sets Provided or ProvidedInvalid and
 * fills Values. Problems go into the returned ParseResult's Exceptions and are logged as warnings.
 * HelpText reads the same Arguments and ExampleUsage lists in registration order.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Environment.CommandLine {
  public class ArgumentParser {
    public const string GENERAL_OPTIONS_CAPTION = "General Options";
    private readonly ILogger _logger;
    private string _defaultHelpCategory;

      /// <summary>
      /// default_help_category fills in any empty category passed to AddComplex.
      /// throw_parse_exceptions makes Parse throw its first error instead of only collecting
      /// errors. Without a logger, warnings go to NullLogger and are dropped.
      /// </summary>
      public ArgumentParser(string default_help_category = "", bool throw_parse_exceptions = false, ILogger? logger = null) {
      _defaultHelpCategory = default_help_category;
      ExampleUsage         = new List<UsageExample>(10);
      Arguments            = new List<ArgumentDetails>(20);
      ThrowParseExceptions = throw_parse_exceptions;

      _logger              = logger ?? NullLogger.Instance;
    }

    public bool          ThrowParseExceptions { get; set; }

    public ArgumentDetails AddComplex(string id, IEnumerable<ArgumentSwitch>? switches,
                                      string help_description = "", string help_category = "",
                                      int min_parameters = 0, int max_parameters = 0,
                                      IEnumerable<string>? parameter_names = null,
                                      int switchless_priority = 0,
                                      bool show_in_help = true) {
      // With no switches and a non-blank id, the id itself becomes the only switch, matched
      // ignoring case. With no switches and a blank id, null is passed on.
      if ((switches == null) && !string.IsNullOrWhiteSpace(id)) switches = new List<ArgumentSwitch> { new ArgumentSwitch(id, StringComparison.CurrentCultureIgnoreCase) };
      if (string.IsNullOrEmpty(help_category)) help_category             = _defaultHelpCategory;
      ArgumentDetails arg = new ArgumentDetails(id, switches, help_description, help_category, min_parameters, max_parameters, parameter_names, switchless_priority, show_in_help);
      Arguments.Add(arg);
      return arg;
    }

    /// <summary>
    /// The id is the switch text with its leading hyphens trimmed, so "--verbose" gets the id
    /// "verbose" and Argument("verbose") finds it. The switch takes no parameters and matches
    /// ignoring case.
    /// </summary>
    public ArgumentDetails AddSwitch(string switch_text, string help_description = "", string help_category = "", bool show_in_help = true) {
      List<ArgumentSwitch> switches = new List<ArgumentSwitch> { new ArgumentSwitch(switch_text, StringComparison.CurrentCultureIgnoreCase) };
      return AddComplex(switch_text.TrimStart('-'), switches, help_description, help_category, 0, 0, null, 0, show_in_help);
    }

    /// <summary>
    /// Same as AddSwitch, but passes parameter_name as the only entry in parameter_names.
    /// </summary>
    public ArgumentDetails AddParameterSwitch(string switch_text, string parameter_name, string help_description = "", string help_category = "", bool show_in_help = true) {
      List<ArgumentSwitch> switches = new List<ArgumentSwitch> { new ArgumentSwitch(switch_text, StringComparison.CurrentCultureIgnoreCase) };
      return AddComplex(switch_text.TrimStart('-'), switches, help_description, help_category, 0, 0, new[] { parameter_name }, 0, show_in_help);
    }

    /// <summary>
    /// The Exact variants compare with CurrentCulture, so case matters and "-V" and "-v" are
    /// different switches.
    /// </summary>
    public ArgumentDetails AddSwitchExact(string switch_text, string help_description = "", string help_category = "", bool show_in_help = true) {
      List<ArgumentSwitch> switches = new List<ArgumentSwitch> { new ArgumentSwitch(switch_text, StringComparison.CurrentCulture) };
      return AddComplex(switch_text.TrimStart('-'), switches, help_description, help_category, 0, 0, null, 0, show_in_help);
    }

    public ArgumentDetails AddParameterSwitchExact(string switch_text, string parameter_name, string help_description = "", string help_category = "", bool show_in_help = true) {
      List<ArgumentSwitch> switches = new List<ArgumentSwitch> { new ArgumentSwitch(switch_text, StringComparison.CurrentCulture) };
      return AddComplex(switch_text.TrimStart('-'), switches, help_description, help_category, 0, 0, new[] { parameter_name }, 0, show_in_help);
    }

    public UsageExample AddUsage(string example, string description) {
      // Puts the running executable's file name in front of the example, in quotes when it
      // contains a space, so the example reads as a full command line.
      string process_name = Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
      if (process_name.Contains(" ")) process_name = "\"" + process_name + "\"";
      example                              = process_name + " " + example;
      UsageExample                      u  = new UsageExample { Example = example, Description = description };
      ExampleUsage.Add(u);
      return u;
    }

    public List<ArgumentDetails>       Arguments     { get; set; }
    public List<UsageExample>          ExampleUsage  { get; set; }

    public bool                        Contains(string id) { return Argument(id) != null; }

    /// <summary>
    /// Matches the id ignoring case. If two arguments share an id, the first one registered wins.
    /// </summary>
    public ArgumentDetails?              Argument(string id) { return Arguments.FirstOrDefault(arg => arg.Id.Equals(id, StringComparison.CurrentCultureIgnoreCase)); }

    public ParseResult Parse(string command_line) {
      // A null command line gives an empty result with Succeeded true. Otherwise the line is split
      // on spaces, blank pieces are dropped and surrounding quotes are stripped before the token
      // overload runs.
      if (command_line == null) return new ParseResult();
      return Parse(command_line.SplitExtended(" ").Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.StripSurroundingQuotes()));
    }
    public virtual ParseResult Parse(IEnumerable<string> args) {
      if (args == null) return new ParseResult();
      ParseResult     result        = new ParseResult();

      // check for combined switches and expand them out into separate arguments - so "-vx" becomes "-v -x"
      List<string>    expanded_args = new List<string>(args.Count() * 2);
      // Bundled short flags are expanded only when no registered switch has a single-hyphen name
      // longer than two characters. Otherwise a token such as "-abc" could be a real switch.
      bool            expand_short  = !Arguments.Any(arg => arg.Switches.Any(s => s.Name.StartsWith("-") && !s.Name.StartsWith("--") && s.Name.Length > 2));

      // change any EN-Dash' into regular hyphens - some copy/paste operations will convert command line hyphen's into en-dashes
      args = args.Select(arg => System.Text.RegularExpressions.Regex.Replace(arg, "^–", "-"));
      
      foreach (string arg in args) {
        // For example, "-vx" becomes "-v" and "-x". Tokens starting with "--", and two-character
        // tokens such as "-v", are kept as they are.
        if (expand_short && !arg.StartsWith("--") && arg.StartsWith("-") && arg.Length > 2) {
          expanded_args.AddRange(arg.Substring(1).Select(c => String.Format("-{0}", c)));
        }
        else {
          expanded_args.Add(arg);
        }
      }

      // find switch-less arguments (arguments without a switch character)
      List<ArgumentDetails>      switchless_args   = Arguments.Where(arg =>  !arg.RequiresSwitch      && !arg.Mentioned(expanded_args)).ToList();
      // Switchless arguments are those that need no switch and whose switches do not appear in the
      // tokens. An argument counts as multi-valued when its maximum is unbounded (-1) or greater
      // than its minimum, so it can take a variable number of leftover tokens.
      List<ArgumentDetails>      multi_valued_args = switchless_args.Where(arg =>  arg.MaxParameters == -1   || arg.MaxParameters > arg.MinParameters).ToList();

      // This is thrown even when ThrowParseExceptions is false, because it is a definition error
      // rather than a parse error.
      if (multi_valued_args.Count > 1) throw new ArgumentParserException($"Only one multiple value switchless argument is allowed - currently {multi_valued_args.Count} defined - '{String.Join(", ", multi_valued_args.Select(a => a.Id))}'");

      // check them in the order they're defined (will take the first n args passed in)
      switchless_args                      = switchless_args.Except(multi_valued_args).OrderBy(arg => arg.SwitchlessPriority).ToList();
      // i moves forward past the parameters each argument consumes, and steps back one for a
      // switchless argument.
      for (int i = 0; i < expanded_args.Count; ++i) {
        string arg_name                    = expanded_args[i];
        ArgumentDetails? arg               = null;
        // A hyphen-prefixed token must match some registered switch, otherwise it is reported as
        // unknown.
        if (arg_name.StartsWith("-")) {
          // find argument or generate error
          arg = Arguments.FirstOrDefault(arg => arg.Switches.Any(s => s.Matches(arg_name)));
          if (arg == null) result.Exceptions.Add(new ArgumentParserException("Unknown Argument '" + arg_name + "' found"));
        }
        else {
          // A token without a hyphen can still be a switch, for example when a switch was
          // registered without one.
          arg = Arguments.FirstOrDefault(arg => arg.Switches.Any(s => s.Matches(arg_name)));
          if (arg == null) {
            // not an argument name - check if it's just a parameter
            arg = switchless_args.FirstOrDefault(arg => !arg.Provided)
               ?? multi_valued_args.FirstOrDefault(arg => !arg.Provided);
            // No unfilled switchless argument is left to take this token.
            if (arg == null) {
              result.Exceptions.Add(new ArgumentParserException("Orphaned Parameter '" + arg_name + "' found"));
            }
            else {
              // Parameters are collected from index i+1, so stepping back one makes this token the
              // switchless argument's first value. For example, with a switchless argument of min
              // 1 and max 1 and tokens ["a.txt"], i becomes -1, the scan takes index 0 and i ends
              // at 0.
              --i; // process it again as switch-less arg
            }
          }
        }

        if (arg != null) {
          // A repeated argument is reported as a duplicate, and the values from its first
          // occurrence are kept.
          if (arg.Provided) {
            result.Exceptions.Add(new ArgumentParserException("Duplicate argument '" + arg_name + "' found", arg));
          }
          else {
            // check we have enough parameters to satisfy the minimum parameter count for the argument
            if (arg.MinParameters == 0 && arg.MaxParameters == 0) {
              // A plain flag only needs to be marked as provided.
              arg.Provided = true;
            }
            else if (i + arg.MinParameters >= expanded_args.Count) {
              // For example, "-o" at index 2 of 3 tokens with MinParameters 1 gives 2+1 >= 3, so
              // 2+1+1-3 = 1 parameter is missing. Provided stays false.
              result.Exceptions.Add(new ArgumentParserException($"Argument '{arg.Id} ({arg_name})' is missing {i + arg.MinParameters + 1 - expanded_args.Count} parameter(s)", arg));
              arg.ProvidedInvalid = true;
            }
            else {
              // provider parameters for the argument (the ones after the argument name)
              arg.Provided                 = true;
              i                           += arg.Values.Count;
              // This is an exclusive end index, so at most MaxParameters tokens after the switch
              // are scanned. For example, with i=0, max 2 and 5 tokens, the end is 3 and indices 1
              // and 2 are scanned. A maximum of -1 scans to the end.
              int end_param_index          = Math.Min(expanded_args.Count, i + 1 + arg.MaxParameters);
              if (arg.MaxParameters == -1) end_param_index = expanded_args.Count;
              for (int param_index = i + 1; param_index < end_param_index; ++param_index) {
                // Tokens up to MinParameters are taken even if they look like switches. Beyond
                // that, scanning stops at the first token that matches a registered switch. For
                // example, "--in a b -v" with min 1 and max -1 takes "a" and "b" and stops at
                // "-v".
                if (arg.Values.Count < arg.MinParameters || !Arguments.Any(arg => arg.Switches.Any(s => s.Matches(expanded_args[param_index])))) {
                  arg.Values.Add(expanded_args[param_index]);
                  // Advancing i makes the main loop skip the consumed tokens.
                  ++i;
                }
                else {
                  // Setting param_index to the end index ends the loop.
                  param_index = end_param_index; // exit out of the loop
                }
              }
            }
          }
        }

        // In throwing mode, the first error recorded is thrown once the token that caused it has
        // been handled.
        if (ThrowParseExceptions && (result.Exceptions.Count > 0)) throw result.Exceptions.First();
      }

      if (result.Exceptions.Any()) result.Exceptions.ForEach(e => _logger.LogWarning(e.Message));
      return result;
    }

    /// <summary>
    /// Builds the usage block and the argument block with separate TextColumnFormatter instances,
    /// each wrapped to max_total_width, and puts the usage block first.
    /// </summary>
    public string HelpText(int max_total_width) {
      TextColumnFormatter formatter = new TextColumnFormatter();
      const string        main_indent = "  ";
      const string        sub_indent  = "    ";
      const string        sub_indent_text = "      ... ";

      string              example_usage_text = string.Empty;
      if (ExampleUsage?.Count > 0) {
        formatter.AddBlank();
        formatter.Add($"{main_indent}Usage:");
        foreach(UsageExample u in ExampleUsage) {
          formatter.Add($"{sub_indent}> {u.Example}");
          formatter.Add($"{sub_indent_text}{u.Description}");
        }
        example_usage_text = formatter.Text(max_total_width);
        formatter          = new TextColumnFormatter();
      }

      string? help_category = null;
      foreach(ArgumentDetails arg in Arguments.Where(a => a.ShowInHelp)) {
        // A heading is written whenever the category differs, ignoring case, from the previous
        // shown argument's category. Arguments in one category therefore need to be registered
        // next to each other to share a heading. A blank line comes before each new category, and
        // the heading is left out when the category is blank.
        if (!String.Equals(help_category, arg.HelpCategory, StringComparison.CurrentCultureIgnoreCase)) {
          formatter.AddBlank();
          if (!string.IsNullOrWhiteSpace(arg.HelpCategory)) formatter.Add($"{main_indent}{arg.HelpCategory}");
          help_category = arg.HelpCategory;
        }

        // Empty switch names are skipped. For example, switches "--verbose" and "-V" produce
        // "--verbose, -V".
        string switches = string.Join(", ", arg.Switches.Select(s => s.Name).Where(n => n.Length > 0));
        formatter.Add($"{sub_indent}{switches}{arg.ParameterNameHelp}", arg.HelpDescription);
      }

      return example_usage_text + formatter.Text(max_total_width);
    }
  }

  /// <summary>
  /// Carries the ArgumentDetails an error relates to. It is null for unknown tokens and orphaned
  /// parameters.
  /// </summary>
  public class ArgumentParserException : Exception {
    public ArgumentDetails? Argument { get; private set; }
    public ArgumentParserException() { }
    public ArgumentParserException(string message, ArgumentDetails? argument = null) : base(message) { Argument = argument; }
    public ArgumentParserException(string message, Exception inner_exception, ArgumentDetails? argument = null) : base(message, inner_exception) { Argument = argument; }
  }
}
