namespace PriraTor.Connectors.Microsoft.OneDrive.Service.Actions;

/// <summary>
/// Types of items in the output from the choose folder actions.
/// NOTE: Do not change the order of items in this enum, it is set to the expected index of the output JSON folder object
/// </summary>
internal enum FolderItemTypes
{
  /// <summary>
  /// The member values are positions in the output folder JSON, so reordering or inserting members
  /// shifts every index.
  /// </summary>
  ServerRoot, // Primary Object - no folder object
  Users,      // Type= root, object: /users
  User,       // Type= user  object: /users/{user_principal_name}
  Sites,      // Type= root, object: /sites
  Site,       // Type= site  object: /sites/{*site_id}
  Drive,      // Type= drive object: /me/drive
  Folder,     // Type= drive object: /me/drive/{item_id*}/children
  Document,   // Type= drive object: /me/drive/{item_id*}
}
