/*
 * Holds the settings of one pre-processor stage that converts files, with a constant worker name,
 * an Id fixed at construction, and enabled and recursive flags. It also has one switch for each of
 * six source formats.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class FileConversionStage : IPreProcessorStage
    {
        public const string WorkerName = "PriraTor.WebApps.FileConversion";

        /// <summary>
        /// Every format switch starts true, so a new stage has all six formats on until one is
        /// turned off, while Enabled and Recursive start false.
        /// </summary>
        public bool ConvertEmail { get; set; } = true;
        public bool ConvertWord { get; set; } = true;
        public bool ConvertExcel { get; set; } = true;
        public bool ConvertCsv { get; set; } = true;
        public bool ConvertPowerPoint { get; set; } = true;
        public bool ConvertTiff { get; set; } = true;

        public FileConversionStage(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
        public bool Recursive { get; set; }
        /// <summary>
        /// Worker is the same constant for every instance, while Id is set once by the constructor
        /// and can change only inside this class.
        /// </summary>
        public string Worker => WorkerName;
        public bool Enabled { get; set; }

        public string ShortName { get; set; }
    }
}
