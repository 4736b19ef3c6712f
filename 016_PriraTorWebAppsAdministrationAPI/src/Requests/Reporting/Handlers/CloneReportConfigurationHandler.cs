/*
 * Clones a report configuration. It finds the entry in the settings manager's cached list and
 * deep-copies it by writing it to XML and reading it back. The copy gets a new Guid and a name
 * suffix, is appended to that same cached list and saved, and is then returned mapped to a
 * ReportConfigurationModel.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class CloneReportConfigurationHandler : IRequestHandler<CloneReportConfigurationRequest, ReportConfigurationModel>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly SettingsManager _settingsManager;
    /// <summary>
    /// Built once and shared by every handler instance; the serialize and deserialize round trip
    /// through it produces the deep copy.
    /// </summary>
    private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ReportConfiguration));

    public CloneReportConfigurationHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<ReportConfigurationModel> Handle(CloneReportConfigurationRequest request, CancellationToken cancellationToken)
    {
        var reportConfigurations = _settingsManager.Cached.ReportConfigurations;

        var existing = reportConfigurations.FirstOrDefault(rc => rc.Id == request.ReportConfigurationId);

        if (existing != null)
        {
            using (var ms = new MemoryStream())
            {
                Serializer.Serialize(ms, existing);
                // Rewind so Deserialize reads the bytes just written; left at the end, the read
                // would find nothing.
                ms.Position = 0;
                var cloned = (ReportConfiguration)Serializer.Deserialize(ms);
                // A fresh Id keeps the copy from matching the original's lookups; a name "Monthly"
                // becomes "Monthly (cloned)".
                cloned.Id = Guid.NewGuid();
                cloned.Name += " (cloned)";

                // The copy goes into the cached list itself before Save(true), so the save sees it
                // alongside the original.
                reportConfigurations.Add(cloned);
                await _settingsManager.Save(true);

                return Mapper.Map<ReportConfigurationModel>(cloned);
            }
        }

        // An unknown id returns null, and nothing is added or saved.
        return null;
    }

    private static IMapper createMapper()
    {
        var mappingConfig = new MapperConfiguration(cfg => {
            cfg.AddProfile<ReportingProfile>();
        });
        return mappingConfig.CreateMapper();
    }
}
