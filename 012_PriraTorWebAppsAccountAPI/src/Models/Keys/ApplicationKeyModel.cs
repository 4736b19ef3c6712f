/*
 * Application key exchanged by AppKeysController, both as the add-request body and as the returned
 * model.
 */
using System;

namespace PriraTor.WebApps.Account.API.Models.Keys;

public class ApplicationKeyModel
{
    public Guid Id { get; set; }

    public string Key { get; set; }

    public string Name { get; set; }

    public string User { get; set; }

    public bool Enabled { get; set; }

    public DateTimeOffset Created { get; set; }
}
