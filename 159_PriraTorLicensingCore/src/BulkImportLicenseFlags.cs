/*
 * Lists the bulk-import connector options as bit flags, each a distinct power of two from 0x1 to
 * 0x4000, so one integer can hold any mix.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum BulkImportLicenseFlags
    {
        /// <summary>
        /// -999 is not a power of two, so All is a whole-value sentinel rather than a bit.
        /// </summary>
        All = -999,
        None = 0x0,
        ThirdPartyConnectors = 0x1,
        Ftp = 0x2,
        Sftp = 0x4,
        Imap = 0x8,
        Pop3 = 0x10,
        Objective = 0x20,
        MicrosoftOneDrive = 0x40,
        GoogleDrive = 0x80,
        Dropbox = 0x100,
        Box = 0x200,
        HpeContentManager = 0x400,
        Odbc = 0x800,
        MicrosoftOffice365Outlook = 0x1000,
        Peppol = 0x2000,
        AzureBlobStorage = 0x4000,
    }
}
