/*
 * Accepts a computer name only if it is non-empty, at most 15 characters long, free of the listed
 * path and wildcard characters, and not made up only of digits.
 */
namespace PriraTor.AuthorityServer.Licensing
{
    using System;
    using System.Linq;

    public class ComputerNameValidator
    {
        private static readonly char[] INVALID_COMPUTER_NAME_CHARS = { '.', '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        public static bool Validate(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            if (name.Length > 15)
                return false;

            if (name.IndexOfAny(INVALID_COMPUTER_NAME_CHARS) > -1)
                return false;


            // A name such as "12345" fails here, while "PC1" passes.
            if (name.All(c => Char.IsNumber(c)))
            {
                return false;
            }

            return true;
        }
    }
}
