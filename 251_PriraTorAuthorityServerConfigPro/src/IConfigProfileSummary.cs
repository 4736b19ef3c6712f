/*
 * Describes one profile; the controller keys Files by Name and zips FullPath for download.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.ConfigProfiles;

public interface IConfigProfileSummary
{
    Dictionary<string, FileDetails> Files { get; }
    string FullPath { get; }
    string Name { get; }
    DateTime NewestFileTime { get; }
}
