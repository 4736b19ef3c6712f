/*
 * Enumerates two account homepage choices, Index (value 0) and Intray (value 1).
 */
using System;

namespace PriraTor.WebApps.Account.API.Models.Account
{
    public enum AccountHomepage
    {
        Index,
        Intray
    }
}
