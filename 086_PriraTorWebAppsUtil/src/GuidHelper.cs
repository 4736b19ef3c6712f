/*
 * Derives a deterministic Guid from a string, so the same input text always maps to the same Guid
 * and different texts almost never collide.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PriraTor.WebApps.Util
{
    public static class GuidHelper
    {
        /// <summary>
        ///     Returns a new Guid based on the specified <paramref name="src" />
        /// </summary>
        /// <remarks>
        ///     The specified string is transformed into a byte array via the UTF8
        ///     <see cref="Encoding" /> and the resulting array is then hashed using the SHA1<see cref="SHA1" />
        ///     algorithm. Once the hash has been created, this method will copy only the first 16 bytes and return a Guid
        ///     constructed using these bytes.
        /// </remarks>
        /// <param name="src">The string source to be converted into a new Guid</param>
        /// <returns>
        ///     A <see cref="Guid" />
        /// </returns>
        public static Guid GenerateGuidFromString(string src)
        {
            var buffer = System.Text.Encoding.UTF8.GetBytes(src);
            var hash = new SHA1CryptoServiceProvider().ComputeHash(buffer);
            // SHA1 yields 20 bytes and the Guid constructor needs exactly 16, so the array is cut
            // down in place, dropping the last 4 bytes.
            Array.Resize(ref hash, 16);
            return new Guid(hash);
        }
    }
}
