/*
 * Registers help and version switches on the given parser in the constructor, so the object must
 * be created before Parse runs. After parsing, ApplyActions acts on whichever of those switches
 * was provided, and subclasses decide how the output is shown. The display name and version come
 * from the entry assembly. When there is no entry assembly, they come from this library's
 * assembly.
 */
using System.Reflection;

namespace PriraTor.Environment.CommandLine {
  public abstract class StandardArgumentsBase {
    protected ArgumentParser _argumentParser;

    public ArgumentDetails HelpArgument    { get; set; }
    public ArgumentDetails VersionArgument { get; set; }

    public StandardArgumentsBase(ArgumentParser parser, string verb_switch_prefix = "--") {
      _argumentParser = parser;
      HelpArgument    = parser.AddSwitch(verb_switch_prefix + "help"   ,  "Displays this help screen", show_in_help: true).AndExact("-h").AndExact("-H").AndExact("-?");
      VersionArgument = parser.AddSwitch(verb_switch_prefix + "version",  "Displays the version of this application", show_in_help: true).AndExact("-v");
    }

    /// <summary>
    /// Version is shown before help when both are given. The method always returns true.
    /// </summary>
    public virtual bool ApplyActions() {
      if (VersionArgument.Provided) DisplayVersion();
      if (HelpArgument.Provided) DisplayHelp();
      return true;
    }

    public virtual bool BuiltInActionProvided => VersionArgument.Provided || HelpArgument.Provided;

    protected abstract void DisplayVersion();
    protected abstract void DisplayHelp();

    protected Assembly GetPrimaryAssembly() { return Assembly.GetEntryAssembly() ?? typeof(StandardArgumentsBase).Assembly; }

    protected string GetAssemblyDescription(Assembly assembly) {
      // Returns " - " plus the assembly description so it can be appended to the name, or an empty
      // string when there is no description attribute.
      var desc = (assembly == null) ? null : assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false).OfType<AssemblyDescriptionAttribute>().FirstOrDefault();
      if (desc == null) return string.Empty;
      return " - " + desc.Description;
    }

    protected string GetDisplayName() {
      Assembly assembly = GetPrimaryAssembly();
      string   desc     = GetAssemblyDescription(assembly);
      // For example, an assembly named "MyTool" with description "Does things" gives "MyTool -
      // Does things".
      return assembly.GetName().Name + desc;
    }

    protected string GetDisplayVersion() { 
      Assembly assembly = GetPrimaryAssembly();
      return assembly.GetName().Version.ToString();
    }
  }
}
