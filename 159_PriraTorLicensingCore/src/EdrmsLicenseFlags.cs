/*
 * Lists the EDRMS integrations a license may enable as bit flags, one power of two per member. A
 * bit's meaning holds only within this enum: MicrosoftOneDrive is 0x800000 here but 0x40 in
 * BulkImportLicenseFlags.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum EdrmsLicenseFlags
    {
        /// <summary>
        /// -999 is a negative sentinel, not one bit like the members below.
        /// </summary>
        All = -999,
        None = 0x0,
        DocsOpen = 0x1,
        PowerDocs = 0x2,
        CyviRel = 0x4,
        Trim5 = 0x8,
        DocuShare = 0x10,
        ODMA_DEPRECATED = 0x20,
        SharePoint = 0x40,
        ThirdPartyPlugins = 0x80,
        WebDav = 0x100,
        /// <summary>
        /// 0x200 has no member, and neither do 0x800 and 0x2000 further down, so those bits carry
        /// no option.
        /// </summary>
        InfoXpert = 0x400,
        LiveLink = 0x1000,
        Laserfiche = 0x4000,
        Objective = 0x8000,
        Alfresco = 0x10000,
        Sftp = 0x20000,
        WorkSite = 0x40000,
        Authority6 = 0x80000,
        VelviNixEcm = 0x100000,
        InforPathway = 0x200000,
        Therefore = 0x400000,
        MicrosoftOneDrive = 0x800000,
        GoogleDrive = 0x1000000,
        Dropbox = 0x2000000,
        Box = 0x4000000,
        AltusEcm = 0x8000000,
        MicrosoftOffice365Outlook = 0x10000000,
        LanlaRio = 0x20000000,
        /// <summary>
        /// 0x40000000 is the highest single bit below the sign bit of a 32-bit int.
        /// </summary>
        AzureBlobStorage = 0x40000000,
    }
}
