using System;


namespace PriraTor.WebApps.SMTP;

/// <summary>
/// Address and content summary stored as JSON with each received message.
/// </summary>
public class MessageSummary
{
    /// <summary>
    /// Recipients in To:
    /// </summary>
    public string[] To { get; set; }
        
    /// <summary>
    /// People copied
    /// </summary>
    public string[] Cc { get; set; }

    /// <summary>
    /// People on the blind copy
    /// </summary>
    public string[] Bcc { get; set; }
        
    /// <summary>
    /// The from address
    /// </summary>
    public string From { get; set; }

    /// <summary>
    /// May be null when the message has no subject header.
    /// </summary>
    public string Subject { get; set; }
        
    public AttachmentSummary[] Attachments { get; set; }
        
    public DateTimeOffset Timestamp { get; set; }
        
    /// <summary>
    /// Is the mesage html format?
    /// </summary>
    public bool Html { get; set; }

    /// <summary>
    /// Not filled by MessageSummaryFactory.
    /// </summary>
    public string Host { get; set;}
}
