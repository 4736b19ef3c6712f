// Written for the build: the classification app page model that AdministrationAppsClassificationController
// takes and returns and AdministrationClassificationPageProfile maps to and from 017's DCAPage; not
// shipped. Members mirror DCAPage and the permission lists the profile fills.
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Classification;

/// <summary>
/// A document classification page: its categories, each sent to a queue, and its permissions.
/// </summary>
public class ClassificationPage : PageBase
{
    public Permissions Permissions { get; set; } = new();
    public bool ScheduledTrainingEnabled { get; set; }
    public List<ClassificationCategoryModel> Classifications { get; set; } = new();
}

/// <summary>
/// One classification and the queue its items go to.
/// </summary>
public class ClassificationCategoryModel
{
    public Guid Id { get; set; }
    public string? Classification { get; set; }
    public bool Enabled { get; set; }
    public QueueLookupModel? Target { get; set; }
}

/// <summary>
/// Users (readers), Managers and Owners of the page.
/// </summary>
public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Managers { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}
