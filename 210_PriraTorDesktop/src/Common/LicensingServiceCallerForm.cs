using PriraTor.Core.Common;

namespace PriraTor.Desktop
{
  /// <summary>
  /// The short form Program and the local licence lookup use: a licence read from a file alone, with no
  /// licence server named (as Core's routing console loads it). The licence check itself is the service's.
  /// </summary>
  internal static class LicensingServiceCallerForm
  {
    public static LoadLicenseResult LoadLicense(this ILicensingService service, string license_file_path, string application_path, string allowed_exe_name, string exe_name, int instance_number)
      => service.LoadLicense(license_file_path, application_path, allowed_exe_name, exe_name, instance_number, string.Empty, string.Empty);
  }
}
