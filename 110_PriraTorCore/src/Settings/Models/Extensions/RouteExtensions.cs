/*
 * Extension helpers for route configurations. They add new or cloned routes to a collection, look
 * up the current rule, and convert between stored and effective folder paths. Each path getter
 * returns a default under the common data folder when the setting is blank, and otherwise returns
 * the stored value with environment variables expanded. Each setter stores empty when given the
 * exact default text, and otherwise stores the value with environment variables un-expanded. A
 * last helper maps the separator type and barcode types to a document detection method.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Environment.Windows;
using PriraTor.IO;
using DetectionMethods = PriraTor.Configuration.Models.DocumentDetectionMethods;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Settings.Models.Extensions
{
    public static class RouteExtensions
    {
        /// <summary>
        /// The defaults are relative and still contain the &lt;&lt;ROUTE&gt;&gt; placeholder; the
        /// getters combine them with the common data folder but do not replace the placeholder.
        /// </summary>
        const string DEFAULT_AUDIT_PATH = @"Routing\Audit\<<ROUTE>>";
        const string DEFAULT_BARCODE_ROUTE_EXCEPTIONS_DIRECTORY = @"Output\<<ROUTE>>\Barcode1_Exceptions";
        const string DEFAULT_ERROR_PATH = @"Routing\Errors\<<ROUTE>>";
        const string DEFAULT_SOURCE_PATH = @"Routing\Input";


        public static RouteConfiguration AddNew(this PrimaryConfigurationCollection<RouteConfiguration> collection, string new_name, string copy_from_name = null)
        {
            RouteConfiguration route = null;

            // A null or empty copy_from_name creates a blank route stamped with the current meta
            // data; otherwise the named route is cloned under the new name.
            if (!string.IsNullOrEmpty(copy_from_name))
            {
                route = collection[copy_from_name].CloneAsNew(new_name);
            }
            else
            {
                route = new RouteConfiguration()
                {
                    Meta = PrimaryMetaSettings.Now(),
                    Name = new_name
                };
            }

            // The route is added to the collection before it is returned, so the caller gets the
            // stored instance.
            collection.Add(route);

            return route;
        }

        public static RouteRuleConfiguration CurrentRule(this RouteConfiguration route)
        {
            // Returns null when no rule matches the current rule name.
            return route.RoutingRules.ItemOrNullByName(route.CurrentRuleName);
        }

        public static string GetAuditPathOrDefault(this RouteConfiguration route, AppContext app_context)
        {
            if (string.IsNullOrWhiteSpace(route.AuditPath))
            {
                // Blank or whitespace-only settings fall back to the default, so an empty
                // PathSetting means the default is used.
                return PathUtil.Combine(app_context.CommonDataFolder, DEFAULT_AUDIT_PATH);
            }
            else
            {
                // A value such as "%TEMP%\Audit" comes back with %TEMP% replaced by the real
                // folder.
                return System.Environment.ExpandEnvironmentVariables(route.AuditPath);
            }
        }

        public static void SetAuditPathOrEmptyIfDefault(this RouteConfiguration route, AppContext app_context, string value)
        {
            // Only an exact, case-sensitive match with the default constant is stored as empty;
            // any other value is kept with its environment variables un-expanded, to be expanded
            // again by the getter.
            route.AuditPath = DEFAULT_AUDIT_PATH == value ? PathSetting.Empty : new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(value, true));
        }

        public static string GetBarcodeRouteExceptionsDirectoryOrDefault(this RouteConfiguration route, AppContext app_context)
        {
            if (string.IsNullOrWhiteSpace(route.BarcodeRouteExceptionsDirectory))
            {
                return PathUtil.Combine(app_context.CommonDataFolder, DEFAULT_BARCODE_ROUTE_EXCEPTIONS_DIRECTORY);
            }
            else
            {
                return System.Environment.ExpandEnvironmentVariables(route.BarcodeRouteExceptionsDirectory);
            }
        }

        public static void SetBarcodeRouteExceptionsDirectoryOrEmptyIfDefault(this RouteConfiguration route, AppContext app_context, string value)
        {
            route.BarcodeRouteExceptionsDirectory = DEFAULT_BARCODE_ROUTE_EXCEPTIONS_DIRECTORY == value ? PathSetting.Empty : new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(value, true));
        }

        public static bool BarcodeExceptionRoutingEnabled(this RouteConfiguration route, AppContext app_context)
        {            
            // Both the flag and a non-blank resolved directory are required, and the directory
            // check includes the default fallback.
            return route.BarcodeRouteExceptions && !string.IsNullOrWhiteSpace(GetBarcodeRouteExceptionsDirectoryOrDefault(route, app_context));
        }

        public static string GetErrorPathOrDefault(this RouteConfiguration route, AppContext app_context)
        {
            if (string.IsNullOrWhiteSpace(route.ErrorPath))
            {
                return PathUtil.Combine(app_context.CommonDataFolder, DEFAULT_ERROR_PATH);
            }
            else
            {
                return System.Environment.ExpandEnvironmentVariables(route.ErrorPath);
            }
        }

        public static void SetErrorPathOrEmptyIfDefault(this RouteConfiguration route, AppContext app_context, string value)
        {
            route.ErrorPath = DEFAULT_ERROR_PATH == value ? PathSetting.Empty : new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(value, true));
        }

        public static string GetSourcePathOrDefault(this RouteConfiguration route, AppContext app_context)
        {
            if (string.IsNullOrWhiteSpace(route.SourcePath))
            {
                return PathUtil.Combine(app_context.CommonDataFolder, DEFAULT_SOURCE_PATH);
            }
            else
            {
                return System.Environment.ExpandEnvironmentVariables(route.SourcePath);
            }
        }

        public static void SetSourcePathOrEmptyIfDefault(this RouteConfiguration route, AppContext app_context, string value)
        {
            route.SourcePath = DEFAULT_SOURCE_PATH == value ? PathSetting.Empty : new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(value, true));
        }

        /// <summary>
        /// Maps route settings to a detection method; only the barcode separator type also looks at
        /// the barcode types.
        /// </summary>
        public static DocumentDetectionMethods DocumentDetectionMethods(this RouteConfiguration route)
        {
            switch (route.SeparatorType)
            {
                case RouteSeparatorType.BlankPage:
                    return DetectionMethods.BlankPage;

                case RouteSeparatorType.Dbcp:
                    return DetectionMethods.Dbcp;

                case RouteSeparatorType.Barcode:
                    // The two all-inclusive barcode sets get their own methods; every other
                    // barcode selection maps to plain Barcode.
                    if (route.BarcodeTypes == BarcodeType.extUPCD_All)
                    {
                        return DetectionMethods.BarcodeExtendedUpc;
                    }
                    else if (route.BarcodeTypes == BarcodeType.pdf417All)
                    {
                        return DetectionMethods.BarcodeAllPdf417;
                    }
                    else
                    {
                        return DetectionMethods.Barcode;
                    }

                case RouteSeparatorType.Other:
                // Unknown separator values are treated the same as Other.
                default:
                    return DetectionMethods.Other;
            }
        }
    }
}
