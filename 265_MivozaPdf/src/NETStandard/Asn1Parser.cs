/*
 * Decodes ASN.1 tag-length-value bytes by two routes. ParseNodes splits the input into an Asn1Node
 * tree up to a depth limit, and BuildObjects then maps that tree to typed Asn1Object instances by
 * tag. Parse skips the node stage and decodes straight into Asn1Object lists, using offsets inside
 * the one array. Both routes share ReadInt and TryReadLength, and on malformed input they stop
 * quietly, keeping whatever elements were already decoded.
 */
namespace Mivoza.Pdf.NetStandard
{
  using System.Collections.Generic;
  using Mivoza.Pdf.DigitalSignatures.Asn1;

  class Asn1Parser
  {
    /// <summary>
    /// Depth 0 is the top level, so maxDepth 1 yields only top-level nodes with empty Children
    /// lists, and maxDepth 0 or less yields an empty list.
    /// </summary>
    internal static List<Asn1Node> ParseNodes(byte[] data, int maxDepth)
    {
      List<Asn1Node> nodes = new List<Asn1Node>();
      Asn1Parser.ParseNodes(data, nodes, 0, maxDepth);
      return nodes;
    }

    private static void ParseNodes(byte[] data, List<Asn1Node> nodes, int depth, int maxDepth)
    {
      if (depth >= maxDepth)
      {
        return;
      }

      // start marks the first tag byte of the current element while position moves over its tag,
      // length and content.
      int position = 0, start = 0;

      while (position < data.Length)
      {
        bool constructed = (data[position] & 0x20) != 0;

        // Checks if number is in multi-byte format.
        if ((data[position] & 0x1f) == 0x1f)
        {
          // When the low five bits are all set, the tag continues in following bytes; the loop
          // stops on the first byte without bit 0x80, which the increment below steps past.
          do
          {
            position++;
          }
          while (position < data.Length && (data[position] & 0x80) != 0);
        }

        position++;
        if (position >= data.Length)
        {
          return; // Invalid file.
        }

        // The tag keeps every identifier byte big-endian, so 0x30 stays 0x30 and the bytes 0x9F
        // 0x21 become 0x9F21.
        int tag = Asn1Parser.ReadInt(data, start, position - start);
        if (tag == 0)
        {
          return; // Invalid file.
        }

        int length;
        if (!Asn1Parser.TryReadLength(data, ref position, data.Length, out length))
        {
          return; // Invalid file.
        }

        // For 30 03 02 01 05 at start 0, the length byte gives 3 and leaves position at 2, so
        // position becomes 5, encoded holds all five bytes and the content offset is 5 - 3 - 0 =
        // 2.
        position += length;

        var encoded = new byte[position - start];
        System.Array.Copy(data, start, encoded, 0, position - start);

        Asn1Node node = new Asn1Node(tag, length, position - length - start, encoded);
        nodes.Add(node);

        if (constructed)
        {
          // Children parse a copy of the content, so their offsets count from the parent's content
          // start, and a stop inside them ends only that child list.
          Asn1Parser.ParseNodes(node.Content, node.Children, depth + 1, maxDepth);
        }

        start = position;
      }
    }

    #region Helper methods

    /// <summary>
    /// Combines count bytes big-endian, for example 0x01 0xF4 gives 500; a count of 0 gives 0.
    /// </summary>
    internal static int ReadInt(byte[] data, int offset, int count)
    {
      int result = 0;

      for (int i = 0; i < count; i++)
      {
        result = result << 8 | data[offset + i];
      }

      return result;
    }

    /// <summary>
    /// A first byte below 0x80 is the length itself; otherwise its low five bits give how many
    /// following bytes hold the length, at most 4 and no more than remain. For 82 01 F4 the length
    /// is 500 and position advances 3. The result is false when the length is negative or runs past
    /// end.
    /// </summary>
    private static bool TryReadLength(byte[] data, ref int position, int end, out int length)
    {
      length = 0;
      if (position >= end)
      {
        return false;
      }

      bool longForm = (data[position] & 0x80) != 0;
      int count = longForm ? (data[position] & 0x1f) : 0;
      if (longForm && (count > 4 || count > end - position - 1))
      {
        return false;
      }

      length = longForm ? Asn1Parser.ReadInt(data, position + 1, count) : data[position];
      position += count + 1;
      return length >= 0 && length <= end - position;
    }

