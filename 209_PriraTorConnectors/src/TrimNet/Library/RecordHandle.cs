/*
 * Names a record either by number or by uri; each constructor sets just one, and Uri is nullable
 * so an unset uri stays distinct from 0.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class RecordHandle
    {
        public string Number { get; set; }

        public long? Uri { get; set; }

        public RecordHandle()
        {
        }

        public RecordHandle(string number)
        {
            this.Number = number;
        }

        public RecordHandle(long uri)
        {
            this.Uri = uri;
        }
    }
}
