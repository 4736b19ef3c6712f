/*
 * Gives a static forwarding point: the registered ILicensingService becomes Instance, and calls
 * made through a proxy object go to it.
 */
namespace PriraTor.Core.Common;

public class LicensingServiceProxy : ILicensingService
{
  public static ILicensingService Instance { get; private set; }

  /// <summary>
  /// Must run before LoadLicense is called, because Instance is null until then. Registering again
  /// replaces it.
  /// </summary>
  internal static void RegisterProxy(ILicensingService proxy) => Instance = proxy;

  LoadLicenseResult ILicensingService.LoadLicense(string license_file_path, string application_path, string allowed_exe_name, string exe_name, int instance_number, string server_name, string server_network) => Instance.LoadLicense(license_file_path, application_path, allowed_exe_name, exe_name, instance_number, server_name, server_network);
}
