/*
 * Models one form with its campaign and submission links, user, token, status, rejection, contact
 * and outputs. Created and Modified default to the UTC time at which the object is constructed, so
 * an instance keeps that time unless they are assigned. Outputs starts as null.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Forms.API.Management.Models;

public class Form
{
    public Guid Id { get; set; }

    public Guid? CampaignId { get; set; }

    public Guid? SubmissionId { get; set; }

    public string User { get; set; }

    public string Token { get; set; }

    public DateTimeOffset Created { get; set; } = DateTimeOffset.UtcNow;

    public DateTimeOffset Modified { get; set; } = DateTimeOffset.UtcNow;

    public FormStatus Status { get; set; }

    public Rejection Rejection { get; set; }

    public Contact Contact { get; set; }

    public List<FormOutput> Outputs { get; set; }
}
