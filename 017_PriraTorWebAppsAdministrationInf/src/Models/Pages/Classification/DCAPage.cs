/*
 * Page model for classification: a list of categories, each with an id, an enable flag and a
 * target queue, plus a switch for scheduled training.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification
{
    public class ClassificationCategory
    {
        public Guid Id { get; set; }

        public string Classification { get; set; }

        public bool Enabled { get; set; }

        public QueueLookup Target { get; set; }
    }

    public class DCAPage : AppPage
    {

        public bool ScheduledTrainingEnabled { get; set; }

        /// <summary>
        /// Starts empty, so a new page has no categories but a non-null list.
        /// </summary>
        public List<ClassificationCategory> Classifications { get; set; } = new List<ClassificationCategory>();

        public DCAPage()
        {
            // Fixes the page kind to DCA whenever a page is built.
            PageType = PageType.DCA;
        }
    }
}
