/*
 * Turns on image clean-up settings for OCR in every KFI of the application configuration and saves
 * the result. Execute first writes the current configuration to a timestamped backup. It then
 * walks each KFI's template pages, their registration points and its fields on the value returned
 * by DeepClone, filling in only settings that are still off, and saves to the configuration file.
 * Any exception is logged and returned as a failed Result, and success carries an empty warning
 * list.
 */
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Settings.Migrations;

public class ConfigureFieldEnhancementsForOptimalOcrResults : IMigrationTool
{
    private readonly ILogger _logger;
    private readonly Core.Common.AppContext _appContext;
    /// <summary>
    /// Built here from the logger, the application info and the context's license; used for both
    /// the backup stream and the final save.
    /// </summary>
    private readonly AppConfigurationManager _configurationManager;

    public ConfigureFieldEnhancementsForOptimalOcrResults(ILogger logger, Common.IApplicationInfo application_info, Core.Common.AppContext app_context)
    {
        _logger = logger;
        _appContext = app_context;
        _configurationManager = new AppConfigurationManager(logger, application_info, app_context.License);
    }

    public Result<IReadOnlyList<MigrationWarning>> Execute()
    {
        try
        {
            var backup_result = BackupConfiguration();
            // A failed backup ends the run before any setting is touched or saved.
            if (backup_result.IsFailed)
                return backup_result;

            var app_config = _appContext.AppConfig.DeepClone();

            foreach (var kfi in app_config.Kfis)
            {
                ApplyToKfi(kfi);
            }

            _logger.LogInformation("Applying configuration changes");
            // The in-memory configuration is replaced only once saved, so it keeps the file's
            // values when the save fails.
            var result = _configurationManager.Save(app_config, _appContext.ConfigFile);
            if(result.IsSuccess)
            {
                _appContext.AppConfig = app_config;
                return Result.Ok<IReadOnlyList<MigrationWarning>>(Array.Empty<MigrationWarning>());
            }
            return result;
        }
        catch (Exception ex)
        {
            // Catches failures from the backup, the field changes and the save alike, including
            // I/O errors while creating the backup folder or file.
            _logger.LogError(ex, "Operation failed. Ex={Exception}", ex);
            return Result.Fail("Operation failed. Error = " + ex.Message);
        }
    }

    private Result BackupConfiguration()
    {
        var backup_dir = Path.Combine(_appContext.CommonDataFolder, "Backups");
        Directory.CreateDirectory(backup_dir);
        // The name carries the time only to the second, so a second run within the same second
        // gets the same name and File.Create overwrites the earlier backup.
        var backup_path = Path.Combine(backup_dir, $"{DateTime.Now:yyyyMMdd_HHmmss}_optimal ocr results.cfg");
        _logger.LogInformation("Backup up configuration to {BackupFile}", backup_path);
        using var fs = File.Create(backup_path);
        return _configurationManager.SaveToStream(_appContext.AppConfig, fs);
    }

    private void ApplyToKfi(KfiConfiguration kfi)
    {
        _logger.LogInformation("Inspecting KFI {Name} (Uid: {Uid})", kfi.Name, kfi.Meta.Uid);
        // Page and field numbers are 1-based positions in their lists, used only in log messages.
        int page_number = 1;
        foreach (var page in kfi.TemplatePages)
        {
            ApplyToTemplatePage(page, page_number++);
        }

        int field_number = 1;
        foreach (var field in kfi.Fields)
        {
            ApplyToField(field, field_number++);
        }
    }

    private void ApplyToField(KfiFieldConfiguration field, int number)
    {
        // Grid, barcode and classic OCR fields qualify; ICR fields qualify only with the Default
        // or Inference engine, and every other field is left untouched.
        bool is_supported_field_type = field.IsGrid || field.RecognitionType == RecognitionTypes.Barcode || field.RecognitionType == RecognitionTypes.OcrClassic;
        is_supported_field_type = is_supported_field_type || (field.RecognitionType == RecognitionTypes.Icr &&
                                  (
                                      field.IcrEngineType == IcrEngineTypes.Default ||
                                      field.IcrEngineType == IcrEngineTypes.Inference
                                  ));

        // Each step below only fills in a setting that is currently off or None, so values a user
        // already chose are kept and a second run leaves the field as it is.
        if (is_supported_field_type)
        {
            _logger.LogInformation("Applying enhancements to field #{Number} '{Name:l}'", number, field.Name);

            //Convert image to greyscale to make binarization more effective
            if(field.ColourConversion == ColourConversions.None)
            {
                // Greyscale and the three channel ranges are set together; a field with any other
                // colour conversion keeps its own conversion and ranges.
                field.ColourConversion = ColourConversions.Greyscale;
                field.ColourRedStart = field.ColourGreenStart = field.ColourBlueStart = 1;
                field.ColourRedEnd = field.ColourGreenEnd = field.ColourBlueEnd = 175;
                field.ColourRedReplace = field.ColourGreenReplace = field.ColourBlueReplace = 0;
            }

            //Remove any lines on the image to improve OCR accuracy
            if(!field.EnableZoneRemoveLines)
            {
                field.EnableZoneRemoveLines = true;
                // Both minimum lengths become 64; like the repair size and aspect ratio, they are
                // written only when line removal was off.
                field.RemoveHLinesMinLength = field.RemoveVLinesMinLength = 64;
                field.RemoveLinesCharacterRepairSize = -1; //Auto
                field.RemoveLinesMinimumAspectRatio = 10;
            }

            //Remove isolated dots (speckles) that interfere with OCR accuracy
            if(!field.EnableZoneDespeckle)
            {
                field.EnableZoneDespeckle = true;
                field.ZoneDespecklePixels = 1;
            }

            // Invert to improve OCR performance
            if(field.IsGrid && field.NegateZone == NegateTypes.None)
            {
                // Note: We cannot negate image work if we didn't binarize it first.
                field.NegateZone = NegateTypes.NegateAfterBinarize;
            }
        }
    }

    private void ApplyToTemplatePage(KfiTemplatePageConfiguration template_page, int page_number)
    {
        _logger.LogInformation("Inspecting template page #{Number}", page_number);

        int reg_point_number = 1;
        foreach (var reg_point in template_page.RegistrationPoints)
        {
            ApplyToRegoPoint(reg_point, reg_point_number++);
        }
    }

    private void ApplyToRegoPoint(KfiPointConfiguration rego_point, int number)
    {
        // Only barcode registration points change; points with any other recognition type are
        // skipped.
        if (rego_point.RecognitionType == RecognitionTypes.Barcode)
        {
            _logger.LogInformation("Applying enhancements to rego point #{Number}", number);

            //Remove any lines on the image to improve OCR accuracy
            if(!rego_point.RemoveLines)
            {
                rego_point.RemoveLines = true;
                // A point takes one line length, 64, where fields set horizontal and vertical
                // lengths separately.
                rego_point.RemoveLinesLongerThan = 64;
                rego_point.RemoveLinesCharacterRepairSize = -1; //Auto
                rego_point.RemoveLinesMinimumAspectRatio = 10;
            }

            //Remove isolated dots (speckles) that interfere with OCR accuracy
            if(!rego_point.Despeckle)
            {
                rego_point.Despeckle = true;
                rego_point.DespecklePixels = 1;
            }
        }
    }
}
