// Missing from the shipped part: written for the build from its callers. The elements of a
// constructed ASN.1 value (SEQUENCE, SET, [n]); the parser fills it as a list.
using System.Collections;
using System.Collections.Generic;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public abstract class Asn1Collection : Asn1Object, IList<Asn1Object>
    {
        internal List<Asn1Object> RemovePlugin { get; } = new List<Asn1Object>();

        internal List<Asn1Object> ConnectGroup => RemovePlugin;

        public Asn1Object this[int index] { get => RemovePlugin[index]; set => RemovePlugin[index] = value; }
        public int Count => RemovePlugin.Count;
        public bool IsReadOnly => false;
        public void Add(Asn1Object item) => RemovePlugin.Add(item);
        public void Clear() => RemovePlugin.Clear();
        public bool Contains(Asn1Object item) => RemovePlugin.Contains(item);
        public void CopyTo(Asn1Object[] array, int arrayIndex) => RemovePlugin.CopyTo(array, arrayIndex);
        public IEnumerator<Asn1Object> GetEnumerator() => RemovePlugin.GetEnumerator();
        public int IndexOf(Asn1Object item) => RemovePlugin.IndexOf(item);
        public void Insert(int index, Asn1Object item) => RemovePlugin.Insert(index, item);
        public bool Remove(Asn1Object item) => RemovePlugin.Remove(item);
        public void RemoveAt(int index) => RemovePlugin.RemoveAt(index);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
