/*
 * Holds the fields of an OAuth token and reports whether its expiry date has passed.
 */
using System;

namespace Ixlevan.Authority.Purchases.WebApi {
    /// <summary>
    /// Managage an OAuth token
    /// </summary>
    public class AuthorisationToken {
        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public Int32? ExpiresIn { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string Scope { get; set; }

        /// <summary>
        /// Compares ExpiryDate with the local clock and counts the exact expiry instant as expired;
        /// a token with no ExpiryDate never expires.
        /// </summary>
        public Boolean HasExpired {
            get {
                if (ExpiryDate.HasValue)
                    return DateTime.Now >= ExpiryDate.Value;

                return false;
            }
        }
    }
}
