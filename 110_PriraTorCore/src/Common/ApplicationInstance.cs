/*
 * Keeps process-wide identity and paths in static state. SetApplicationInfo must run first,
 * because the instance and name setters and RefreshTempFolderLocation all dereference
 * ApplicationInfo. Each identity change swaps in a new ApplicationInfo and then recomputes the
 * temp and common data folders from it. SetApplicationFolders is independent, but it must run
 * before ApplicationFolders is read, which otherwise throws.
 */
using System;
using System.IO;
using PriraTor.Configuration.Models;
using PriraTor.IO;

namespace PriraTor.Core.Common;

public class ApplicationInstance
{
    public static IApplicationInfo ApplicationInfo { get; private set; } = null;

    static IApplicationFolders _applicationFolders;
    
    public static IApplicationFolders ApplicationFolders => _applicationFolders ?? throw new InvalidOperationException( "ApplicationFolders has not been initialised" ); 
    
    public static string LogFilePath { get; set; } = string.Empty;

    public static bool RunningAsServiceOrConsole { get; set; } = false;
    
    public static bool SuppressDialogs { get; set; }

    public static ApplicationErrors Errors { get; } = new ApplicationErrors();

    public static string TempFolder { get; private set; } = null;
    
    public static string DefaultCommonDataFolder { get; private set; } = null;

    public static void SetApplicationInfo( string application_name, ExecutableInfo main_executable )
    {
        var query = new AssemblyVersionQuery();

        // The instance number starts at 1; SetInstanceNumber can raise it later.
        ApplicationInfo = new ApplicationInfo( application_name, 1, query.Version, main_executable );

        RefreshInstanceNames();

        // Only the revision part of the version is handed to the settings layer as the current
        // build.
        PrimaryMetaSettings.CurrentBuildVersion = ApplicationInfo.Version.Revision;
    }

    internal static void SetInstanceNumber( int instance_number )
    {
        // Zero or negative values are clamped to 1, which gives the name with no suffix.
        if( instance_number < 1 )
            instance_number = 1;

        ApplicationInfo = ApplicationInfo.WithInstanceNumber( instance_number );

        RefreshInstanceNames();
    }
    
    static void RefreshInstanceNames()
    {
        RefreshTempFolderLocation();

        // Built from ProductInstanceName rather than the application name, so
        // SetServerApplicationName and SetToolsApplicationName leave this folder unchanged.
        DefaultCommonDataFolder = PathUtil.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.CommonApplicationData ), 
                                                    ApplicationInfo.OrganisationName, ApplicationInfo.ProductInstanceName );
    }

    public static void RefreshTempFolderLocation()
    {
        // Named after ApplicationInstanceName, so instances with different numbers get different
        // temp folders.
        TempFolder = PathUtil.Combine( Path.GetTempPath(), ApplicationInfo.ApplicationInstanceName );
    }

    internal static void SetServerApplicationName( string application_name )
    {
        ApplicationInfo = ApplicationInfo.WithApplicationName( application_name );

        RefreshInstanceNames();
    }

    public static void SetToolsApplicationName()
    {
        ApplicationInfo = ApplicationInfo.WithApplicationName( "PriraTor Tools" );

        RefreshInstanceNames();
    }

    public static void SetApplicationFolders( string application_path )
    {
        _applicationFolders = new ApplicationFolders( application_path );
    }
}
