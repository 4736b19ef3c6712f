/*
 * Import source for a Microsoft mailbox folder, with an optional external connection, a flag for
 * saving email metadata, and an import mode.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;

public class MicrosoftEmailImportConfiguration : ImportConfiguration
{
    public Guid? ExternalConnectionId { get; set; }
    
    public string MailBox { get; set; }
    public string SourceFolder { get; set; }
    public bool SaveEmailMetadata { get; set; }
    public EmailImportModeOptions EmailImportMode { get; set; }
}
