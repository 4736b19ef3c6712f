/*
 * Converts single-value dashboard data panels between the API model and the page model for
 * AutoMapper. Both directions copy the layout, colour and data source fields one by one and always
 * build a new object, ignoring any destination AutoMapper supplies. The API side gains a fixed
 * Type of "single", which is not copied back.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters
{
    public class DataPanelSingleItemConverter : ITypeConverter<DataPanelSingleItem, PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSingleItem>, ITypeConverter<PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSingleItem, DataPanelSingleItem>
    {   
        /// <summary>
        /// Any existing destination is discarded, so properties set on it beforehand are not kept.
        /// </summary>
        public DataPanelSingleItem Convert(PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSingleItem source, DataPanelSingleItem destination, ResolutionContext context)
        {
            // Type is hard-coded rather than read from the source, giving every converted item the
            // "single" tag.
            return new DataPanelSingleItem()
            {
                Id = source.Id,
                Type = "single",
                Name = source.Name,
                Description = source.Description,
                Disabled = source.Disabled,
                Icon = source.Icon,
                PanelColour = source.PanelColour,
                FontColour = source.FontColour,
                ColumnSpan = source.ColumnSpan,
                RowSpan = source.RowSpan,
                Provider = source.Provider,
                DataSourceId = source.DataSourceId,
                DataQueryId = source.DataQueryId,
                RefreshRate = source.RefreshRate
            };
        }

        /// <summary>
        /// Maps back to the page model without reading the API Type; Provider, DataSourceId,
        /// DataQueryId and RefreshRate keep the panel's data binding and refresh setting.
        /// </summary>
        public PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSingleItem Convert(DataPanelSingleItem source, PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSingleItem destination, ResolutionContext context)
        {
            // The result is always a fresh page model, regardless of the destination argument.
            var destinationModel = new PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanelSingleItem();

            destinationModel.Id = source.Id;
            destinationModel.Name = source.Name;
            destinationModel.Description = source.Description;
            destinationModel.Disabled = source.Disabled;
            destinationModel.Icon = source.Icon;
            destinationModel.PanelColour = source.PanelColour;
            destinationModel.FontColour = source.FontColour;
            destinationModel.ColumnSpan = source.ColumnSpan;
            destinationModel.RowSpan = source.RowSpan;
            destinationModel.Provider = source.Provider;
            destinationModel.DataSourceId = source.DataSourceId;
            destinationModel.DataQueryId = source.DataQueryId;
            destinationModel.RefreshRate = source.RefreshRate;

            return destinationModel;
        }
    }
}