    #endregion

    #region Asn1Parser methods

    internal static List<Asn1Object> Parse(byte[] data)
    {
      // To decode entire byte array.
      List<Asn1Object> objects = new List<Asn1Object>();
      Asn1Parser.Parse(data, 0, data.Length, objects);
      return objects;
    }

    internal static void Parse(
        byte[] data,
        int offset,
        int length,
        List<Asn1Object> objects)
    {
      if (offset < 0 || length < 0 || length > data.Length - offset)
      {
        return;
      }

      // Unlike ParseNodes, positions here are absolute indexes into data and end is exclusive, so
      // nested calls reuse the same array without copying.
      int position = offset, start = offset;
      int end = offset + length;

      while (position < end)
      {
        bool constructed = (data[position] & 0x20) != 0;

	      // Checks if number is in multi-byte format.
	      if ((data[position] & 0x1f) == 0x1f)
	      {
	        do
	        {
	          position++;
	        }
	        while (position < end && (data[position] & 0x80) != 0);
        }

	      position++;
	      if (position >= end)
	      {
	        return;
	      }

	      var tag = (Asn1Tag)Asn1Parser.ReadInt(data, start, position - start);
	      if (constructed)
	      {
	        tag = tag & (~Asn1Tag.Constructed); // Zero out constructed bit as it is always 0 for constructed types.
	      }

	      int contentLength;
	      if (!Asn1Parser.TryReadLength(data, ref position, end, out contentLength))
	      {
	        return;
	      }

	      int contentStart = position;
	      position += contentLength;

	      switch (tag)
	      {
	        // In case of 'Universal Sequence'.
	        case Asn1Tag.Sequence:
	          {
	            // The container is added before its content is parsed, so it keeps its place in
	            // objects even when its content stops early.
	            Asn1Sequence sequence = new Asn1Sequence();
	            objects.Add(sequence);

              // Process recursively if constructed types <<--,
	            if (constructed)
	            {
		            Asn1Parser.Parse(data, contentStart, contentLength, sequence.ConnectGroup);
	            }

	            break;
	          }
	        // In case of 'Universal Set'.
	        case Asn1Tag.Set:
	          {
	            Asn1Set set = new Asn1Set();
	            objects.Add(set);

	            // Process recursively if constructed types <<--,
	            if (constructed)
	            {
		            Asn1Parser.Parse(data, contentStart, contentLength, set.ConnectGroup);
	            }

	            break;
	          }
	        // In case of Context specific tags.
	        default:
	          {
	            // Check if tag is in class Content specific Sequence tags.
	            // Check if the content is constructed type, if constructed parse recursively.
	            if (constructed && ((int)tag & 0x80) == 0x80)
	            {
		            // Bit 0x80 marks the context-specific class; with the constructed bit already
		            // cleared, 0xA3 arrives as 0x83 and the low four bits give tag number 3.
		            var asn1ContextSpecificSequence = new Asn1ContextSpecificSequence((int)tag & 0x0F, true);
                objects.Add(asn1ContextSpecificSequence);

                Asn1Parser.Parse(data, contentStart, contentLength, asn1ContextSpecificSequence.ConnectGroup);
	            }
	            else // Unknown tag add as encoded data.
	            {
                    var encoded = new byte[position - start];
                    System.Array.Copy(data, start, encoded, 0, position - start);
		            var asn1EncodedData = new Asn1EncodedData(encoded);
		            objects.Add(asn1EncodedData);
	            }

	            break;
	          }
	      }

	      start = position;
      }
    }

