/*
 * Holds one parsed tag-length-value element: its full encoded bytes, its tag, where inside those
 * bytes the content starts and how long it is, and a child list that the parser fills for
 * constructed elements.
 */
namespace Mivoza.Pdf.NetStandard
{
  using System.Collections.Generic;

  class Asn1Node
  {
    private int contentLength;
    private int contentOffset;
    private int tag;
    private byte[] encoded;
    private List<Asn1Node> children;

    internal Asn1Node(int tag, int contentLength, int contentOffset, byte[] encoded)
    {
      this.tag = tag;
      this.contentLength = contentLength;
      this.contentOffset = contentOffset;
      this.encoded = encoded;
      this.children = new List<Asn1Node>();
    }

    internal int Tag
    {
      get
      {
        return this.tag;
      }
    }

    internal byte[] Encoded
    {
      get
      {
        return this.encoded;
      }
    }

    internal byte[] Content
    {
      get
      {
        // Each read copies the content out of Encoded into a new array, so changing the result
        // leaves Encoded untouched.
        byte[] content = new byte[this.contentLength];
        System.Array.Copy(this.encoded, this.contentOffset, content, 0, this.contentLength);
        return content;
      }
    }

    internal List<Asn1Node> Children
    {
      get
      {
        return children;
      }
    }
  }
}
