/*
 * Turns PluginHostOptions into one command-line string of space-separated name=value pairs and
 * parses such arguments back into options. FromOptions writes the five fixed names, and ToOptions
 * looks each one up by name, so argument order does not matter. Every one of the five arguments is
 * required.
 */
using System.Text;

namespace PriraTor.PluginHost.Shared;

public static class CommandLineArguments
{
	const string AssemblyPath = "--assembly-path";
	const string ParentProcessId = "--parent-process-id";
	const string ReadyEventWaitHandle = "--ready-event-wait-handle";
	const string PortMemoryMapFile = "--port-memory-map-file";
	const string ApplicationPort = "--application-port";

	/// <summary>
	/// Numbers are written with the invariant culture, so a process id of 42 gives
	/// --parent-process-id=42.
	/// </summary>
	public static string FromOptions(PluginHostOptions options)
	{
		var string_builder = new StringBuilder();

		AppendArgument(string_builder, AssemblyPath, options.AssemblyPath);
		string_builder.Append(' ');
		AppendArgument(string_builder, ParentProcessId, options.ParentProcessId.ToString(System.Globalization.CultureInfo.InvariantCulture));
		string_builder.Append(' ');
		AppendArgument(string_builder, ReadyEventWaitHandle, options.ReadyEventWaitHandleName);
		string_builder.Append(' ');
		AppendArgument(string_builder, PortMemoryMapFile, options.PortMemoryMapFileName);
		string_builder.Append(' ');
		AppendArgument(string_builder, ApplicationPort, options.ApplicationPort.ToString(System.Globalization.CultureInfo.InvariantCulture));

		return string_builder.ToString();
	}

	/// <summary>
	/// A value containing a space is quoted, so my plugin.dll becomes --assembly-path="my
	/// plugin.dll", and GetStringArgument removes those quotes again.
	/// </summary>
	private static void AppendArgument(StringBuilder string_builder, string name, string value)
	{
		// Need to quote the arguments if they contain whitespace because the command line will be split by whitespace.
		if (value.Contains(' '))
		{
			string_builder.AppendFormat("{0}=\"{1}\"", name, value);
		}
		else
		{
			string_builder.AppendFormat("{0}={1}", name, value);
		}
	}

	public static PluginHostOptions ToOptions(string[] args)
	{
		var assemblyPath = GetStringArgument(args, AssemblyPath);
		var parentProcessId = GetInt32Argument(args, ParentProcessId);
		var readyEventWaitHandle = GetStringArgument(args, ReadyEventWaitHandle);
		var portMemoryMapFile = GetStringArgument(args, PortMemoryMapFile);
		var applicationPort = GetInt32Argument(args, ApplicationPort);

		return new PluginHostOptions
		{
			AssemblyPath = assemblyPath,
			ParentProcessId = parentProcessId,
			ReadyEventWaitHandleName = readyEventWaitHandle,
			PortMemoryMapFileName = portMemoryMapFile,
			ApplicationPort = applicationPort
		};
	}

	/// <summary>
	/// The first argument that starts with name= wins, later duplicates are ignored, and a missing
	/// name throws.
	/// </summary>
	static string GetStringArgument(string[] args, string name)
	{
		// The trailing '=' keeps a name from matching a longer name that merely begins with it.
		var arg_name = name + '=';

		foreach (var arg in args)
		{
			if (arg.StartsWith(arg_name))
			{
				var arg_value = arg.Substring(arg_name.Length);
				// Quotes are removed only when the value both starts and ends with one.
				if (arg_value.StartsWith("\"") && arg_value.EndsWith("\""))
				{
					return arg_value.Substring(1, arg_value.Length - 2);
				}
				return arg_value;
			}
		}

		throw new Exception($"Missing required command line argument: Name='{name}'");
	}

	/// <summary>
	/// The string lookup runs first, so a missing argument throws before any parse is tried. Text
	/// that is not an integer also throws.
	/// </summary>
	static int GetInt32Argument(string[] args, string name)
	{
		var arg_value = GetStringArgument(args, name);
		if (Int32.TryParse(arg_value, out var r))
		{
			return r;
		}

		throw new Exception($"Command line argument is not a valid integer: Name='{name}' Value='{arg_value}'");
	}
}
