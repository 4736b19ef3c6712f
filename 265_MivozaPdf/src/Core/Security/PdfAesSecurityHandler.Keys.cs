// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Security
{
    partial class PdfAesSecurityHandler
    {
        internal void SetupAesEncryptionKey(bool userAccess, byte[] userKeyData, byte[] encryptedUserKey, byte[] ownerKeyData, byte[] encryptedOwnerKey, byte[] encryptedPermissions)
        {
            InitializeObjectSecurity(userAccess, userKeyData, encryptedUserKey, ownerKeyData, encryptedOwnerKey, encryptedPermissions);
        }
        // Set up with the 256-bit keys; the 128-bit path keeps the base handler's keys and takes it here.
        private global::Mivoza.Pdf.NETStandard.ServerProvider vectorSource;
        internal global::Mivoza.Pdf.NETStandard.ServerProvider securityCache { get => vectorSource ??= new global::Mivoza.Pdf.NETStandard.ServerProvider(); set => vectorSource = value; }
        internal int InsertCondition => Revision;
    }
}
