/*
 * Converts dashboard spacer panels between the API model and the page model for AutoMapper. The
 * same pattern as the single item converter applies, but only identity, display and grid span
 * fields are copied, with no provider, query or refresh settings.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters
{
    public class DataPanelSpacerConverter : ITypeConverter<DataPanelSpacer, PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSpacer>, ITypeConverter<PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSpacer, DataPanelSpacer>
    {   
        /// <summary>
        /// Always returns a new model tagged "spacer"; a destination passed by AutoMapper is not
        /// filled.
        /// </summary>
        public DataPanelSpacer Convert(PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSpacer source, DataPanelSpacer destination, ResolutionContext context)
        {
            return new DataPanelSpacer()
            {
                Id = source.Id,
                Type = "spacer",
                Name = source.Name,
                Description = source.Description,
                Disabled = source.Disabled,
                Icon = source.Icon,
                PanelColour = source.PanelColour,
                FontColour = source.FontColour,
                ColumnSpan = source.ColumnSpan,
                RowSpan = source.RowSpan,
            };
        }

        /// <summary>
        /// Builds a fresh page spacer from the API model; Type is not carried back, and ColumnSpan
        /// and RowSpan keep the spacer's grid footprint.
        /// </summary>
        public PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSpacer Convert(DataPanelSpacer source, PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSpacer destination, ResolutionContext context)
        {
            var destinationModel = new PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSpacer();
          
            // Every field copied here has a matching copy in the other direction, so the two lists
            // must change together.
            destinationModel.Id = source.Id;
            destinationModel.Name = source.Name;
            destinationModel.Description = source.Description;
            destinationModel.Disabled = source.Disabled;
            destinationModel.Icon = source.Icon;
            destinationModel.PanelColour = source.PanelColour;
            destinationModel.FontColour = source.FontColour;
            destinationModel.ColumnSpan = source.ColumnSpan;
            destinationModel.RowSpan = source.RowSpan;

            return destinationModel;
        }
    }
}
