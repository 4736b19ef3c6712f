namespace PriraTor.Connectors.Microsoft.OneDrive.Library;

/// <summary>
/// Whether a token acts as the application itself or on behalf of a signed-in user.
/// </summary>
public enum PermissionTypes
{
  Application, 
  Delegated,
  // App-only rights (client credentials), as the client connector names them.
  ServicePrincipal = Application,
};
