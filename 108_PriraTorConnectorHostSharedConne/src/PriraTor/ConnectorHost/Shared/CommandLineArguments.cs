/*
 * Builds and parses the command line used to start a connector host process from a
 * ConnectorHostOptions. FromOptions writes five name=value pairs separated by spaces. ToOptions
 * reads them back by prefix from the argument array, so the two methods must agree on the argument
 * names defined here. Numeric values are written with the invariant culture.
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace PriraTor.ConnectorHost.Shared;

public static class CommandLineArguments
{
    const string AssemblyPath = "--assembly-path";
    const string ParentProcessId = "--parent-process-id";
    const string ReadyEventWaitHandle = "--ready-event-wait-handle";
    
    const string PortMemoryMapFile = "--port-memory-map-file";
    const string ApplicationPort = "--application-port";

    /// <summary>
    /// The output has a fixed order, for example `--assembly-path="C:\My Dir\a.dll"
    /// --parent-process-id=42 ...`, where only the value containing a space is quoted. ToOptions
    /// does not rely on this order, because it searches each name separately.
    /// </summary>
    public static string FromOptions(ConnectorHostOptions options)
    {
        var string_builder = new StringBuilder();
        
        AppendArgument(string_builder, AssemblyPath, options.AssemblyPath);
        
        string_builder.Append(' ');

        AppendArgument(
            string_builder: string_builder,
            name: ParentProcessId,
            value: options.ParentProcessId.ToString(CultureInfo.InvariantCulture)
        );
        
        string_builder.Append(' ');

        AppendArgument(
            string_builder: string_builder,
            name: ReadyEventWaitHandle,
            value: options.ReadyEventWaitHandleName
        );

        string_builder.Append(' ');

        AppendArgument(
            string_builder: string_builder,
            name: PortMemoryMapFile,
            value: options.PortMemoryMapFileName
        );

        string_builder.Append(' ');

        AppendArgument(
            string_builder: string_builder,
            name: ApplicationPort,
            value: options.ApplicationPort.ToString(CultureInfo.InvariantCulture)
        );

        return string_builder.ToString();
    }

    /// <summary>
    /// A value that contains a space is wrapped in double quotes. GetStringArgument removes a
    /// matching pair of outer quotes when it reads the value back.
    /// </summary>
    static void AppendArgument(StringBuilder string_builder, string name, string value)
    {
        if (value.Contains(' '))
        {
            string_builder.AppendFormat("{0}=\"{1}\"", name, value);
        }
        else
        {
            string_builder.AppendFormat("{0}={1}", name, value);
        }
    }

    /// <summary>
    /// Every argument is required. A missing name, or a numeric argument that does not parse,
    /// throws System.Exception, and no partial options object is returned.
    /// </summary>
    public static ConnectorHostOptions ToOptions(string[] args)
    {
        var assembly_path = GetStringArgument(args, AssemblyPath);
        var parent_process_id = GetInt32Argument(args, ParentProcessId);
        var ready_event_wait_handle = GetStringArgument(args, ReadyEventWaitHandle);
        var port_memory_map_file = GetStringArgument(args, PortMemoryMapFile);
        var application_port = GetInt32Argument(args, ApplicationPort);

        return new ConnectorHostOptions
        {
            AssemblyPath = assembly_path,
            ParentProcessId = parent_process_id,
            ReadyEventWaitHandleName = ready_event_wait_handle,
            PortMemoryMapFileName = port_memory_map_file,
            ApplicationPort = application_port
        };
    }

    /// <summary>
    /// The first argument that starts with "name=" wins, and any later duplicates are ignored. For
    /// `--application-port="8080"` the prefix is removed, then the outer quotes are stripped, which
    /// gives 8080.
    /// </summary>
    static string GetStringArgument(string[] args, string name)
    {
        var expected_prefix = name + "=";

        foreach(var arg in args)
        {
            if(arg.StartsWith(expected_prefix))
            {
                var value = arg.Substring(expected_prefix.Length);

                if(value.StartsWith("\"") && value.EndsWith("\""))
                {
                    return value.Substring(1, value.Length-2);
                }

                return value;
            }
        }

        throw new System.Exception(
            $"Missing required command line argument: Name='{name}'");
    }

    /// <summary>
    /// After the shared string lookup, int.TryParse decides between returning the number and
    /// throwing an exception that includes the rejected text.
    /// </summary>
    static int GetInt32Argument(string[] args, string name)
    {
        var value_string = GetStringArgument(args, name);

        if(int.TryParse(value_string, out var value))
        {
            return value;
        }

        throw new System.Exception(
            $"Command line argument is not a valid integer: Name='{name}' Value='{value_string}'");
    }
}
