/*
 * Models one PriraTor licence as a mutable object holding identity, level and type, dates, counts
 * and nested option groups for each product area. Created and Expires start at a shared 1900-01-01
 * UTC sentinel. The IsSet properties, DaysRemaining and HasExpired are recomputed on every read
 * from those dates, Options.Expires and the clock, with nothing cached. The nested option objects
 * are created with the licence and exposed get-only, so callers fill a licence by setting flags on
 * them and on the ModuleLicense entries their constructors place in read-only dictionaries. Every
 * module entry starts with Enabled false.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// LicensedName is required, so an object initializer must set it; the level and type default
    /// to their zero members, NotLicensed and Undefined.
    /// </summary>
    public class PriraTorLicense
    {
        /// <summary>
        /// Sentinel meaning no date, the same instant both dates start at. DateTimeOffset equality
        /// compares UTC instants, so a date set to that moment under any offset also reads as
        /// unset.
        /// </summary>
        private readonly DateTimeOffset UNSET_DATE_TIME = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero);
        public required string LicensedName { get; set; }
        public LicenseLevels LicenseLevel { get; set; }
        public LicenseTypes LicenseType { get; set; }   
        /// <summary>
        /// DaysRemaining returns -1 while this is false, which makes HasExpired true.
        /// </summary>
        public bool IsCreatedDateSet 
        { 
            get { return Created != UNSET_DATE_TIME; } 
        }
        /// <summary>
        /// Same sentinel test for Expires; DaysRemaining does not consult it and goes by
        /// Options.Expires.
        /// </summary>
        public bool IsExpiresDateSet 
        { 
            get { return Expires != UNSET_DATE_TIME; }
        }

        /// <summary>
        /// Checked in order: -1 with no Created date, 999 when Options.Expires is off, the rounded
        /// days until Expires when Created is before this time tomorrow, else -1. HasExpired reads
        /// only the sign, so 999 and -1 act as not-expired and expired markers.
        /// </summary>
        public int DaysRemaining
        {
            get 
            {
                if (!IsCreatedDateSet)
                {
                    return -1;
                }
                // Tested before any date, so a non-expiring licence reports 999 whatever Expires
                // holds.
                if (!Options.Expires)
                {    
                    // Not set to expire, flag high number
                    return 999;
                }
                // DateTime.Now converts to a DateTimeOffset with the local offset, so this
                // compares instants; a Created date up to one day ahead passes, while one two days
                // ahead falls through to -1.
                if (Created < DateTime.Now.AddDays(1))
                {
                    // Convert.ToInt32 rounds to nearest, ties to even, rather than truncating:
                    // 10.6 days gives 11, -0.4 gives 0 (not yet expired), -0.6 gives -1. With
                    // Expires still at the 1900 sentinel the result is large and negative, so the
                    // licence counts as expired.
                    return Convert.ToInt32((Expires - DateTime.Now).TotalDays);
                }
                return -1;
            }
        }
        /// <summary>
        /// Turns true as the clock passes Expires with no other change, and is also true while
        /// Created is unset.
        /// </summary>
        public bool HasExpired
        {
            get
            {
                return DaysRemaining < 0;
            }
        }

        /// <summary>
        /// Both counts default to 0 and are stored without range checks.
        /// </summary>
        public int LicensedInstances { get; set; }
        public int ConcurrentLimit { get; set; }

        /// <summary>
        /// Get-only and created with the licence: callers change its flags in place, and the
        /// instance itself cannot be replaced.
        /// </summary>
        public LicenseOptions Options { get; } = new LicenseOptions();

        /// <summary>
        /// Starts at an instant equal to UNSET_DATE_TIME; the IsSet checks compare by value, so a
        /// separately built equal instant is enough.
        /// </summary>
        public DateTimeOffset Expires { get; set; } = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public DateTimeOffset Created { get; set; } = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Defaults to 1, unlike the other counts, which start at 0.
        /// </summary>
        public int ScanAdminUsers { get; set; } = 1;

        /// <summary>
        /// Area-wide flags, all false by default; nothing in this class ties them to the Enabled
        /// flags in the per-module dictionaries.
        /// </summary>
        public MainOptions Main { get; } = new MainOptions();

        /// <summary>
        /// Each options object builds its own dictionary in its constructor, so Enabled changes on
        /// one licence never appear on another.
        /// </summary>
        public BulkImportOptions BulkImport { get; } = new BulkImportOptions();

        public EdrmsOptions Edrms { get; } = new EdrmsOptions();

        public KfiOptions Kfi { get; } = new KfiOptions();

        public UploadEdrmsOptions Upload { get; } = new UploadEdrmsOptions();

        public RoutingOptions Routing { get; } = new RoutingOptions();

        public ThroughputOptions Throughput { get; } = new ThroughputOptions();


        /// <summary>
        /// Expires is the switch DaysRemaining reads before looking at any date; CompleteEvaluation
        /// is only stored.
        /// </summary>
        public class LicenseOptions
        {
            public bool CompleteEvaluation { get; set; }


            public bool Expires { get; set; }
        }

        public class MainOptions
        {
            public bool BulkImport { get; set; }


            public bool Edrms { get; set; }


            public bool Kfi { get; set; }


            public bool Bcr { get; set; }


            public bool Upload { get; set; }


            public bool Routing { get; set; }


            public bool Audit { get; set; }


            public bool AdvancedOcr { get; set; }


            public bool CostRecovery { get; set; }


            public bool Isis { get; set; }


            public bool Twain { get; set; }


            public bool EmailCapture { get; set; }


            public bool OfficeCapture { get; set; }


            public bool BarcodePrinting { get; set; }


            public bool ComplianceSearch { get; set; }


            public bool IntegrationServices { get; set; }
        }

        /// <summary>
        /// Holds one entry for each of the 15 BulkImportModuleLicenses members, none deprecated.
        /// </summary>
        public class BulkImportOptions
        {
            /// <summary>
            /// Entries are built in a ModuleLicenseDictionary and then published through the
            /// read-only interface; because Add throws on a repeated key, adding both a member and
            /// its alias would fail at construction.
            /// </summary>
            public BulkImportOptions()
            {
                var dictionary = new ModuleLicenseDictionary<BulkImportModuleLicenses>();

                dictionary.Add(BulkImportModuleLicenses.ThirdPartyConnectors, "Third Party Integrations");
                dictionary.Add(BulkImportModuleLicenses.AzureBlobStorage, "Azure Blob Storage");
                dictionary.Add(BulkImportModuleLicenses.Box, "Box");
                dictionary.Add(BulkImportModuleLicenses.Dropbox, "Dropbox");
                dictionary.Add(BulkImportModuleLicenses.Ftp, "FTP");
                dictionary.Add(BulkImportModuleLicenses.GoogleDrive, "Google Drive");
                dictionary.Add(BulkImportModuleLicenses.HpeContentManager, "AlraVia Content Manager (aka MFCM, HPRM, TRIM)");
                dictionary.Add(BulkImportModuleLicenses.Imap, "IMAP");
                dictionary.Add(BulkImportModuleLicenses.MicrosoftOffice365Outlook, "Microsoft Office365 Outlook");
                dictionary.Add(BulkImportModuleLicenses.MicrosoftOneDrive, "Microsoft OneDrive");
                dictionary.Add(BulkImportModuleLicenses.Objective, "Objective ECM (WebTalk)");
                dictionary.Add(BulkImportModuleLicenses.Odbc, "ODBC");
                dictionary.Add(BulkImportModuleLicenses.Peppol, "PEPPOL");
                dictionary.Add(BulkImportModuleLicenses.Pop3, "POP3");
                dictionary.Add(BulkImportModuleLicenses.Sftp, "SFTP");

                Licenses = dictionary;
            }

            /// <summary>
            /// Entries cannot be added or removed through this interface, but each Enabled flag can
            /// be set, for example Licenses[BulkImportModuleLicenses.Ftp].Enabled = true.
            /// </summary>
            public IReadOnlyDictionary<BulkImportModuleLicenses, ModuleLicense<BulkImportModuleLicenses>> Licenses { get; }
        }

        /// <summary>
        /// One entry per distinct EdrmsModuleLicenses value, 28 in all, three of them deprecated.
        /// </summary>
        public class EdrmsOptions
        {
            public EdrmsOptions()
            {
                var dictionary = new ModuleLicenseDictionary<EdrmsModuleLicenses>();

                dictionary.AddDeprecated(EdrmsModuleLicenses.Alfresco, "Alfresco");
                dictionary.Add(EdrmsModuleLicenses.AltusEcm, "FentaRen Altus ECM");
                dictionary.Add(EdrmsModuleLicenses.AzureBlobStorage, "Azure Blob Storage");
                dictionary.Add(EdrmsModuleLicenses.Box, "Box");
                dictionary.Add(EdrmsModuleLicenses.LanlaRio, "LanlaRio");
                dictionary.Add(EdrmsModuleLicenses.IxlevanAuthority, "Ixlevan Authority");
                dictionary.Add(EdrmsModuleLicenses.DocuShare, "DocuShare");
                dictionary.Add(EdrmsModuleLicenses.Dropbox, "Dropbox");
                dictionary.Add(EdrmsModuleLicenses.GoogleDrive, "Google Drive");
                dictionary.Add(EdrmsModuleLicenses.HpeContentManager, "AlraVia Content Manager (aka MFCM, HPRM, TRIM)");
                dictionary.Add(EdrmsModuleLicenses.ImanageWork, "iManage Work (WorkSite)");
                dictionary.Add(EdrmsModuleLicenses.InforPathway, "Infor Pathway");
                dictionary.Add(EdrmsModuleLicenses.MagiqDocuments, "Magiq Documents & InfoRouter");
                dictionary.Add(EdrmsModuleLicenses.Laserfiche, "Laserfiche");
                dictionary.Add(EdrmsModuleLicenses.CyviRel, "M-Files");
                dictionary.Add(EdrmsModuleLicenses.MicrosoftOffice365Outlook, "Microsoft Office365 Outlook");
                dictionary.Add(EdrmsModuleLicenses.MicrosoftOneDrive, "Microsoft OneDrive");
                dictionary.Add(EdrmsModuleLicenses.Objective, "Objective ECM");
                dictionary.Add(EdrmsModuleLicenses.AlraViaContentServer, "AlraVia Content Server (Livelink)");
                dictionary.Add(EdrmsModuleLicenses.AlraViaEdocs, "AlraVia eDOCS");
                dictionary.Add(EdrmsModuleLicenses.Sftp, "SFTP");
                dictionary.Add(EdrmsModuleLicenses.SharePoint, "SharePoint");
                dictionary.Add(EdrmsModuleLicenses.VelviNixEcm, "VelviNix ECM");
                dictionary.Add(EdrmsModuleLicenses.Therefore, "Therefore");
                dictionary.Add(EdrmsModuleLicenses.ThirdPartyPlugins, "Third Party Integrations");
                dictionary.Add(EdrmsModuleLicenses.WebDav, "WebDAV");
                dictionary.AddDeprecated(EdrmsModuleLicenses.InfoXpert, "InfoXpert");
                dictionary.AddDeprecated(EdrmsModuleLicenses.PowerDocs, "PowerDocs");

                Licenses = dictionary;
            }

            /// <summary>
            /// Aliases share values with their targets, so Licenses[EdrmsModuleLicenses.Trim5]
            /// returns the HpeContentManager entry.
            /// </summary>
            public IReadOnlyDictionary<EdrmsModuleLicenses, ModuleLicense<EdrmsModuleLicenses>> Licenses { get; }
        }

        /// <summary>
        /// One entry per distinct KfiModuleLicenses value, eight in all; Discover, Form, Grid and
        /// Linemark look up the same entries.
        /// </summary>
        public class KfiOptions
        {
            public KfiOptions()
            {
                var dictionary = new ModuleLicenseDictionary<KfiModuleLicenses>();

                dictionary.Add(KfiModuleLicenses.Discovery, "Discovery");
                dictionary.Add(KfiModuleLicenses.FormsRecognition, "IDR (Forms Recognition)");
                dictionary.Add(KfiModuleLicenses.Icr, "ICR");
                dictionary.Add(KfiModuleLicenses.LineItems, "Line Items");
                dictionary.Add(KfiModuleLicenses.LineMarkRecognition, "LMR");
                dictionary.Add(KfiModuleLicenses.Micr, "MICR");
                dictionary.Add(KfiModuleLicenses.Ocr, "OCR (for ICR)");
                dictionary.Add(KfiModuleLicenses.Omr, "OMR");

                Licenses = dictionary;
            }

            public IReadOnlyDictionary<KfiModuleLicenses, ModuleLicense<KfiModuleLicenses>> Licenses { get; }
        }


        /// <summary>
        /// Keyed by UploadModuleLicenses; seven entries, from Alfresco through PowerDOCS, are added
        /// as deprecated and the rest as current.
        /// </summary>
        public class UploadEdrmsOptions
        {
            public UploadEdrmsOptions()
            {
                var dictionary = new ModuleLicenseDictionary<UploadModuleLicenses>();

                dictionary.Add(UploadModuleLicenses.Aconex, "Aconex");
                // Deprecated entries stay in the table, so a lookup by that key still succeeds and
                // still carries an Enabled flag.
                dictionary.AddDeprecated(UploadModuleLicenses.Alfresco, "Alfresco");
                dictionary.Add(UploadModuleLicenses.AzureBlobStorage, "Azure Blob Storage");
                dictionary.Add(UploadModuleLicenses.AltusEcm, "FentaRen Altus ECM");
                dictionary.Add(UploadModuleLicenses.BlackbaudPayments, "Blackbaud Payments");
                dictionary.Add(UploadModuleLicenses.Box, "Box");
                dictionary.Add(UploadModuleLicenses.LanlaRio, "LanlaRio");
                dictionary.Add(UploadModuleLicenses.IxlevanAuthority, "Ixlevan Authority");
                dictionary.Add(UploadModuleLicenses.CsvCreator, "CSV Creator");
                dictionary.Add(UploadModuleLicenses.DocumentSplitter, "Document Splitter");
                dictionary.Add(UploadModuleLicenses.DocuShare, "DocuShare");
                dictionary.Add(UploadModuleLicenses.DocuWare, "DocuWare");
                dictionary.Add(UploadModuleLicenses.Dropbox, "Dropbox");
                dictionary.Add(UploadModuleLicenses.Norvetra, "PriraTor Web Apps");
                dictionary.Add(UploadModuleLicenses.PriraTorArchiver, "PriraTor Archiver");
                dictionary.Add(UploadModuleLicenses.FinancialEdgeNxt, "Financial Edge NXT");
                dictionary.Add(UploadModuleLicenses.GoogleDrive, "Google Drive");
                dictionary.Add(UploadModuleLicenses.HpeContentManager, "AlraVia Content Manager (aka MFCM, HPRM, TRIM)");
                dictionary.Add(UploadModuleLicenses.ImanageWork, "iManage Work (WorkSIte)");
                dictionary.Add(UploadModuleLicenses.InforPathway, "Infor Pathway");
                dictionary.Add(UploadModuleLicenses.MagiqDocuments, "Magic Documents & InfoRouter");
                dictionary.Add(UploadModuleLicenses.MerchantWarrior, "Merchant Warrior");
                dictionary.Add(UploadModuleLicenses.MicrosoftOffice365Outlook, "Microsoft Office365 Outlook");
                dictionary.Add(UploadModuleLicenses.MicrosoftOneDrive, "Microsoft OneDrive");
                dictionary.Add(UploadModuleLicenses.Laserfiche, "Laserfiche");
                dictionary.Add(UploadModuleLicenses.Leap, "Leap");
                dictionary.Add(UploadModuleLicenses.ZalsaRenAffinity, "ZalsaRen Affinity");
                dictionary.Add(UploadModuleLicenses.CyviRel, "M-Files");
                dictionary.Add(UploadModuleLicenses.MyobAccountRight, "MYOB AccountRight");
                dictionary.Add(UploadModuleLicenses.NetDocuments, "NetDocuments");
                dictionary.Add(UploadModuleLicenses.Objective, "Objective");
                dictionary.Add(UploadModuleLicenses.Odbc, "ODBC");
                dictionary.AddDeprecated(UploadModuleLicenses.OfficeBase, "OfficeBase");
                dictionary.Add(UploadModuleLicenses.AlraViaContentServer, "AlraVia Content Server (Livelink)");
                dictionary.Add(UploadModuleLicenses.AlraViaEdocs, "AlraVia eDOCS");
                dictionary.Add(UploadModuleLicenses.PaperSave, "PaperSave");
                dictionary.Add(UploadModuleLicenses.Paydock, "Paydock");
                dictionary.Add(UploadModuleLicenses.IxmeVex, "IxmeVex");
                dictionary.Add(UploadModuleLicenses.TalnoRel, "TalnoRel");
                dictionary.AddDeprecated(UploadModuleLicenses.PropertyMe, "PropertyMe");
                dictionary.Add(UploadModuleLicenses.RaisersEdge, "Raisers Edge & Raisers Edge NXT");
                dictionary.Add(UploadModuleLicenses.Redbrick, "Redbrick");
                dictionary.AddDeprecated(UploadModuleLicenses.Sage200, "Sage 200 (UK)");
                dictionary.AddDeprecated(UploadModuleLicenses.Sage300, "Sage 300");
                dictionary.Add(UploadModuleLicenses.Sftp, "SFTP");
                dictionary.Add(UploadModuleLicenses.SharePoint, "SharePoint");
                dictionary.Add(UploadModuleLicenses.Melviria, "Melviria");
                dictionary.Add(UploadModuleLicenses.Smtp, "SMTP");
                dictionary.Add(UploadModuleLicenses.ZenviNix, "ZenviNix");
                dictionary.Add(UploadModuleLicenses.VelviNixEcm, "VelviNix ECM");
                dictionary.Add(UploadModuleLicenses.VelviNixFinancials, "VelviNix Financials");
                dictionary.Add(UploadModuleLicenses.Therefore, "Therefore");
                dictionary.Add(UploadModuleLicenses.ThirdPartyPlugins, "Third Party Integrations");
                dictionary.Add(UploadModuleLicenses.WebDav, "WebDAV");
                dictionary.Add(UploadModuleLicenses.Xero, "Xero");
                dictionary.AddDeprecated(UploadModuleLicenses.InfoXpert, "InfoXpert");
                dictionary.AddDeprecated(UploadModuleLicenses.PowerDOCS, "PowerDOCS");

                Licenses = dictionary;
            }

            public IReadOnlyDictionary<UploadModuleLicenses, ModuleLicense<UploadModuleLicenses>> Licenses { get; }
        }


        /// <summary>
        /// One entry per distinct RoutingModuleLicenses value, six in all; names such as
        /// RouteUsingBcr reach the same entries.
        /// </summary>
        public class RoutingOptions
        {
            public RoutingOptions()
            {
                var dictionary = new ModuleLicenseDictionary<RoutingModuleLicenses>();

                dictionary.Add(RoutingModuleLicenses.Bcr, "BCR");
                dictionary.Add(RoutingModuleLicenses.Folder, "Folder Conversion");
                dictionary.Add(RoutingModuleLicenses.Kfi, "KFI");
                dictionary.Add(RoutingModuleLicenses.Ocr, "OCR");
                dictionary.Add(RoutingModuleLicenses.Outbound, "Outbound");
                dictionary.Add(RoutingModuleLicenses.Upload, "Upload");

                Licenses = dictionary;
            }

            /// <summary>
            /// Defaults to 0 and is stored without checks.
            /// </summary>
            public int InboundLimit { get; set; }

            public IReadOnlyDictionary<RoutingModuleLicenses, ModuleLicense<RoutingModuleLicenses>> Licenses { get; }
        }


        /// <summary>
        /// The pair starts as None and 0, and this class keeps the two values independently.
        /// </summary>
        public class ThroughputOptions
        {
            public ThroughputQuotaTypes QuotaType { get; set; }

            public int Quota { get; set; }
        }
    }
}
