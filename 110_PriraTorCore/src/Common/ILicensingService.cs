/*
 * Loads a license file, given the application path, executable names, instance number and server
 * details.
 */
namespace PriraTor.Core.Common;

public interface ILicensingService
{
    LoadLicenseResult LoadLicense(string license_file_path, string application_path, string allowed_exe_name, string exe_name, int instance_number, string server_name, string server_network);
}
