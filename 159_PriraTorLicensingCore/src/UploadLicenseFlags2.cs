/*
 * Further upload destinations as bit flags, numbered from 0x1 again, so a value means something
 * only together with its enum type. CyviRel is 0x4 here and 0x4 in EdrmsLicenseFlags, but
 * MicrosoftOneDrive is 0x20 here. No All sentinel is declared.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum UploadLicenseFlags2
    {
        None = 0x0,
        Melviria = 0x1,
        FinancialEdgeNxt = 0x2,
        CyviRel = 0x4,
        MerchantWarrior = 0x8,
        Norvetra = 0x10,
        MicrosoftOneDrive = 0x20,
        GoogleDrive = 0x40,
        Redbrick = 0x80,
        Dropbox = 0x100,
        Box = 0x200,
        AltusEcm = 0x400,
        Paydock = 0x800,
        MicrosoftOffice365Outlook = 0x1000,
        ZenviNix = 0x2000,
        BlackbaudPayments = 0x4000,
        PropertyMe = 0x8000,
        Leap = 0x10000,
        ZalsaRenAffinity = 0x20000,
        NetDocuments = 0x40000,
        IxmeVex = 0x80000,
        TalnoRel = 0x100000,
        LanlaRio = 0x200000,
        DocumentSplitter = 0x400000,
        AzureBlobStorage = 0x800000
    }
}
