using System;
using System.Reflection;

namespace PriraTor.Core.Common;

class ApplicationInfo : IApplicationInfo
{
    /// <summary>
    /// The application name doubles as the product name.
    /// </summary>
    public ApplicationInfo( string application_name, int instance_number, Version version, ExecutableInfo main_executable )
        : this( application_name, instance_number, version, main_executable, application_name )
    {
    }

    public string ApplicationName { get; }

    public string ApplicationInstanceFullName { get; }

    public string ApplicationInstanceName { get; }

    public string ApplicationInstanceNameWithSpace { get; }

    public string ProductName { get; private set; }
    
    public string ProductInstanceName { get; private set; }

    public Version Version { get; }

    public string FullVersion { get; }

    public string MajorAndMinorVersion { get; }

    public string RevisionAndBuildVersion { get; }

    public string PatchVersion { get; }

    public string OrganisationName { get; }

    public string Copyright { get; }

    public string PlatformName { get; }

    public DateTime BuildDate { get; }

    public int InstanceNumber { get; private set; } = 1;

    public ExecutableInfo MainExecutable { get; }

    /// <summary>
    /// Every derived string is built here from the inputs. Order matters only where one value uses
    /// another, for example FullVersion before ApplicationInstanceFullName.
    /// </summary>
    public ApplicationInfo( string application_name, int instance_number, Version version, ExecutableInfo main_executable, string product_name )
    {
        ApplicationName = application_name;
        InstanceNumber = instance_number;

        Version = version;

        BuildDate = BuildConstants.BuildDate.DateTime;

        MainExecutable = main_executable;

        ProductName = product_name;

        FullVersion = $"{Version.Major}.{Version.Minor}.{Version.Build}.{Version.Revision}";
        MajorAndMinorVersion = $"{Version.Major}.{Version.Minor}";
        RevisionAndBuildVersion = $"{Version.Build}.{Version.Revision}";
        PatchVersion = $"{Version.Major}.{Version.Minor}.{Version.Build}";

        OrganisationName = "Contoso Capture";

        var assembly = typeof(ApplicationInfo).Assembly;
        Copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;

        // Instance 1 (or lower) adds no suffix. Instance 3 of "PriraTor" gives "PriraTor3" and
        // "PriraTor 3". TrimEnd removes the trailing space when there is no suffix.
        string instance_name_append = instance_number > 1 ? instance_number.ToString() : string.Empty;

        ApplicationInstanceName = application_name + instance_name_append;
        ApplicationInstanceNameWithSpace = ( application_name + " " + instance_name_append ).TrimEnd();

        ApplicationInstanceFullName = ApplicationInstanceName + " - " + FullVersion;

        ProductInstanceName = product_name + instance_name_append;

        // Reports the bitness of the running process, not of the operating system.
        PlatformName = System.Environment.Is64BitProcess ? "64-bit" : "32-bit";
    }

    public IApplicationInfo WithInstanceNumber( int instance_number )
    {
        return new ApplicationInfo( ApplicationName, instance_number, Version, MainExecutable, ProductName );
    }

    public IApplicationInfo WithApplicationName( string application_name )
    {
        // ProductName is kept, so product-based names such as ProductInstanceName do not follow
        // the new application name.
        return new ApplicationInfo( application_name, InstanceNumber, Version, MainExecutable, ProductName );
    }
}
