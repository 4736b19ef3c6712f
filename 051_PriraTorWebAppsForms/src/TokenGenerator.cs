/*
 * Creates 8-character upper-case form tokens from a random Guid, retrying until no stored form
 * already uses the token.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms;

public class TokenGenerator
{
    private readonly string[] _disallowed = {"-", "_", "=", "+", "/"};
    private readonly FormsReadContext _readContext;

    public TokenGenerator(FormsReadContext readContext)
    {
        _readContext = readContext;
    }
    public async Task<string> CreateUniqueToken()
    {
        while (true)
        {
            var guid = Guid.NewGuid();
            var base64 = Convert.ToBase64String(guid.ToByteArray());

            // Example: the 24-character Base64 of 16 bytes ends in "==", which is stripped along
            // with any '+' or '/', and the first 8 remaining characters are upper-cased.
            var newToken = _disallowed.Aggregate(base64, (s, c) => s.Replace(c.ToString(), string.Empty)).Substring(0, 8).ToUpperInvariant();

            if (await _readContext.Forms.AnyAsync(y => y.Token == newToken))
            {
                continue;
            }

            return newToken;
        }
    }
}
