using System;

namespace PriraTor.Core.Common
{
    public interface IApplicationInfo
    {
        string ApplicationName { get; }
        string ApplicationInstanceFullName { get; } 
        string ApplicationInstanceName { get; }
        string ApplicationInstanceNameWithSpace { get; }
        string ProductName { get; }
        string ProductInstanceName { get; }
        int InstanceNumber { get; }
        Version Version { get; }
        string FullVersion { get; }
        string MajorAndMinorVersion { get; }
        string RevisionAndBuildVersion { get; }
        string PatchVersion { get; }
        ExecutableInfo MainExecutable { get; }
        string OrganisationName { get; }
        string Copyright { get; }
        string PlatformName { get; }
        DateTime BuildDate { get; }

        /// <summary>
        /// Both With methods return an IApplicationInfo; use the returned instance rather than
        /// assuming the receiver changed.
        /// </summary>
        IApplicationInfo WithInstanceNumber(int instance_number);
        IApplicationInfo WithApplicationName(string application_name);
    }
}
