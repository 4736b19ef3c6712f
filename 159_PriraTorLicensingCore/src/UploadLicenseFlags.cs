/*
 * Upload destinations as bit flags, one power of two per member from 0x1 to 0x40000000. All is a
 * negative sentinel rather than a bit. More destinations are declared in UploadLicenseFlags2 with
 * their own bit numbering.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum UploadLicenseFlags
    {
        All = -999,
        None = 0x0,
        DocuShare = 0x1,
        Odbc = 0x2,
        DocuWare = 0x4,
        Trim = 0x8,
        PowerDOCS = 0x10,
        Objective = 0x20,
        WorkSite = 0x40,
        PriraTorArchiver = 0x80,
        Sage300 = 0x100,
        WebDav = 0x200,
        Smtp = 0x400,
        Sharepoint = 0x800,
        ThirdPartyPlugins = 0x1000,
        Sage200 = 0x2000,
        InfoXpert = 0x4000,
        LiveLink = 0x8000,
        VelviNixFinancials = 0x10000,
        Laserfiche = 0x20000,
        Alfresco = 0x40000,
        Sftp = 0x80000,
        Authority6 = 0x100000,
        VelviNixEcm = 0x200000,
        InforPathway = 0x400000,
        MyobAccountRight = 0x800000,
        RaisersEdge = 0x1000000,
        Xero = 0x2000000,
        OfficeBase = 0x4000000,
        Therefore = 0x8000000,
        CsvCreater = 0x10000000,
        Aconex = 0x20000000,
        /// <summary>
        /// 0x40000000 is the highest single bit below the sign bit of a 32-bit int, so this enum
        /// has no higher positive bit left.
        /// </summary>
        PaperSave = 0x40000000,
    }
}
