/*
 * Wraps the most recently applied license-load result and answers type, level and feature
 * questions from it. ApplyLicenseLoadResult replaces the license and the validity flags together.
 * Every other member reads the current License on each call, so the answers change as soon as a
 * new result is applied. The Details properties turn enabled options into upper-case text lists
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Licensing.Models;

namespace PriraTor.Core.Common;

public class ApplicationLicense : PriraTor.Integrations.Licensing.IApplicationLicenseProvider
{
    /// <summary>
    /// Starts as an empty license with a blank name, so License is not null even before the first
    /// result is applied.
    /// </summary>
    public PriraTorLicense License { get; private set; } = new PriraTorLicense { LicensedName = string.Empty };

    public string FilePath { get; private set; } = string.Empty;
    public bool IsValid { get; private set; }
    public bool IsMissing { get; private set; }
    public bool IsValidName { get; private set; }
    public bool IsValidSyntax { get; private set; }

    /// <summary>
    /// Overwrites every field from the result, so flags from an earlier load never carry over.
    /// FilePath is copied as given.
    /// </summary>
    public void ApplyLicenseLoadResult( LoadLicenseResult license_result )
    {
        // A result without a license falls back to a fresh empty one rather than leaving License
        // null.
        License = license_result.License ?? new PriraTorLicense { LicensedName = string.Empty };
        FilePath = license_result.FilePath;

        IsValid = license_result.IsValid;
        IsMissing = license_result.IsMissing;
        IsValidName = license_result.IsValidName;
        IsValidSyntax = license_result.IsValidSyntax;
    }

    public string LicensedName => License.LicensedName;

    public LicenseTypes LicenseType => License.LicenseType;

    public LicenseLevels LicenseLevel => License.LicenseLevel;

    public bool Expires => License.Options.Expires;

    public DateTime ExpiryDate => License.Expires.DateTime;

    public int ExeInstances => License.LicensedInstances;

    public int ConcurrentLimit => License.ConcurrentLimit;

    public int ScanAdminUsers => License.ScanAdminUsers;

    public string LicenseTypeName
    {
        get
        {
            // Any value outside the five listed types returns "Invalid Type" rather than throwing.
            switch( LicenseType )
            {
                case LicenseTypes.Evaluation:
                    return "Evaluation";

                case LicenseTypes.Reseller:
                    return "Reseller";

                case LicenseTypes.WorkStation:
                    return "WorkStation";

                case LicenseTypes.Enterprise:
                    return "Enterprise";

                case LicenseTypes.Concurrent:
                    return "Concurrent";

                default:
                    return "Invalid Type";
            }
        }
    }

    public string LicenseLevelName
    {
        get
        {
            // Long display names; any other level shows "Invalid Level".
            switch( LicenseLevel )
            {
                case LicenseLevels.Lite:
                    return "Lite";

                case LicenseLevels.Professional:
                    return "Professional";

                case LicenseLevels.BarcodePrinting:
                    return "Barcode Printing";

                default:
                    return "Invalid Level";
            }
        }
    }

    public string LicenseLevelShortName
    {
        get
        {
            // Short upper-case labels for the same three levels; anything else shows UNLICENSED.
            switch( LicenseLevel )
            {
                case LicenseLevels.Lite:
                    return "LITE";

                case LicenseLevels.Professional:
                    return "PRO";

                case LicenseLevels.BarcodePrinting:
                    return "BARCODE PRINT";

                default:
                    return "UNLICENSED";
            }
        }
    }

    public int DaysRemaining => License.DaysRemaining;

    public bool HasExpired => License.HasExpired;

    /// <summary>
    /// True for either a matching-documents or a matching-pages quota. ThroughputQuotaPageMode
    /// narrows this to pages only, so page mode always implies quota mode.
    /// </summary>
    public bool ThroughputQuotaMode => License.Throughput.QuotaType == ThroughputQuotaTypes.MatchingDocuments || License.Throughput.QuotaType == ThroughputQuotaTypes.MatchingPages;

    public bool ThroughputQuotaPageMode => License.Throughput.QuotaType == ThroughputQuotaTypes.MatchingPages;

    public int ThroughputQuota => License.Throughput.Quota;

    public bool IsEvaluation => License.LicenseType == LicenseTypes.Evaluation;

    /// <summary>
    /// Reseller licenses count here but not in IsEvaluation, so IsLiteEvaluation and
    /// IsProEvaluation exclude them.
    /// </summary>
    public bool IsAnyEvaluationType => IsEvaluation || License.LicenseType == LicenseTypes.Reseller;

    public bool IsBarcodePrinting => License.LicenseLevel == LicenseLevels.BarcodePrinting;

    public bool IsLite => License.LicenseLevel == LicenseLevels.Lite;

    public bool IsLiteEvaluation => IsLite && IsEvaluation;

    public bool IsPro => License.LicenseLevel == LicenseLevels.Professional;

    public bool IsProEvaluation => IsPro && IsEvaluation;

    public bool IsConcurrent => License.LicenseType == LicenseTypes.Concurrent;

    public bool LicensedForAdvancedOcr => License.Main.AdvancedOcr;

    public bool LicensedForAudit => License.Main.Audit;

    public bool LicensedForBarcodePrinting => License.Main.BarcodePrinting;

    public bool LicensedForBcr => License.Main.Bcr;

    public bool LicensedForBulkImport => License.Main.BulkImport;

    public bool LicensedForComplianceSearch => License.Main.ComplianceSearch;

    public bool LicensedForCostRecovery => License.Main.CostRecovery;

    public bool LicensedForEdrms => License.Main.Edrms;

    public bool LicensedForEmailCapture => License.Main.EmailCapture;

    public bool LicensedForKfi => License.Main.Kfi;

    public bool LicensedForOfficeCapture => License.Main.OfficeCapture;

    public bool LicensedForRouting => License.Main.Routing;

    public bool LicensedForUpload => License.Main.Upload;

    public bool LicensedForTwain => License.Main.Twain;

    public bool LicensedForIsis => License.Main.Isis;

    /// <summary>
    /// Either scanner interface on its own is enough.
    /// </summary>
    public bool LicensedForScanning => LicensedForTwain || LicensedForIsis;

    /// <summary>
    /// True only when Routing is on and every other Main flag checked below is off.
    /// </summary>
    public bool LicensedOnlyForRouting => License.Main.Routing &&
                                          !License.Main.AdvancedOcr &&
                                          !License.Main.Audit &&
                                          !License.Main.BarcodePrinting &&
                                          !License.Main.Bcr &&
                                          !License.Main.BulkImport &&
                                          !License.Main.ComplianceSearch &&
                                          !License.Main.CostRecovery &&
                                          !License.Main.Edrms &&
                                          !License.Main.EmailCapture &&
                                          !License.Main.Isis &&
                                          !License.Main.Kfi &&
                                          !License.Main.OfficeCapture &&
                                          !License.Main.Twain &&
                                          !License.Main.Upload;

    /// <summary>
    /// Each KFI module flag is read from License.Kfi.Licenses by its module key.
    /// </summary>
    public bool LicensedForDiscoverKfi => License.Kfi.Licenses[KfiModuleLicenses.Discover].Enabled;

    public bool LicensedForFormsRecognition => License.Kfi.Licenses[KfiModuleLicenses.Form].Enabled;

    public bool LicensedForGrids => License.Kfi.Licenses[KfiModuleLicenses.Grid].Enabled;

    public bool LicensedForIcrKfi => License.Kfi.Licenses[KfiModuleLicenses.Icr].Enabled;

    public bool LicensedForLineMarkRecognition => License.Kfi.Licenses[KfiModuleLicenses.Linemark].Enabled;

    public bool LicensedForMicr => License.Kfi.Licenses[KfiModuleLicenses.Micr].Enabled;

    public bool LicensedForOcrKfi => License.Kfi.Licenses[KfiModuleLicenses.Ocr].Enabled;

    public bool LicensedForOmr => License.Kfi.Licenses[KfiModuleLicenses.Omr].Enabled;

    /// <summary>
    /// The routing module flags are read the same way from License.Routing.Licenses.
    /// </summary>
    public bool LicensedForBcrRouting => License.Routing.Licenses[RoutingModuleLicenses.Bcr].Enabled;

    public bool LicensedForFolderRouting => License.Routing.Licenses[RoutingModuleLicenses.Folder].Enabled;

    /// <summary>
    /// Inbound routing has no flag of its own; any inbound limit above zero enables it.
    /// </summary>
    public bool LicensedForInboundRouting => License.Routing.InboundLimit > 0;

    public bool LicensedForOutboundRouting => License.Routing.Licenses[RoutingModuleLicenses.Outbound].Enabled;

    public bool LicensedForIntegrationServices => License.Main.IntegrationServices;

    public bool LicensedForKfiRouting => License.Routing.Licenses[RoutingModuleLicenses.Kfi].Enabled;

    public bool LicensedForOcrRouting => License.Routing.Licenses[RoutingModuleLicenses.Ocr].Enabled;

    public bool LicensedForUploadRouting => License.Routing.Licenses[RoutingModuleLicenses.Upload].Enabled;

    public int InboundRoutingLimit => License.Routing.InboundLimit;
    
    /// <summary>
    /// ODBC upload is tied to the Database upload module.
    /// </summary>
    public bool LicensedForOdbcUpload => License.Upload.Licenses[UploadModuleLicenses.Database].Enabled;

    public IEnumerable<string> EdrmsLicenseDetails
    {
        get
        {
            // ToList takes a snapshot, so a list already returned does not change when a later
            // result is applied.
            return License.Edrms.Licenses.Values.Where( option => option.Enabled ).Select( option => option.Name.ToUpperInvariant() ).ToList();
        }
    }

    public IEnumerable<string> KfiLicenseDetails
    {
        get
        {
            return License.Kfi.Licenses.Values.Where( option => option.Enabled ).Select( option => option.Name.ToUpperInvariant() ).ToList();
        }
    }

    public IEnumerable<string> RoutingLicenseDetails
    {
        get
        {
            var license_details = new List<string>();

            // The inbound entry comes first. For example, a limit of 5 gives "INBOUND = 5" ahead
            // of the enabled module names.
            if( InboundRoutingLimit > 0 )
                license_details.Add( $"INBOUND = {InboundRoutingLimit}" );

            license_details.AddRange( License.Routing.Licenses.Values.Where( option => option.Enabled ).Select( option => option.Name.ToUpperInvariant() ) );

            return license_details;
        }
    }

    public IEnumerable<string> UploadLicenseDetails
    {
        get
        {
            return License.Upload.Licenses.Values.Where( option => option.Enabled ).Select( option => option.Name.ToUpperInvariant() ).ToList();
        }
    }

    public IEnumerable<string> MainLicenseDetails
    {
        get
        {
            // Entries follow a fixed order. Edrms is shown as INTEGRATIONS and Routing as SERVER
            // (ROUTING).
            var license_details = new List<string>();

            if( LicensedForRouting )
                license_details.Add( "SERVER (ROUTING)" );

            if( LicensedForAudit )
                license_details.Add( "AUDIT" );

            if( LicensedForBarcodePrinting )
                license_details.Add( "BARCODE PRINTING" );

            if( LicensedForBcr )
                license_details.Add( "BCR" );

            if( LicensedForCostRecovery )
                license_details.Add( "COST RECOVERY" );

            if( LicensedForEdrms )
                license_details.Add( "INTEGRATIONS" );

            if( LicensedForEmailCapture )
                license_details.Add( "EMAIL CAPTURE" );

            if( LicensedForIsis )
                license_details.Add( "ISIS" );

            if( LicensedForTwain )
                license_details.Add( "TWAIN" );

            if( LicensedForKfi )
                license_details.Add( "KFI" );

            if( LicensedForAdvancedOcr )
                license_details.Add( "OCR(ADVANCED)" );

            if( LicensedForOfficeCapture )
                license_details.Add( "OFFICE CAPTURE" );

            if( LicensedForComplianceSearch )
                license_details.Add( "COMPLIANCE SEARCH" );

            if( LicensedForBulkImport )
                license_details.Add( "BULK IMPORT" );

            // PUBLISHING is added whatever the license holds, so this list is never empty.
            license_details.Add( "PUBLISHING" );

            if( LicensedForUpload )
                license_details.Add( "UPLOAD" );

            // Concurrent licenses show a concurrent limit and an admin user count instead of an
            // instance count. For example, a workstation license with 3 instances lists "INSTANCES
            // = 3", while a concurrent license with a limit of 10 lists "CONCURRENT = 10" and then
            // its scan admin users. A zero limit or instance count adds nothing.
            if( ExeInstances > 0 && !IsConcurrent )
                license_details.Add( $"INSTANCES = {ExeInstances}" );

            if( ConcurrentLimit > 0 && IsConcurrent )
            {
                license_details.Add( $"CONCURRENT = {ConcurrentLimit}" );
                license_details.Add( $"SCAN ADMIN USERS = {ScanAdminUsers}" );
            }

            return license_details;
        }
    }
}
