/*
 * A plain serializable record for a note template: an identifier, a title, the note text and an
 * Order value.
 */
using PriraTor.Connectors.VelviNix.Ecm.Exceptions;
using PriraTor.Connectors.VelviNix.Ecm.Settings.UI;
using System;
using System.Xml.Serialization;
using PriraTor.Connectors.VelviNix.Ecm.Common;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    [Serializable]
    public class NoteTemplate
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public int Order { get; set; }
    }
}
