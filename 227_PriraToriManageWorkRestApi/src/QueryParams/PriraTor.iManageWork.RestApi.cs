/*
 * Holds two string constants that name text match modes, one for substring matching and one for
 * prefix matching.
 */
using System.Net.Http.Headers;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Collections.Concurrent;

namespace PriraTor.iManageWork.RestApi.QueryParams
{
    public static class QueryMatchTypes
    {
        public const string Contains = "contains";
        public const string StartsWith = "starts_with";
    }
}
