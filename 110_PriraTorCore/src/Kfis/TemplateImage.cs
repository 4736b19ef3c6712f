/*
 * Copies or renames a KFI's template image file, keeping the source file's extension. Each method
 * logs errors and reports failure as false instead of throwing.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis;

public static class TemplateImage {

    /// <summary>
    /// Returns true when there is no template path (nothing to copy) or the copy succeeds. Returns
    /// false when the source file is missing or an exception occurs. Example: source "Old.tif" with
    /// target name "New" is copied to "New.tif" in the KFI templates folder, overwriting any
    /// existing file.
    /// </summary>
    public static bool Copy(AppContext app_context, KfiConfiguration source_kfi, string target_template_name, ILogger logger) {
        try {
            var source_kfi_template_path     = source_kfi.GetTemplatePath(app_context);

            if (!string.IsNullOrWhiteSpace(source_kfi_template_path)) {
                if (File.Exists(source_kfi_template_path)) {
                    var target_template_path =
                        PathUtil.Combine(AppFolderPaths.KfiTemplates(app_context), target_template_name + Path.GetExtension(source_kfi_template_path));


                    logger.LogInformation("Copying existing KFI Template Image " + source_kfi_template_path + " to " + target_template_path);
                    File.Copy(source_kfi_template_path, target_template_path, true);

                } else {
                    logger.LogWarning("KFI Template Image is missing from '" + source_kfi_template_path + "'");
                    return false;
                }
            }

            return true;

        } catch (Exception ex) {
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Renames within the same folder; a blank source filename returns true without touching files.
    /// File.Move throws if the target already exists, which is logged and returns false.
    /// </summary>
    public static bool Rename(string kfi_template_path, string source_template_filename, string target_template_name, ILogger logger) {
        try {
            if (!string.IsNullOrWhiteSpace(source_template_filename)) {
                var source_path = Path.Combine(kfi_template_path, source_template_filename);
                var target_path = Path.Combine(kfi_template_path,
                                               target_template_name + Path.GetExtension(source_template_filename));

                logger.LogInformation("Renaming existing KFI Template Image " + source_path + " to " + target_path);
                File.Move(source_path, target_path);
            }

            return true;

        } catch (Exception ex) {
            logger.LogError("{ex}", ex);
            return false;
        }
    }

}
