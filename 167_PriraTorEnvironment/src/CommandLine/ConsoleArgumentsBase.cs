/*
 * Console version of the standard arguments. On top of the base class's help and version switches,
 * it registers nologo and verbose switches and writes the logo, version and help to standard
 * output. ApplyActions prints the logo unless nologo was given, then runs the base actions.
 */
namespace PriraTor.Environment.CommandLine {
  public class ConsoleArgumentsBase : StandardArgumentsBase {

    public ArgumentDetails NoLogoArgument  { get; set; }
    public ArgumentDetails VerboseArgument { get; set; }

    public ConsoleArgumentsBase(ArgumentParser parser, string verb_switch_prefix = "--") : base(parser, verb_switch_prefix) {
      NoLogoArgument  = parser.AddSwitch(verb_switch_prefix + "nologo" ,  "Stops the application name from printing", show_in_help: true);
      // "-V" is matched exactly, which keeps it apart from the "-v" that the base class registers
      // for version.
      VerboseArgument = parser.AddSwitch(verb_switch_prefix + "verbose",  "Displays more messages when running this application", show_in_help: true).AndExact("-V");
    }

    public override bool ApplyActions() {
      if (!NoLogoArgument.Provided) DisplayLogo();
      return base.ApplyActions();
    }

    protected override void DisplayVersion() {
      Console.WriteLine(GetDisplayVersion());
    }

    protected virtual void DisplayLogo() {
      Console.WriteLine(GetDisplayName());
    }
    
    protected override void DisplayHelp() {
      // When output is redirected, help is not wrapped to a width. Otherwise it wraps one column
      // short of the buffer width.
      Console.WriteLine(_argumentParser.HelpText(Console.IsOutputRedirected ? int.MaxValue : Console.BufferWidth - 1));
    }
  }
}
