/*
 * Packs up to three OneDrive identifiers (user, drive and item) into one string joined by " | ",
 * and splits such strings back into an IdHandler. Serialising allows only three shapes: all three
 * ids, drive plus item, or item alone. Any other mix, such as a user id without a drive id or a
 * missing item id, yields null. Deserialise assigns the parts from the right, so the last part is
 * always the item id.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common
{
    internal class IdHandler
    {
        public const string ID_DELIMITER = " | ";

        /// <summary>
        /// Matches a pipe with any whitespace around it, so "u|d|i" and "u | d | i" split the same
        /// way.
        /// </summary>
        public const string ID_DELIMITER_REGEX = @"\s*\|\s*";

        public string UserId { get; set; }

        public string DriveId { get; set; }

        public string ItemId { get; set; }

        public IdHandler(string? item_id = null, string? drive_id = null, string? user_id = null)
        {
            ItemId = item_id;
            DriveId = drive_id;
            UserId = user_id;
        }

        public static string? Serialise(IdHandler id)
        {
            // Null-conditional access lets a null id fall through every branch to the final null.
            if (!string.IsNullOrEmpty(id?.UserId) && !string.IsNullOrEmpty(id?.DriveId) && !string.IsNullOrEmpty(id?.ItemId))               // user/drive/item
                return String.Join(ID_DELIMITER, [id.UserId, id.DriveId, id.ItemId]);
            else if (string.IsNullOrEmpty(id?.UserId) && !string.IsNullOrEmpty(id?.DriveId) && !string.IsNullOrEmpty(id?.ItemId))        // drive/item
                return String.Join(ID_DELIMITER, [id.DriveId, id.ItemId]);
            else if (string.IsNullOrEmpty(id?.UserId) && string.IsNullOrEmpty(id?.DriveId) && !string.IsNullOrEmpty(id?.ItemId))         // item
                return id.ItemId;

            return null;
        }

        /// <summary>
        /// Accepts the same three shapes as the IdHandler overload but takes the parts directly.
        /// </summary>
        public static string? Serialise(string? user_id, string? drive_id, string? item_id)
        {
            if (!string.IsNullOrEmpty(user_id) && !string.IsNullOrEmpty(drive_id) && !string.IsNullOrEmpty(item_id))               // user/drive/item
                return String.Join(ID_DELIMITER, [user_id, drive_id, item_id]);
            else if (string.IsNullOrEmpty(user_id) && !string.IsNullOrEmpty(drive_id) && !string.IsNullOrEmpty(item_id))        // drive/item
                return String.Join(ID_DELIMITER, [drive_id, item_id]);
            else if (string.IsNullOrEmpty(user_id) && string.IsNullOrEmpty(drive_id) && !string.IsNullOrEmpty(item_id))         // item
                return item_id;

            return null;
        }

        public static IdHandler? Deserialise(string? combined_id)
        {
            if (string.IsNullOrEmpty(combined_id))
                return null;

            // Example: "u1 | d1 | i1" gives user u1, drive d1 and item i1, and "d1|i1" gives drive
            // d1 and item i1. Four or more parts give null.
            var vals = Regex.Split(combined_id, ID_DELIMITER_REGEX);
            var vals_length = vals.Count();
            return vals_length switch
            {
                3 => new IdHandler(item_id: vals[2], drive_id: vals[1], user_id: vals[0]),
                2 => new IdHandler(item_id: vals[1], drive_id: vals[0]),
                1 => new IdHandler(item_id: vals[0]),
                0 => null,
                _ => null
            };
        }
    }
}
