namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Barcode print template configuration.
    ///
    /// Describes one template instance.
    /// </summary>
    public sealed class BarcodePrintTemplateConfiguration : IPrimaryConfigurationObject<BarcodePrintTemplateConfiguration>
    {
        /// <summary>
        /// Gets or sets the barcode printer coopies.
        /// </summary>
        public int BarcodePrinterCopies { get; set; } = 1;

        /// <summary>
        /// Gets or sets the barcode printer number.
        /// </summary>
        public int BarcodePrinterNumber { get; set; }

        /// <summary>
        /// Gets or sets the barcode printer X offset.
        /// </summary>
        public int BarcodePrinterXOffset { get; set; }

        /// <summary>
        /// Gets or sets the barcode printer Y offset.
        /// </summary>
        public int BarcodePrinterYOffset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether barcode print vertically.
        /// </summary>
        public bool BarcodePrintVertically { get; set; }

        /// <summary>
        /// Gets or sets the barcode viewer X offset.
        /// </summary>
        public int BarcodeViewerXOffset { get; set; }

        /// <summary>
        /// Gets or sets the barcode viewer Y offset.
        /// </summary>
        public int BarcodeViewerYOffset { get; set; }

        /// <summary>
        /// Auto bar code action.
        /// </summary>
        public BarcodeAutoPrintAction AutoPrintAction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether attach bar code as annotation.
        /// </summary>
        public bool BarcodeAttachAsAnnotation { get; set; }
        /// <summary>
        /// Data source connection settings.
        /// </summary>
        public DataSourceConnectionSettings DataSource { get; set; } = new DataSourceConnectionSettings();

        /// <summary>
        /// Auto increment suffix.
        /// </summary>
        public bool BarcodeIncrementSuffix { get; set; }
        /// <summary>
        /// Suffix to append.
        /// </summary>
        public string BarcodeSuffix { get; set; } = string.Empty;

        /// <summary>
        /// Description.
        /// </summary>
        public string BarcodeDescription { get; set; } = string.Empty;

        /// <summary>
        /// Barcode height in pixels.
        /// </summary>
        public int BarcodeHeight { get; set; } = 200;

        /// <summary>
        /// Bar code size.
        /// </summary>
        public int BarcodeBarsize { get; set; } = 5;

        /// <summary>
        /// Value to print.
        /// </summary>
        public string BarcodeValue { get; set; } = string.Empty;

        /// <summary>
        /// Offset from text value to barcode value.
        /// </summary>
        public int BarcodeValueGap { get; set; } = 3;

        /// <summary>
        /// Text font size.
        /// </summary>
        public int BarcodeTextFontSize { get; set; } = 36;

        /// <summary>
        /// Name of barcode printer.
        /// </summary>
        public string BarcodePrinterName { get; set; } = string.Empty;

        /// <summary>
        /// Printer requires form feed.
        /// </summary>
        public bool BarcodePrinterRequiresFormFeed { get; set; } = true;

        /// <summary>
        /// Bar code symbology.
        /// </summary>
        public int BarcodeStyle { get; set; } = 3;

        /// <summary>
        /// 2D barcode width.
        /// </summary>
        public int Width2D { get; set; } = 1;

        /// <summary>
        /// 2d barcode columns.
        /// </summary>
        public int Columns2D { get; set; } = -1;

        /// <summary>
        /// 2D barcode rows.
        /// </summary>
        public int Rows2D { get; set; } = -1;

        /// <summary>
        /// 2D barcode error correction.
        /// </summary>
        public int ErrorCorrection2D { get; set; } = -1;

        /// <summary>
        /// Name of this template.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Barcode print preview before printing.
        /// </summary>
        public bool PreviewCoversheetBeforePrinting { get; set; }

        /// <summary>
        /// Print barcode slowly.
        /// </summary>
        public bool PrintSlowly { get; set; }

        /// <summary>
        /// Modulo algorithm value if used.
        /// </summary>
        public string ModuloValue { get; set; } = string.Empty;

        /// <summary>
        ///  Modulo value weighting mask.
        /// </summary>
        public string ModuloWeightingMask { get; set; } = string.Empty;

        /// <summary>
        /// ODBC SQL string.
        /// </summary>
        public string OdbcSqlString { get; set; } = string.Empty;

        /// <summary>
        /// Import field order.
        /// </summary>
        public string OdbcImportFieldOrder { get; set; } = string.Empty;

        /// <summary>
        /// Barcode percent width.
        ///
        ///  -1 = autosize as required
        ///  0 = full width
        ///  25 = 25% width
        ///  50 = 50% width
        ///  75 = 75% width
        /// </summary>
        public decimal PercentWidthOfPage { get; set; } = -1;

        /// <summary>
        /// Last import action to use.
        /// </summary>
        public BarcodeImportActions LastImportAction { get; set; } = BarcodeImportActions.PrintBarcodes;

        /// <summary>
        /// Delay length in milliseconds between barcode labels.
        /// </summary>
        public decimal DelayLength { get; set; } = 0;

        /// <summary>
        /// Meta information about this barcode print template.
        ///
        /// This data is not user configurable.
        /// </summary>
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();

        /// <summary>
        /// Get or sets the ODBC SQL string template.
        /// </summary>
        public string OdbcSqlStringTemplate { get; set; } = string.Empty;

        /// <summary>
        /// Gets the optional connector list and settings.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();

        /// <summary>
        /// Deep clone this <see cref="BarcodePrintTemplateConfiguration"/>.
        ///
        /// The returned <see cref="BarcodePrintTemplateConfiguration"/> is completely disconnected from this one. Changes to 
        /// one will not effect the other.
        /// </summary>
        /// <returns>Clone of this <see cref="BarcodePrintTemplateConfiguration"/>.</returns>
        public BarcodePrintTemplateConfiguration DeepClone()
        {
            // The print, size and 2D barcode settings are value types, and the text settings are
            // immutable strings, so MemberwiseClone copies them fully. Only the three mutable
            // reference members are replaced below.
            var clone = ((BarcodePrintTemplateConfiguration)MemberwiseClone());

            clone.Meta = Meta.DeepClone();
            // ConnectorSettings has a private setter, so it can only be replaced here. It is
            // copied with Clone, not DeepClone.
            clone.ConnectorSettings = ConnectorSettings.Clone();
            // Without this copy, the data source connection settings would be shared with the
            // original template.
            clone.DataSource = DataSource.DeepClone();

            return clone;
        }

        /// <summary>
        /// This creates a template from this one under a new name. All print settings are copied,
        /// but the template gets new meta settings so it is not a duplicate of its source. The new
        /// template is not added to any collection; the caller must do that.
        /// </summary>
        public BarcodePrintTemplateConfiguration CloneAsNew(string new_name)
        {
            // The template is cloned before being renamed, so this template keeps its own Name and
            // Meta.
            var new_config = DeepClone();
            new_config.Name = new_name;
            // The Meta that DeepClone just copied is replaced with a new one from
            // PrimaryMetaSettings.Now(). The new template therefore takes its Uid from that call
            // rather than from its source.
            new_config.Meta = PrimaryMetaSettings.Now();

            return new_config;
        }

        /// <summary>
        /// The reference records both the current Name and the Meta Uid. Renaming the template
        /// later does not update a reference that has already been made.
        /// </summary>
        public NamedObjectReference<BarcodePrintTemplateConfiguration> ToNamedReference()
        {
            return new NamedObjectReference<BarcodePrintTemplateConfiguration>()
            {
                Name = Name,
                Uid = Meta.Uid
            };
        }
    }
}
