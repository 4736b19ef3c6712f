using PriraTor.IO;

namespace PriraTor.Kfis.Output
{
    /// <summary>
    /// Resolves the folder that zone images are written to.
    /// </summary>
    public class ZoneImageOutputFolderPathQuery
    {
        private readonly string _targetFolderPath;
        private readonly string _zoneImageOutputPath;

        public ZoneImageOutputFolderPathQuery(string target_folder_path, string zone_image_output_path)
        {
            _targetFolderPath = target_folder_path;
            _zoneImageOutputPath = zone_image_output_path;
        }

        public string Execute()
        {
            // An empty zone path falls back to the target folder. If both are null, the result is
            // an empty string.
            if (!string.IsNullOrEmpty(_zoneImageOutputPath))
            {
                if (string.IsNullOrEmpty(_targetFolderPath))
                    // No target folder provided, the zone image output location is expected to be an absolute path
                    return _zoneImageOutputPath;

                // Target folder provided, zone image output path can either be relative or absolute
                return PathUtil.GetFullPath(_zoneImageOutputPath, _targetFolderPath);
            }
            return _targetFolderPath ?? string.Empty;
        }

    }
}
