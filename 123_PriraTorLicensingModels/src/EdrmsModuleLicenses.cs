namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// Values are implicit and follow declaration order. Alfresco is 0. Inserting or reordering
    /// members renumbers the later ones, which affects anything that stores the numbers.
    /// </summary>
    public enum EdrmsModuleLicenses
    {
        Alfresco,
        AltusEcm,
        AzureBlobStorage,
        Box,
        LanlaRio,
        IxlevanAuthority,
        DocuShare,
        Dropbox,
        GoogleDrive,
        HpeContentManager,
        ImanageWork,
        InforPathway,
        Laserfiche,
        CyviRel,
        MagiqDocuments,
        MicrosoftOffice365Outlook,
        MicrosoftOneDrive,
        Objective,
        AlraViaContentServer,
        AlraViaEdocs,
        Sftp,
        SharePoint,
        VelviNixEcm,
        Therefore,
        ThirdPartyPlugins,
        WebDav,
        InfoXpert,
        PowerDocs,
        // Names the licence code uses for modules above: TRIM, WorkSite and Livelink are named in
        // their entries' display names, and Authority 6 is Ixlevan Authority's version.
        Authority6 = IxlevanAuthority,
        Trim5 = HpeContentManager,
        WorkSite = ImanageWork,
        LiveLink = AlraViaContentServer,
    }
}
