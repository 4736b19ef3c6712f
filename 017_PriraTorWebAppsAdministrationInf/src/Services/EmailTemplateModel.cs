/*
 * Holds an email template's id, file name and content as settable properties.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public class EmailTemplateModel
{
    public Guid Id { get; set; }
    public string FileName { get; set; }
    public string Content { get; set; }
}
