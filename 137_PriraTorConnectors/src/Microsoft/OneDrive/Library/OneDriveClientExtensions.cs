using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    /// <summary>
    /// OneDriveClient calls in the forms the connectors make them: an item of the default drive by its path (null is
    /// the root), and a replace with the drive and user named driveId/userId.
    /// </summary>
    public static class OneDriveClientExtensions
    {
        public static async Task<ClientResult<DriveItem>> GetFileAsync(this OneDriveClient client, string path, CancellationToken cancellation_token = default)
        {
            var result = await client.GetFileAsync(file_id: null, cancellation_token: cancellation_token).ConfigureAwait(false);

            foreach (var name in (path ?? string.Empty).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!result.Success)
                    return result;

                var children = await client.GetFolderChildrenAsync(result.Value.Id, cancellation_token: cancellation_token).ConfigureAwait(false);
                if (!children.Success)
                    return children.AsType<DriveItem>();

                var child = children.Value.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (child is null)
                    return ClientResult<DriveItem>.Error($"'{path}' is not found");

                result = ClientResult.Ok(child);
            }

            return result;
        }

        public static Task<ClientResult<DriveItem>> ReplaceFileAsync(this OneDriveClient client, string file_path, string file_id, string driveId, string userId)
            => client.ReplaceFileAsync(file_path, file_id, comment: null, drive_id: driveId, user_id: userId);
    }
}