    /// <summary>
    /// Turns the node tree from ParseNodes into objects in node order; Asn1Sequence, Asn1Set and
    /// Asn1ContextSpecificSequence serve directly as the target lists for their children.
    /// </summary>
    internal static void BuildObjects(List<Asn1Node> nodes, IList<Asn1Object> objects)
    {
      int index = 0;

      while (index < nodes.Count)
      {
        int tagValue = nodes[index].Tag;
        bool constructed = (tagValue & 0x20) != 0;
        // Constructed and universal-class tags keep only their low five bits, so 0x30 becomes 0x10
        // and 0x02 stays 0x02; a primitive tag with a class bit, such as 0x80, keeps its full
        // value and falls to the default case.
        var tag = constructed || (tagValue & 0xc0) == 0 ? (Asn1Tag)(tagValue & 0x1f) : (Asn1Tag)tagValue;

        if (constructed)
        {
          switch (tag)
          {
            // It is Universal Sequence.
            case Asn1Tag.Sequence:
              {
                Asn1Sequence sequence = new Asn1Sequence();
                objects.Add(sequence);

                Asn1Parser.BuildObjects(nodes[index].Children, sequence);

                break;
              }
            // It is Univeral Set.
            case Asn1Tag.Set:
              {
                Asn1Set set = new Asn1Set();
                objects.Add(set);

                Asn1Parser.BuildObjects(nodes[index].Children, set);

                break;
              }
            // Context specific Sequence.
            default:
              {
                // Any constructed tag other than Sequence or Set ends up here, whatever its class,
                // and receives the full tag value such as 0xA0, while Parse passes only the low
                // four bits.
                Asn1ContextSpecificSequence asn1ContextSpecificSequence = new Asn1ContextSpecificSequence(tagValue, false);
                objects.Add(asn1ContextSpecificSequence);

                Asn1Parser.BuildObjects(nodes[index].Children, asn1ContextSpecificSequence);

                break;
              }
          }
        }
        else
        {
          switch (tag)
          {
            case Asn1Tag.Null:
              {
                Asn1Null nullAsn1 = new Asn1Null();
                objects.Add(nullAsn1);
                break;
              }
            case Asn1Tag.ObjectIdentifier:
              {
                // Primitive types are built from Content, a copy of the value bytes without tag
                // and length.
                Asn1ObjectIdentifier identifierAsn1 = new Asn1ObjectIdentifier(nodes[index].Content);
                objects.Add(identifierAsn1);
                break;
              }
            case Asn1Tag.Integer:
              {
                Asn1Integer integerAsn1 = new Asn1Integer(nodes[index].Content);
                objects.Add(integerAsn1);
                break;
              }
            case Asn1Tag.Utf8String:
              {
                Asn1Utf8String sequence = new Asn1Utf8String(nodes[index].Content);
                objects.Add(sequence);
                break;
              }
            case Asn1Tag.IA5String:
              {
                var ia5AsciiAsn1 = new Asn1IA5String(nodes[index].Content);
                objects.Add(ia5AsciiAsn1);
                break;
              }
            case Asn1Tag.PrintableString:
              {
                Asn1PrintableString asn1PrintableString = new Asn1PrintableString(nodes[index].Content);
                objects.Add(asn1PrintableString);
                break;
              }
            case Asn1Tag.Boolean:
              {
                var booleanAsn1 = new Asn1Boolean(nodes[index].Content);
                objects.Add(booleanAsn1);
                break;
              }
            case Asn1Tag.UtcTime:
              {
                Asn1UtcTime asn1UtcTime = new Asn1UtcTime(nodes[index].Content);
                objects.Add(asn1UtcTime);
                break;
              }
            case Asn1Tag.OctetString:
              {
                Asn1OctetString asn1OctetString = new Asn1OctetString(nodes[index].Content);
                objects.Add(asn1OctetString);
                break;
              }
            case Asn1Tag.BitString:
              {
                Asn1BitString asn1BitString = new Asn1BitString(nodes[index].Content);
                objects.Add(asn1BitString);
                break;
              }
            default:
              {
                var asn1EncodedData = new Asn1EncodedData(nodes[index].Encoded);
                objects.Add(asn1EncodedData);
                break;
              }
          }
        }

        index++;
      }
    }

    #endregion
  }
}
