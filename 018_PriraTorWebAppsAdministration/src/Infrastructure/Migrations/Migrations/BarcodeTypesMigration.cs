/*
 * Renames legacy barcode type names in the cached settings: "QRCode" becomes "QR" and
 * "Code39Standard" becomes "Code39". It takes three kinds of page from the cached AppPages. BCG
 * pages have their single barcode type rewritten, CBG pages get their supported-type list rebuilt,
 * and RIA pages have the type rewritten inside their barcode recognizer and split pre-processing
 * stages. Run only edits the in-memory cached settings. Nothing reaches storage until
 * UpdateVersion stamps the version and calls Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("BarcodeTypesMigration", "3.10.10",
    "Migrates old Code39Standard type to Code39")]
public class BarcodeTypesMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;

    public BarcodeTypesMigration(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Run()
    {
        // The type filter plus Cast selects only BCG pages, and ToList takes a snapshot of them.
        // The pages themselves are edited in place through these references.
        var bcgPages = _settingsManager.Cached.AppPages.Where(y => y is BCGPage).Cast<BCGPage>().ToList();
        foreach (var bcgPage in bcgPages)
        {
            // Values other than the two legacy names match no case, so they are left untouched.
            // This includes null.
            switch (bcgPage.BarcodeType)
            {
                case "QRCode":
                    bcgPage.BarcodeType = "QR";
                    break;
                case "Code39Standard":
                    bcgPage.BarcodeType = "Code39";
                    break;
            }
        }
        
        var cbgPages = _settingsManager.Cached.AppPages.Where(y => y is CBGPage).Cast<CBGPage>().ToList();
        foreach (var cbgPage in cbgPages)
        {
            // A fresh list is filled so that order is kept and unknown names pass through the
            // default branch. For example, [QRCode, EAN13] becomes [QR, EAN13].
            var supportedBarcodeTypes = new List<string>();
            foreach (var supportedBarcodeType in cbgPage.SupportedBarcodeTypes)
            {
                switch (supportedBarcodeType)
                {
                    case "QRCode":
                        supportedBarcodeTypes.Add("QR");
                        break;
                    case "Code39Standard":
                        supportedBarcodeTypes.Add("Code39");
                        break;
                    default:
                        supportedBarcodeTypes.Add(supportedBarcodeType);
                        break;
                }
            }

            // The rebuilt list replaces the page's whole SupportedBarcodeTypes collection.
            cbgPage.SupportedBarcodeTypes = supportedBarcodeTypes;
        }
        
        var riaPages = _settingsManager.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().ToList();
        foreach (var riaPage in riaPages)
        {
            // Only stages whose Processor is a barcode recognizer are kept. Because of this
            // filter, the 'as' cast below always gets a non-null result.
            var barcodeRecognizerStages = riaPage.PreProcessing.Stages.Where(y => y.Processor is BarcodeRecognizerPreProcessingStage).ToList();
            foreach (var preProcessingStage in barcodeRecognizerStages)
            {
                var barcodeProcessor = preProcessingStage.Processor as BarcodeRecognizerPreProcessingStage;
                
                switch (barcodeProcessor.BarcodeType)
                {
                    case "QRCode":
                        barcodeProcessor.BarcodeType = "QR";
                        break;
                    case "Code39Standard":
                        barcodeProcessor.BarcodeType = "Code39";
                        break;
                }
            }
            
            // Split stages keep their barcode type one level deeper, under SplitConfig. The same
            // two renames are applied there.
            var splitStages = riaPage.PreProcessing.Stages.Where(y => y.Processor is SplitPreProcessorStage).ToList();
            foreach (var preProcessingStage in splitStages)
            {
                var splitProcessor = preProcessingStage.Processor as SplitPreProcessorStage;

                switch (splitProcessor.SplitConfig.BarcodeType)
                {
                    case "QRCode":
                        splitProcessor.SplitConfig.BarcodeType = "QR";
                        break;
                    case "Code39Standard":
                        splitProcessor.SplitConfig.BarcodeType = "Code39";
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Writes the target version into the cached settings, then persists everything Run changed
    /// through Save(true).
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
