/*
 * Root element of the import and export JSON array. On import, Id becomes the ProjectId of its
 * authentication profile, headers, jobs and schedules.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.RestSync.ImportExport.Models;

public class Project
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string BaseAddress { get; set; }
    public AuthenticationProfile Authentication { get; set; }

    public string DbConnectionString { get; set; }

    public List<RequestHeader> RequestHeaders { get; set; }

    public List<Job> Jobs { get; set; }
    public List<Schedule> Schedules { get; set; }
}
