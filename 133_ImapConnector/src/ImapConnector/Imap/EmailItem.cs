/*
 * Summary of one message held as a mutable struct; assigning it copies every field, so changing a
 * copy leaves the original unchanged.
 */
using System;

namespace ImapConnector.Imap;

public struct EmailItem
{
    public string Subject { get; set; }

    public string From { get; set; }

    public DateTime Received { get; set; }

    public uint Uid { get; set; }

    public int NumAttachments { get; set; }

    public int SizeInBytes { get; set; }

    public string BodyText { get; set; }

    public bool UseHTMLFormat { get; set; }
}
