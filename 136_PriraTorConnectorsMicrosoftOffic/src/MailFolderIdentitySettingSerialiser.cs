/*
 * Converts a mail folder identity to and from a single setting string made of the path, the
 * delimiter and the id, separated by spaces.
 */
using System;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class MailFolderIdentitySettingSerialiser
    {
        private const string NAME_DELIMITER = "||";

        public string Serialise(MailFolderIdentity item)
        {
            // Without an id there is nothing to store, so null is returned even when a path is
            // set.
            if (string.IsNullOrEmpty(item.Id))
            {
                return null;
            }
            else if (string.IsNullOrEmpty(item.Path))
            {
                return item.Id;
            }
            else
            {
                return $"{item.Path} {NAME_DELIMITER} {item.Id}";
            }
        }

        public MailFolderIdentity Deserialise(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentException("Invalid mail folder identity string");
            }

            // The last delimiter is used, so a path that itself contains the delimiter still
            // splits correctly: "A || B || id" gives path "A || B" and id "id". Trim removes the
            // padding spaces that Serialise adds.
            int position = input.LastIndexOf(NAME_DELIMITER, StringComparison.OrdinalIgnoreCase);

            if (position >= 0)
            {
                return new MailFolderIdentity
                {
                    Path = input.Substring(0, position).Trim(),
                    Id = input.Substring(position + NAME_DELIMITER.Length).Trim(),
                };
            }
            else
            {
                // Input without the delimiter, such as a bare id from Serialise, yields an
                // identity whose Path is null.
                return new MailFolderIdentity
                {
                    Id = input.Trim(),
                };
            }
        }
    }
}
