/*
 * Makes sure a directory exists, creating it when absent; Directory.CreateDirectory also creates
 * any missing parent folders. Each expected failure is logged and turned into a FileSystemResult
 * value, so callers check the result instead of catching exceptions.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal static class DirectoryUtil
    {
        public static FileSystemResult Create(string folder_path, ILogger logger)
        {
            try
            {
                // An existing directory counts as success, so calling Create repeatedly on the
                // same path gives Success each time.
                if (Directory.Exists(folder_path))
                {
                    logger.LogDebug($"Directory already exists '{folder_path}'");
                }
                else
                {
                    logger.LogInformation($"Creating directory '{folder_path}'");
                    Directory.CreateDirectory(folder_path);
                }

                return FileSystemResult.Success;
            }
            catch (UnauthorizedAccessException ex)
            {
                logger.LogWarning(ex, $"Cannot create directory '{folder_path}' because of an I/O error or security error. {ex.Message}");
                return FileSystemResult.Unauthorised;
            }
            catch (DirectoryNotFoundException ex)
            {
                logger.LogWarning(ex, $"Cannot create directory because part of path '{folder_path}' cannot be found. {ex.Message}");
                return FileSystemResult.DirectoryNotFound;
            }
            catch (PathTooLongException ex)
            {
                logger.LogWarning(ex, $"Cannot create directory because the path '{folder_path}' is too long. {ex.Message}");
                return FileSystemResult.PathTooLong;
            }
            catch (ArgumentException ex)
            {
                // A null or empty path also ends here and is reported as IllegalCharacters,
                // because ArgumentNullException derives from ArgumentException.
                logger.LogWarning(ex, $"Cannot create directory '{folder_path}' because the name contains illegal characters. {ex.Message}");
                return FileSystemResult.IllegalCharacters;
            }
            catch (Exception ex)
            {
                // Anything not matched above is logged at error level and mapped to UnknownError.
                logger.LogError("{ex}", ex);
                return FileSystemResult.UnknownError;
            }
        }
    }
}
