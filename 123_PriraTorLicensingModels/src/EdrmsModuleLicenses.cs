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
    }
}
