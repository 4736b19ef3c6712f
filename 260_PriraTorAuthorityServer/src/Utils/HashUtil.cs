using System;
using System.Security.Cryptography;
using System.Text;

namespace PriraTor.AuthorityServer.Utils;

public static class HashUtil
{
    /// <summary>
    /// Create a SHA256 Hash on a string.
    /// </summary>
    /// <param name="message">The data to be hashed.</param>
    public static string CalculateSha256Hash(this string message)
    {
        using SHA256 sha256 = SHA256.Create();
        // UTF-8 bytes hashed; the 32-byte digest is returned as 44 Base64 characters.
        return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(message)));
    }




    /// <summary>
    /// Create a HMAC SHA256 Hash on a string.
    /// </summary>
    /// <param name="message">The data that is going to be hashed.</param>
    /// <param name="secret">The secret key used for the hash.</param>
    public static string CalculateHmacHash(string message, string secret = "")
    {
        // ASCII encoding turns every non-ASCII character in key or message into '?', so distinct
        // inputs can give the same hash.
        var encoding = new ASCIIEncoding();


        // A null secret is treated the same as the default empty one.
        var keyByte = encoding.GetBytes(secret ?? "");
        var messageBytes = encoding.GetBytes(message);


        using var hmacsha256 = new HMACSHA256(keyByte);


        var hashMessage = hmacsha256.ComputeHash(messageBytes);


        return Convert.ToBase64String(hashMessage);
    }
}
