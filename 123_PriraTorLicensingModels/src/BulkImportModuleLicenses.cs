/*
 * Names each connector that bulk import can be licensed for; PriraTorLicense.BulkImportOptions
 * keys one entry per member.
 */
namespace PriraTor.Licensing.Models
{
    public enum BulkImportModuleLicenses
    {
        ThirdPartyConnectors,
        AzureBlobStorage,
        Box,
        Dropbox,
        Ftp,
        GoogleDrive,
        HpeContentManager,
        Imap,
        MicrosoftOffice365Outlook,
        MicrosoftOneDrive,
        Objective,
        Odbc,
        Peppol,
        Pop3,
        Sftp,
    }
}
