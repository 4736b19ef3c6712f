namespace PriraTor.WebApps.Forms.Sessions;

public partial class FilesystemSessionRepository : IFormSessionRepository
{
}
